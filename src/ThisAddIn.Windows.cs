using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using WinForms = System.Windows.Forms;

namespace Rain
{
    /// <summary>
    /// The lesson message laid over the slide-show view area: a text, an optional button and an
    /// optional count-down after which it hides itself. A click on the button raises Clicked.
    /// </summary>
    internal class MessageWindow : Window
    {
        private readonly TextBlock _text = new TextBlock();

        private readonly Button _button = new Button();

        private readonly DispatcherTimer _closeTimer = new DispatcherTimer();

        public event Action<object> Clicked;

        public MessageWindow()
        {
            this.WindowStyle = WindowStyle.None;
            this.ResizeMode = ResizeMode.NoResize;
            this.ShowInTaskbar = false;
            this.Topmost = true;
            this.AllowsTransparency = true;
            this.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(0xb0, 0, 0, 0));
            _text.Foreground = System.Windows.Media.Brushes.White;
            _text.FontSize = 24;
            _text.TextWrapping = TextWrapping.Wrap;
            _text.HorizontalAlignment = HorizontalAlignment.Center;
            _button.Margin = new Thickness(0, 24, 0, 0);
            _button.Padding = new Thickness(24, 6, 24, 6);
            _button.HorizontalAlignment = HorizontalAlignment.Center;
            _button.Click += (sender, e) => Clicked?.Invoke(this);
            var panel = new StackPanel { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(48) };
            panel.Children.Add(_text);
            panel.Children.Add(_button);
            this.Content = panel;
            _closeTimer.Interval = TimeSpan.FromSeconds(1);
            _closeTimer.Tick += CloseTimer_Tick;
        }

        private int _secondsLeft;

        /// <summary>
        /// Shows msg; the button carries btnText (the close text when empty) and is shown only
        /// with showOK. A positive closeCountDown hides the window after that many seconds.
        /// </summary>
        public void SetMessage(string msg, string btnText, bool showOK, int closeCountDown)
        {
            _closeTimer.Stop();
            _text.Text = msg;
            _button.Content = string.IsNullOrEmpty(btnText) ? RainData.Properties.Resources.String_GENERAL_CLOSE : btnText;
            _button.Visibility = showOK ? Visibility.Visible : Visibility.Collapsed;
            if (this.Visibility != Visibility.Visible)
            {
                Show();
            }
            Activate();
            if (closeCountDown > 0)
            {
                _secondsLeft = closeCountDown;
                _closeTimer.Start();
            }
        }

