/*
 * Shows a small floating box of two buttons beside a fill-in-the-blank problem's text shape in a
 * PowerPoint document window. ShowWindow binds the box to a shape and a problem and places it
 * through the inherited Relocate. Application events then keep it beside that shape or hide it
 * when a slide show starts, the window changes or another shape is resized. The insert button
 * writes a numbered blank marker into the selected text and adds a matching BlankInfo to the
 * problem. It then saves the blank list as JSON in the slide tag "ProblemBlank", the same tag
 * FillBlankControl rewrites whenever blank options are edited.
 */
using Microsoft.Office.Interop.PowerPoint;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ContentAlignment = System.Drawing.ContentAlignment;
using ImageButton = Rain.ImageButton;
using Rain.Controls.ButtonStripBox;
using Rain.Definations;
using Rain.Problem;
using RainData;

namespace Rain.Problem
{
    /// <summary>
    /// Problem is set only by ShowWindow; until then the insert button does nothing and the edit
    /// button passes null on.
    /// </summary>
    public class BlankSideBox : ButtonStripWindow
    {
        private FillBlank Problem;
        private ImageButton addBtn;
        private ImageButton editBtn;

        /// <summary>
        /// The box belongs to one presentation window; its two buttons insert a blank and open the
        /// options pane. PowerPoint events hide it or make it follow its shape.
        /// </summary>
        public BlankSideBox(DocumentWindow parentWnd)
        {
            _parentWnd = parentWnd;
            // If setting the owner fails, the error is ignored and the box is still built and
            // shown, only without an owner window.
            try
            {
                // Owner only, no SetParent: the box is placed in screen coordinates, so _hParentWnd
                // stays unset for Relocate.
                new System.Windows.Interop.WindowInteropHelper(this).Owner = new IntPtr(parentWnd.HWND);
            }
            catch { }
            this.ShowInTaskbar = false;
            this.WindowStyle = WindowStyle.None;
            this.ResizeMode = ResizeMode.NoResize;
            this.SizeToContent = SizeToContent.WidthAndHeight;

            // The button texts stay empty here; ApplyResources fills them once the window has
            // loaded and again on every culture change.
            this.addBtn = new ImageButton();
            this.addBtn.Click += this.InsertBlankBtn_Click;
            this.panel.Children.Add(this.addBtn);
            this.editBtn = new ImageButton();
            this.editBtn.Click += this.ShowTaskPane_Click;
            this.panel.Children.Add(this.editBtn);

            this.Loaded += this.SideBox_Loaded;
            this.Closed += this.SideBox_Closed;

            // These are application-wide events, so each box receives them for every document
            // window, not only its own parent window.
            var app = Rain.Globals.ThisAddIn.Application;
            app.SlideShowBegin += this.Application_SlideShowBegin;
            app.WindowDeactivate += this.Application_WindowDeactivate;
            app.WindowActivate += this.Application_WindowActivate;
            app.AfterShapeSizeChange += this.Application_AfterShapeSizeChange;
            app.CommandBars.OnUpdate += this.ApplicationCommandBars_OnUpdate;
            // The handlers are removed through the same captured app object when the window
            // closes, so the application stops calling into a closed window.
            this.Closed += (sender, e) =>
            {
                app.SlideShowBegin -= this.Application_SlideShowBegin;
                app.WindowDeactivate -= this.Application_WindowDeactivate;
                app.WindowActivate -= this.Application_WindowActivate;
                app.AfterShapeSizeChange -= this.Application_AfterShapeSizeChange;
                app.CommandBars.OnUpdate -= this.ApplicationCommandBars_OnUpdate;
            };
        }

        /// <summary>
        /// Binds the box to a shape; a shape that can no longer be read (deleted) leaves it unbound.
        /// </summary>
        private void TrySetShape(Shape shape)
        {
            // _shapeRange is cleared on every call, whether the new shape turns out to be readable
            // or not.
            _shapeRange = null;
            try
            {
                if (shape != null)
                {
                    // The value read is discarded; reading Id only serves to throw for a shape
                    // that no longer exists, which sends control to the catch and leaves _shape
                    // null.
                    int id = shape.Id;
                }
                _shape = shape;
            }
            catch
            {
                _shape = null;
            }
        }

