/*
 * Hosts a WPF strip of buttons (the `panel` and `buttonStrip` elements) and keeps it beside a
 * PowerPoint shape or shape range. When the window loads, its native window is turned into a
 * child-style window. `Relocate` reads `_shapeRange` or `_shape` and, if set, `_hParentWnd`, so
 * these must be assigned before it is called. It measures the bounding box in slide points and
 * converts the box's top-right corner to screen pixels through the active PowerPoint window. It
 * then maps that point into the parent's client coordinates and moves the window without resizing
 * or activating it. The static border helpers turn rotated shapes and multi-shape ranges into one
 * box and return zeros when COM calls fail.
 */
using Microsoft.Office.Interop.PowerPoint;
using RainData;
using System;
using System.Windows;

namespace Rain.Controls.ButtonStripBox
{
    /// <summary>
    /// ButtonStripWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ButtonStripWindow : Window
    {
        /// <summary>
        /// Native handle of this window; it is IntPtr.Zero until Loaded runs and again after
        /// Closed.
        /// </summary>
        public IntPtr HWND
        {
            get
            {
                return _hWnd;
            }
        }
        protected IntPtr _hWnd = IntPtr.Zero;

        /// <summary>
        /// When nonzero, `Relocate` converts the screen position into this window's client
        /// coordinates; when zero, the screen pixels are used as they are.
        /// </summary>
        protected IntPtr _hParentWnd = IntPtr.Zero;
        protected DocumentWindow _parentWnd = null;
        /// <summary>
        /// `Relocate` uses this only when `_shapeRange` is null, because a range takes priority
        /// over a single shape.
        /// </summary>
        protected Shape _shape = null;
        protected ShapeRange _shapeRange = null;

        public double ScreenScale { get; set; }
        /// <summary>
        /// True only when the XAML `panel` holds at least one child element.
        /// </summary>
        public bool CanWork
        {
            get
            {
                return panel.Children.Count > 0;
            }
        }
        /// <summary>
        /// Passes straight through to the `buttonStrip` element's Margin, so reading and writing
        /// act on that element.
        /// </summary>
        public Thickness BorderMargin
        {
            get
            {
                return buttonStrip.Margin;
            }
            set
            {
                buttonStrip.Margin = value;
            }
        }

        public ButtonStripWindow()
        {
            InitializeComponent();
            // Starts at 1 so that an unset scale means no scaling.
            ScreenScale = 1;
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // The handle exists only after the window source has been created, which is why the
            // style change runs in Loaded rather than in the constructor.
            _hWnd = new System.Windows.Interop.WindowInteropHelper(this).Handle;
            // GWL_STYLE
            long windowStyles = (long)WndUtils.GetWindowLongPtr(_hWnd, -16);
            // WS_CHILD
            windowStyles = windowStyles | 0x40000000L;
            // WS_POPUP
            windowStyles = windowStyles & ~0x80000000L;
            // WS_SYSMENU
            windowStyles = windowStyles & ~0x80000L;
            // The combined style adds child and removes popup and system menu. As a child window,
            // coordinates passed to SetWindowPos are read relative to the parent's client area
            // once a parent is assigned.
            WndUtils.SetWindowLongPtr(_hWnd, -16, (IntPtr)windowStyles);
        }

        private void WindowClosed(object sender, EventArgs e)
        {
            // Clearing the handle makes any later `Relocate` return false instead of moving a
            // destroyed window.
            _hWnd = IntPtr.Zero;
        }

        /// <summary>
        /// Returns false when no shape or range is set, the window has no handle, or a point
        /// mapping fails. Otherwise it returns true if the window is already in place, or the
        /// result of SetWindowPos.
        /// </summary>
        protected bool Relocate()
        {
            if (_shapeRange != null || _shape != null)
            {
                if (_hWnd != IntPtr.Zero)
                {
                    int left = 0;
                    int top = 0;
                    float shapeWidth = 0;
                    float shapeHeight = 0;
                    float shapeLeft = 0;
                    float shapeTop = 0;
                    if (_shapeRange != null)
                    {
                        GetShapeRangeBorder(_shapeRange, out shapeWidth, out shapeHeight, out shapeLeft, out shapeTop);
                        // The anchor is the right edge and top of the bounding box. For example, a
                        // box with left 100 pt and width 50 pt gives an X of 150 pt, which
                        // PointsToScreenPixelsX then converts to screen pixels.
                        left = Globals.ThisAddIn.Application.ActiveWindow.PointsToScreenPixelsX((shapeLeft + shapeWidth));
                        top = Globals.ThisAddIn.Application.ActiveWindow.PointsToScreenPixelsY(shapeTop);
                    }
                    else if (_shape != null)
                    {
                        GetShapeBorder(_shape, out shapeWidth, out shapeHeight, out shapeLeft, out shapeTop);
                        left = Globals.ThisAddIn.Application.ActiveWindow.PointsToScreenPixelsX((shapeLeft + shapeWidth));
                        top = Globals.ThisAddIn.Application.ActiveWindow.PointsToScreenPixelsY(shapeTop);
                    }

                    if (_hParentWnd != IntPtr.Zero)
                    {
                        WndUtils.Point offsetP = new WndUtils.Point { X = 0, Y = 0 };
                        // Mapping the screen origin first is used as a check; a zero return from
                        // either mapping is treated as failure and ends with false.
                        if (WndUtils.MapWindowPoints(IntPtr.Zero, _hParentWnd, ref offsetP, 1) != 0)
                        {
                            WndUtils.Point LeftTopP = new WndUtils.Point { X = left, Y = top };
                            if (WndUtils.MapWindowPoints(IntPtr.Zero, _hParentWnd, ref LeftTopP, 1) != 0)
                            {
                                // The mapped point is already relative to the parent's client
                                // area; e.g. screen 500 with origin mapped to -100 gives 400.
                                left = LeftTopP.X;
                                top = LeftTopP.Y;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }

                    // SetWindowPos is called only when the position differs. NOSIZE makes it
                    // ignore the 0,0 size, NOZORDER ignores the null insert-after handle, and
                    // NOACTIVATE leaves focus where it is.
                    return (this.Left != left || this.Top != top) ? WndUtils.SetWindowPos(_hWnd, IntPtr.Zero, left, top, 0, 0, WndUtils.SWP.NOSIZE | WndUtils.SWP.NOACTIVATE | WndUtils.SWP.NOZORDER) : true;
                }
            }
            return false;
        }

        /// <summary>
        /// Produces the union bounding box of every shape in the range, indexing from 1 as COM
        /// collections do. A null or empty range yields all zeros. An exception part-way keeps
        /// whatever the box had grown to at that point.
        /// </summary>
        internal static void GetShapeRangeBorder(ShapeRange shapeR, out float widthR, out float heightR, out float leftR, out float topR)
        {
            widthR = 0;
            heightR = 0;
            leftR = 0;
            topR = 0;
            try
            {
                if (shapeR != null)
                {
                    if (shapeR.Count == 1)
                    {
                        GetShapeBorder(shapeR[1], out widthR, out heightR, out leftR, out topR);
                    }
                    else if (shapeR.Count > 1)
                    {
                        float widthS = 0;
                        float heightS = 0;
                        float leftS = 0;
                        float topS = 0;

                        GetShapeBorder(shapeR[1], out widthR, out heightR, out leftR, out topR);
                        // Right and bottom are extended before left and top move, because those
                        // tests use the old left and top. Example: the first shape spans 10..30,
                        // so widthR is 20. A second shape spans 5..45: widthR becomes 45-10=35,
                        // then the left shift gives 10+35-5=40 and leftR becomes 5.
                        for (int i = 2; i <= shapeR.Count; i++)
                        {
                            widthS = 0;
                            heightS = 0;
                            leftS = 0;
                            topS = 0;
                            GetShapeBorder(shapeR[i], out widthS, out heightS, out leftS, out topS);
                            if ((leftS + widthS) > (leftR + widthR))
                            {
                                widthR = (leftS + widthS) - leftR;
                            }
                            if ((topS + heightS) > (topR + heightR))
                            {
                                heightR = (topS + heightS) - topR;
                            }
                            if (leftS < leftR)
                            {
                                widthR = leftR + widthR - leftS;
                                leftR = leftS;
                            }
                            if (topS < topR)
                            {
                                heightR = topR + heightR - topS;
                                topR = topS;
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns the shape's Left and Top unchanged. For any nonzero rotation, each side is
        /// averaged with the diagonal to cover the turned shape. Example: 30x40 gives a diagonal of
        /// 50, so the width is (30+50)/2=40 and the height is (40+50)/2=45.
        /// </summary>
        internal static void GetShapeBorder(Shape shape, out float widthS, out float heightS, out float leftS, out float topS)
        {
            widthS = 0;
            heightS = 0;
            leftS = 0;
            topS = 0;
            try
            {
                if (shape != null)
                {
                    widthS = shape.Width;
                    heightS = shape.Height;
                    // If reading Rotation throws, the unrotated width and height are kept and Left
                    // and Top are still read.
                    try
                    {
                        if (shape.Rotation != 0)
                        {
                            double slash = Math.Sqrt(shape.Width * shape.Width + shape.Height * shape.Height);
                            widthS = (float)((widthS + slash) / 2.0);
                            heightS = (float)((heightS + slash) / 2.0);
                        }
                    }
                    catch
                    {
                    }
                    leftS = shape.Left;
                    topS = shape.Top;
                }
            }
            catch
            {
            }
        }
    }
}