        private void CloseTimer_Tick(object sender, EventArgs e)
        {
            _secondsLeft--;
            if (_secondsLeft <= 0)
            {
                _closeTimer.Stop();
                Hide();
            }
        }
    }

    /// <summary>
    /// The network message laid over the slides: a text, a button that raises Clicked (the add-in
    /// reconnects on it) and a close text that hides the window, with an optional count-down in
    /// seconds after which it hides itself.
    /// </summary>
    internal class MessageNetWindow : Window
    {
        private readonly TextBlock _text = new TextBlock();

        private readonly Button _button = new Button();

        private readonly Button _closeButton = new Button();

        private readonly DispatcherTimer _closeTimer = new DispatcherTimer();

        private string _closeText;

        private int _secondsLeft;

        public event Action<object> Clicked;

        public MessageNetWindow()
        {
            this.WindowStyle = WindowStyle.None;
            this.ResizeMode = ResizeMode.NoResize;
            this.ShowInTaskbar = false;
            this.Topmost = true;
            this.AllowsTransparency = true;
            this.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(0xb0, 0, 0, 0));
            _text.Foreground = System.Windows.Media.Brushes.White;
            _text.FontSize = 20;
            _text.TextWrapping = TextWrapping.Wrap;
            _text.HorizontalAlignment = HorizontalAlignment.Center;
            _button.Margin = new Thickness(0, 24, 0, 0);
            _button.Padding = new Thickness(24, 6, 24, 6);
            _button.HorizontalAlignment = HorizontalAlignment.Center;
            _button.Click += (sender, e) => Clicked?.Invoke(this);
            _closeButton.Margin = new Thickness(0, 12, 0, 0);
            _closeButton.HorizontalAlignment = HorizontalAlignment.Center;
            _closeButton.Click += (sender, e) => { _closeTimer.Stop(); Hide(); };
            var panel = new StackPanel { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(48) };
            panel.Children.Add(_text);
            panel.Children.Add(_button);
            panel.Children.Add(_closeButton);
            this.Content = panel;
            _closeTimer.Interval = TimeSpan.FromSeconds(1);
            _closeTimer.Tick += CloseTimer_Tick;
        }

        public void SetMessage(string msg, string btnTxt, string closeText, int secCount)
        {
            _closeTimer.Stop();
            _text.Text = msg;
            _button.Content = btnTxt;
            _button.Visibility = string.IsNullOrEmpty(btnTxt) ? Visibility.Collapsed : Visibility.Visible;
            _closeText = string.IsNullOrEmpty(closeText) ? RainData.Properties.Resources.String_GENERAL_CLOSE : closeText;
            _secondsLeft = secCount;
            UpdateCloseText();
            if (this.Visibility != Visibility.Visible)
            {
                Show();
            }
            if (secCount > 0)
            {
                _closeTimer.Start();
            }
        }

        private void UpdateCloseText()
        {
            _closeButton.Content = _secondsLeft > 0 ? string.Format("{0} ({1})", _closeText, _secondsLeft) : _closeText;
        }

        private void CloseTimer_Tick(object sender, EventArgs e)
        {
            _secondsLeft--;
            UpdateCloseText();
            if (_secondsLeft <= 0)
            {
                _closeTimer.Stop();
                Hide();
            }
        }
    }

    /// <summary>
    /// A mask over the slides while the lesson starts; closing it (its close button or the
    /// window) raises OnClose.
    /// </summary>
    internal class LoadingMask : Window
    {
        public event Action OnClose;

        public LoadingMask()
        {
            this.WindowStyle = WindowStyle.None;
            this.ResizeMode = ResizeMode.NoResize;
            this.ShowInTaskbar = false;
            this.Topmost = true;
            this.AllowsTransparency = true;
            this.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(0x80, 0, 0, 0));
            var close = new Button
            {
                Content = RainData.Properties.Resources.String_GENERAL_CLOSE,
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Top,
                Margin = new Thickness(12),
                Padding = new Thickness(12, 4, 12, 4)
            };
            close.Click += (sender, e) => { Hide(); OnClose?.Invoke(); };
            this.Content = close;
        }
    }

    /// <summary>
    /// Asked when the last presentation closes during a lesson: Yes ends the lesson, No keeps it,
    /// and Cancel (only offered where the host can still cancel the close) keeps the deck open.
    /// </summary>
    internal class EndClassForm : WinForms.Form
    {
        public EndClassForm(bool canCancel)
        {
            this.Text = RainData.Properties.Resources.String_GENERAL_PROMPT;
            this.FormBorderStyle = WinForms.FormBorderStyle.FixedDialog;
            this.StartPosition = WinForms.FormStartPosition.CenterScreen;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ShowInTaskbar = false;
            this.AutoSize = true;
            this.AutoSizeMode = WinForms.AutoSizeMode.GrowAndShrink;
            this.Padding = new WinForms.Padding(16);

            var layout = new WinForms.FlowLayoutPanel { FlowDirection = WinForms.FlowDirection.TopDown, AutoSize = true };
            var label = new WinForms.Label { Text = RainData.Properties.Resources.String_ENDCLASS_PROMPT, AutoSize = true, MaximumSize = new System.Drawing.Size(360, 0), Margin = new WinForms.Padding(0, 0, 0, 16) };
            var buttons = new WinForms.FlowLayoutPanel { FlowDirection = WinForms.FlowDirection.LeftToRight, AutoSize = true };
            var endBtn = new WinForms.Button { Text = RainData.Properties.Resources.String_ENDCLASS_ENDBTN, DialogResult = WinForms.DialogResult.Yes, AutoSize = true };
            var keepBtn = new WinForms.Button { Text = RainData.Properties.Resources.String_ENDCLASS_KEEPBTN, DialogResult = WinForms.DialogResult.No, AutoSize = true };
            buttons.Controls.Add(endBtn);
            buttons.Controls.Add(keepBtn);
            if (canCancel)
            {
                var cancelBtn = new WinForms.Button { Text = RainData.Properties.Resources.String_GENERAL_CANCEL, DialogResult = WinForms.DialogResult.Cancel, AutoSize = true };
                buttons.Controls.Add(cancelBtn);
                this.CancelButton = cancelBtn;
            }
            layout.Controls.Add(label);
            layout.Controls.Add(buttons);
            this.Controls.Add(layout);
            this.AcceptButton = endBtn;
        }
    }

    /// <summary>
    /// The debug log window (Config.IS_DEBUG): log() queues lines and LogsTimer_Ticks appends
    /// them here.
    /// </summary>
    internal class LogForm : WinForms.Form
    {
        private readonly WinForms.TextBox _logs;

        public LogForm()
        {
            this.Text = "Log";
            this.Size = new System.Drawing.Size(800, 480);
            this.ShowInTaskbar = false;
            _logs = new WinForms.TextBox
            {
                Multiline = true,
                ReadOnly = true,
                ScrollBars = WinForms.ScrollBars.Both,
                WordWrap = false,
                Dock = WinForms.DockStyle.Fill,
                Font = new Font(FontFamily.GenericMonospace, 9f)
            };
            this.Controls.Add(_logs);
        }

        public void appendLogs(string logText)
        {
            _logs.AppendText(logText);
        }
    }
}