        private void ShowTaskPane_Click(object sender, RoutedEventArgs e)
        {
            // Problem is passed as it stands, which is null if ShowWindow has not yet been called.
            Rain.Globals.ThisAddIn.ShowMultipleChoiceOptions(this.Problem);
        }

        private void InsertBlankBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.Problem != null)
                {
                    // The first shape of the current selection is used as the text shape; if
                    // nothing with a shape is selected, this indexing throws and the catch at the
                    // end only logs it.
                    Shape sp = Rain.Globals.ThisAddIn.Application.ActiveWindow.Selection.ShapeRange[1];
                    int startwpp = Rain.Globals.ThisAddIn.Application.ActiveWindow.Selection.TextRange.Start;
                    Rain.Globals.ThisAddIn.log("blank start = " + startwpp, LogLevel.Debug);
                    // The new blank is numbered one past the current count; with two blanks
                    // already present the marker and the BlankInfo both get number 3.
                    int num = this.Problem.Blanks.Count + 1;
                    // Selected text is deleted unless the selection is exactly the whole shape
                    // text and that text is not the problem's default body, in which case the
                    // selection stays and the marker goes after it.
                    if (Rain.Globals.ThisAddIn.Application.ActiveWindow.Selection.TextRange.Text != sp.TextFrame.TextRange.Text
                        || Rain.Globals.ThisAddIn.Application.ActiveWindow.Selection.TextRange.Text == this.Problem.DefaultBodyText)
                    {
                        Rain.Globals.ThisAddIn.Application.ActiveWindow.Selection.TextRange.Text = "";
                    }
                    // The slide tag records the keyword used inside existing markers. If the tag
                    // is missing it is set to the current resource string; if it differs, every
                    // old keyword in the shape text is replaced first, so BuildBlank, which is
                    // given the current string, can find all markers.
                    var key = Rain.PPTTagUtils.GetSlideTag(this.Problem.ProblemSlide as Slide, "ProblemBlankKeyWord");
                    if (string.IsNullOrEmpty(key))
                    {
                        key = RainData.Properties.Resources.String_RAINPROBLEM_BLANK;
                        Rain.PPTTagUtils.SetSlideTag(this.Problem.ProblemSlide as Slide, "ProblemBlankKeyWord",
                            RainData.Properties.Resources.String_RAINPROBLEM_BLANK);
                    }
                    else if (key != RainData.Properties.Resources.String_RAINPROBLEM_BLANK)
                    {
                        var tr = sp.TextFrame.TextRange;
                        if (Rain.Globals.ThisAddIn.AppVersion == ThisAddIn.ApplicationVersion.WPP)
                        {
                            // In the WPP branch the whole text is searched again after each
                            // replacement until the keyword no longer occurs.
                            while (sp.TextFrame.TextRange.Text.Contains(key))
                            {
                                sp.TextFrame.TextRange.Replace(key, RainData.Properties.Resources.String_RAINPROBLEM_BLANK,
                                    0, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoFalse);
                            }
                        }
                        else
                        {
                            // Replace returns the replaced range or null once nothing is found, so
                            // each pass continues searching from the character just after the last
                            // replacement to the end of the text.
                            var newTr = tr.Replace(key, RainData.Properties.Resources.String_RAINPROBLEM_BLANK,
                   0, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoFalse);
                            while (newTr != null)
                            {
                                tr = sp.TextFrame.TextRange.Characters((newTr.Start + newTr.Length), sp.TextFrame.TextRange.Length);
                                newTr = tr.Replace(key, RainData.Properties.Resources.String_RAINPROBLEM_BLANK,
                                    0, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoFalse);
                            }
                        }
                        key = RainData.Properties.Resources.String_RAINPROBLEM_BLANK;
                        Rain.PPTTagUtils.SetSlideTag(this.Problem.ProblemSlide as Slide, "ProblemBlankKeyWord",
                            RainData.Properties.Resources.String_RAINPROBLEM_BLANK);
                    }
                    Rain.Globals.ThisAddIn.log("blank insert ", LogLevel.Debug);
                    // The inserted marker is a space, the left bracket resource, the keyword, the
                    // number and the right bracket resource; tRange is the inserted range.
                    TextRange tRange = Rain.Globals.ThisAddIn.Application.ActiveWindow.Selection.TextRange.InsertAfter(
                        " " + RainData.Properties.Resources.String_RAINPROBLEM_BLANK_LEFT + key + num.ToString()
                        + RainData.Properties.Resources.String_RAINPROBLEM_BLANK_RIGHT);
                    if (Rain.Globals.ThisAddIn.AppVersion == ThisAddIn.ApplicationVersion.WPP)
                    {
                        Rain.Globals.ThisAddIn.log("blank start = " + tRange.Start, LogLevel.Debug);
                        tRange.InsertAfter(" ");
                        // For a two-character keyword and blank number 3, cole is 2 + 1 + 3 = 6,
                        // and the range below covers five characters starting six before
                        // tRange.Start.
                        int cole = key.Length + num.ToString().Length + 3;
                        Rain.Globals.ThisAddIn.log("blank start = " + tRange.Start, LogLevel.Debug);
                        tRange = sp.TextFrame.TextRange.Characters(tRange.Start - cole, cole - 1);
                        Rain.Globals.ThisAddIn.log("blank text = " + tRange.Text, LogLevel.Debug);
                        // PowerPoint's RGB value holds red in the low byte and blue in the high
                        // byte, so the components are packed as R | G<<8 | B<<16; the color
                        // matches the blank titles in FillBlankControl.
                        tRange.Font.Color.RGB = (int)System.Drawing.Color.FromArgb(0x63, 0x9e, 0xf4).R |
                            (((int)System.Drawing.Color.FromArgb(0x63, 0x9e, 0xf4).G) << 8) |
                            (((int)System.Drawing.Color.FromArgb(0x63, 0x9e, 0xf4).B) << 16);
                    }
                    else
                    {
                        Rain.Globals.ThisAddIn.log("blank text = " + tRange.Text, LogLevel.Debug);
                        tRange.Font.Color.RGB = (int)System.Drawing.Color.FromArgb(0x63, 0x9e, 0xf4).R |
                           (((int)System.Drawing.Color.FromArgb(0x63, 0x9e, 0xf4).G) << 8) |
                           (((int)System.Drawing.Color.FromArgb(0x63, 0x9e, 0xf4).B) << 16);
                        // The trailing space is added as its own range and given color 0, so the
                        // character after the marker is not in the marker color.
                        tRange.InsertAfter(" ").Font.Color.RGB = 0;
                    }

                    // Each new blank starts with one empty answer, and the problem's total score
                    // grows by the blank's default score.
                    BlankInfo bi = new BlankInfo();
                    bi.Num = num;
                    bi.Answers.Add("");
                    this.Problem.Blanks.Add(bi);
                    this.Problem.Score += bi.Score;

                    // BuildBlank is handed a copy of the blank list together with the current
                    // keyword.
                    List<BlankInfo> blankInfos = new List<BlankInfo>(this.Problem.Blanks);
                    this.Problem.BuildBlank(sp, blankInfos, RainData.Properties.Resources.String_RAINPROBLEM_BLANK);

                    // Saving the whole list to the slide tag keeps the stored blanks in step with
                    // the marker just written.
                    Rain.PPTTagUtils.SetSlideTag(this.Problem.ProblemSlide as Slide, "ProblemBlank",
                            Newtonsoft.Json.JsonConvert.SerializeObject(this.Problem.Blanks, FillBlank.JLocalBlankInfosSetting));
                    Rain.Globals.ThisAddIn.ResizeProblemPanes(this.Problem);
                    this.Problem.ResetAnswerWarning();
                }
            }
            catch (Exception ex)
            {
                // Any failure is only logged; text changes already applied before the exception
                // are not undone.
                Rain.Globals.ThisAddIn.log(ex.Message, LogLevel.Debug);
            }

        }

        /// <summary>
        /// Unsubscribing here pairs with the subscription in SideBox_Loaded, so a closed box no
        /// longer reacts to culture changes.
        /// </summary>
        private void SideBox_Closed(object sender, EventArgs e)
        {
            Rain.ResourcesManager.CultureChanged -= this.ResourcesManager_CultureChanged;
        }

        private void SideBox_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            this.ApplyResources();
            Rain.ResourcesManager.CultureChanged += this.ResourcesManager_CultureChanged;
        }

        private void ResourcesManager_CultureChanged(object sender, System.EventArgs e)
        {
            this.ApplyResources();
        }

        private void ApplyResources()
        {
            // Dispatcher.Invoke runs the update on the window's thread, whichever thread raised
            // the culture change; any exception inside is swallowed.
            this.Dispatcher.Invoke(() =>
            {
                try
                {
                    double fontSize = GetCurrentFontSize();
                    if (this.addBtn != null)
                    {
                        this.addBtn.Text = RainData.Properties.Resources.blankinsert;
                    }
                    if (this.editBtn != null)
                    {
                        this.editBtn.Text = RainData.Properties.Resources.edititem;
                    }
                }
                catch { }
            });
        }

        private double GetCurrentFontSize()
        {
            // The result starts at 9 and is reset to 9 when the parsed value is zero or below, or
            // when an exception occurs.
            double result = 9;
            try
            {
                if (double.TryParse(RainData.Properties.Resources.String_MOOCVIDEOBUTTON_FONTSIZE,
                    out result) == true)
                {
                    if (result <= 0)
                    {
                        result = 9;
                    }
                }
            }
            catch
            {
                result = 9;
            }
            return result;
        }

        private void Application_SlideShowBegin(SlideShowWindow Wn)
        {
            try
            {
                // A slide show hides the box, but the bound shape is also released by
                // CollapseWindow.
                if (this.Visibility == Visibility.Visible)
                {
                    CollapseWindow();
                }
            }
            catch { }
        }
        private void  Application_WindowDeactivate(Presentation Pres, DocumentWindow Wn)
        {
            try
            {
                if (this.Visibility == Visibility.Visible)
                {
                    CollapseWindow();
                }
            }
            catch { }
        }

        private void Application_WindowActivate(Presentation Pres, DocumentWindow Wn)
        {
            try
            {
                // In normal view the add-in is asked to show a problem side box for the activated
                // presentation; only when it reports false, or the view is not normal, is this box
                // hidden.
                if (Wn.ViewType == PpViewType.ppViewNormal &&
                    Rain.Globals.ThisAddIn.TryShowProblemSideBox(Pres, Problem))
                {
                    return;
                }
                if (this.Visibility == Visibility.Visible)
                {
                    CollapseWindow();
                }
            }
            catch { }
        }

        /// <summary>
        /// OnUpdate fires on many interface changes, so the box follows its shape while bound and
        /// stays hidden once CollapseWindow has cleared the shape.
        /// </summary>
        private void ApplicationCommandBars_OnUpdate()
        {
            try
            {
                if (_shape != null)
                {
                    Relocate();
                }
                else
                {
                    CollapseWindow();
                }
            }
            catch { }
        }

        private void Application_AfterShapeSizeChange(Microsoft.Office.Interop.PowerPoint.Shape shp)
        {
            try
            {
                // The resized shape is compared by reference with the bound shape; resizing any
                // other shape hides the box and unbinds it.
                if (_shape != null && _shape == shp)
                {
                    Relocate();
                }
                else
                {
                    CollapseWindow();
                }
            }
            catch { }
        }

        /// <summary>
        /// The window is shown before binding and placing it; if Relocate reports failure it is
        /// hidden again. Activating the parent window afterwards returns focus to the document.
        /// </summary>
        public void ShowWindow(Shape shape, FillBlank problem)
        {
            this.Problem = problem;
            if (this.Visibility != Visibility.Visible)
            {
                Show();
            }
            TrySetShape(shape);
            if (!Relocate())
            {
                Hide();
            }
            if (_parentWnd != null)
            {
                _parentWnd.Activate();
            }
        }

        /// <summary>
        /// Hide is called only on a loaded, visible window, while the shape is unbound either way,
        /// so later OnUpdate events keep the box hidden.
        /// </summary>
        public void CollapseWindow()
        {
            if (IsLoaded && Visibility == Visibility.Visible)
            {
                Hide();
            }
            if (_shape != null)
            {
                TrySetShape(null);
            }
        }
    }
}