namespace Rain
{
    /// <summary>
    /// The add-in's own window over the slide show, with numbered pages; page 3 is the danmaku
    /// page, where dc sends the comments across the window.
    /// </summary>
    internal class NTWin : Window
    {
        public const int DanmakuPage = 3;

        public Microsoft.Office.Interop.PowerPoint.SlideShowWindow SlideShowWnd { get; set; }

        public int ActivePageIndex { get; private set; } = -1;

        public DanmakuCanvas dc { get; private set; }

        public NTWin()
        {
            this.WindowStyle = WindowStyle.None;
            this.ResizeMode = ResizeMode.NoResize;
            this.ShowInTaskbar = false;
            this.Topmost = true;
            this.AllowsTransparency = true;
            this.Background = System.Windows.Media.Brushes.Transparent;
            dc = new DanmakuCanvas();
            this.Content = dc;
        }

        /// <summary>
        /// Shows the page; the danmaku page shows the canvas. A non-negative slideIndex is the
        /// slide the page belongs to.
        /// </summary>
        public void ShowWin(int pageIndex, int slideIndex)
        {
            ActivePageIndex = pageIndex;
            dc.Visibility = pageIndex == DanmakuPage ? Visibility.Visible : Visibility.Collapsed;
            dc.Clear();
        }
    }

    /// <summary>
    /// Comments sent over the slides: each one flies from the right edge to the left in its own
    /// line, or, without animation, stays a few seconds at the top.
    /// </summary>
    internal class DanmakuCanvas : Canvas
    {
        private int _line;

        public DanmakuCanvas()
        {
            this.ClipToBounds = true;
        }

        public void Clear()
        {
            this.Children.Clear();
            _line = 0;
        }

        public void Shoot(string text, bool animate)
        {
            var block = new TextBlock
            {
                Text = text,
                FontSize = 28,
                Foreground = System.Windows.Media.Brushes.White
            };
            block.Measure(new System.Windows.Size(double.PositiveInfinity, double.PositiveInfinity));
            double lineHeight = block.DesiredSize.Height + 8;
            int lines = Math.Max(1, (int)(this.ActualHeight / 2 / lineHeight));
            SetTop(block, (_line++ % lines) * lineHeight);
            this.Children.Add(block);
            if (animate)
            {
                var fly = new System.Windows.Media.Animation.DoubleAnimation(this.ActualWidth, -block.DesiredSize.Width, TimeSpan.FromSeconds(8));
                fly.Completed += (sender, e) => this.Children.Remove(block);
                block.BeginAnimation(LeftProperty, fly);
            }
            else
            {
                SetLeft(block, (this.ActualWidth - block.DesiredSize.Width) / 2);
                var timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(3) };
                timer.Tick += (sender, e) => { timer.Stop(); this.Children.Remove(block); };
                timer.Start();
            }
        }
    }

    /// <summary>
    /// Sign-in by a phone paired over Bluetooth: the companion program does the pairing; the form
    /// waits until the sign-in arrives (SetLoginSuccess) or the user cancels.
    /// </summary>
    internal class BluetoothLoginForm : WinForms.Form
    {
        /// <summary>
        /// The user signed in over Bluetooth, with the avatar bytes when the user has one.
        /// </summary>
        internal class BluetoothUser
        {
            public string UserId { get; set; }

            public byte[] UserHead { get; set; }
        }

        private readonly bool _isSwitch;

        public bool BluetoothLogin { get; private set; }

        public BluetoothUser CurrentUser { get; private set; }

        public BluetoothLoginForm(bool isSwitch)
        {
            _isSwitch = isSwitch;
            this.Text = RainData.Properties.Resources.String_LOGIN_FORM_TEXT;
            this.FormBorderStyle = WinForms.FormBorderStyle.FixedDialog;
            this.StartPosition = WinForms.FormStartPosition.CenterScreen;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ShowInTaskbar = false;
            this.AutoSize = true;
            this.AutoSizeMode = WinForms.AutoSizeMode.GrowAndShrink;
            this.Padding = new WinForms.Padding(16);
            var layout = new WinForms.FlowLayoutPanel { FlowDirection = WinForms.FlowDirection.TopDown, AutoSize = true };
            layout.Controls.Add(new WinForms.Label { Text = RainData.Properties.Resources.String_LOGIN_TIPS_RAINCLASSROOMCONNECTING, AutoSize = true, MaximumSize = new System.Drawing.Size(360, 0), Margin = new WinForms.Padding(0, 0, 0, 16) });
            var cancelBtn = new WinForms.Button { Text = RainData.Properties.Resources.String_GENERAL_CANCEL, DialogResult = WinForms.DialogResult.Cancel, AutoSize = true };
            layout.Controls.Add(cancelBtn);
            this.Controls.Add(layout);
            this.CancelButton = cancelBtn;
            this.Shown += BluetoothLoginForm_Shown;
        }

        private void BluetoothLoginForm_Shown(object sender, EventArgs e)
        {
            Globals.ThisAddIn.RainMessager?.WSSendQ(new { act = _isSwitch ? "relogin" : "login", bluetooth = true }, true);
        }

        public void SetLoginSuccess(string userId)
        {
            BluetoothLogin = true;
            byte[] userHead = null;
            try
            {
                string avatar = Globals.ThisAddIn.ActiveUser.avatarLocalPath;
                if (!string.IsNullOrEmpty(avatar) && System.IO.File.Exists(avatar))
                {
                    userHead = System.IO.File.ReadAllBytes(avatar);
                }
            }
            catch { }
            CurrentUser = new BluetoothUser { UserId = userId, UserHead = userHead };
            if (this.IsHandleCreated)
            {
                this.BeginInvoke(new Action(() =>
                {
                    this.DialogResult = WinForms.DialogResult.OK;
                    this.Close();
                }));
            }
        }
    }
}
