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
        protected readonly TextBlock _text = new TextBlock();

        private readonly Button _button = new Button();

        protected readonly StackPanel _panel = new StackPanel { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(48) };

        protected readonly DispatcherTimer _closeTimer = new DispatcherTimer();

        protected int _secondsLeft;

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
            _panel.Children.Add(_text);
            _panel.Children.Add(_button);
            this.Content = _panel;
            _closeTimer.Interval = TimeSpan.FromSeconds(1);
            _closeTimer.Tick += CloseTimer_Tick;
        }

        /// <summary>
        /// Shows msg; the button carries btnText (the close text when empty) and is shown only
        /// with showOK. A positive closeCountDown hides the window after that many seconds.
        /// </summary>
        public void SetMessage(string msg, string btnText, bool showOK, int closeCountDown)
        {
            ShowMessage(msg, string.IsNullOrEmpty(btnText) ? RainData.Properties.Resources.String_GENERAL_CLOSE : btnText, showOK, closeCountDown);
            Activate();
        }

        protected void ShowMessage(string msg, string btnText, bool showButton, int countDown)
        {
            _closeTimer.Stop();
            _text.Text = msg;
            _button.Content = btnText;
            _button.Visibility = showButton ? Visibility.Visible : Visibility.Collapsed;
            _secondsLeft = countDown;
            UpdateCountDown();
            if (this.Visibility != Visibility.Visible)
            {
                Show();
            }
            if (countDown > 0)
            {
                _closeTimer.Start();
            }
        }

        // The network message shows the seconds left on its close button.
        protected virtual void UpdateCountDown()
        {
        }

        private void CloseTimer_Tick(object sender, EventArgs e)
        {
            _secondsLeft--;
            UpdateCountDown();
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
    internal class MessageNetWindow : MessageWindow
    {
        private readonly Button _closeButton = new Button();

        private string _closeText;

        public MessageNetWindow()
        {
            _text.FontSize = 20;
            _closeButton.Margin = new Thickness(0, 12, 0, 0);
            _closeButton.HorizontalAlignment = HorizontalAlignment.Center;
            _closeButton.Click += (sender, e) => { _closeTimer.Stop(); Hide(); };
            _panel.Children.Add(_closeButton);
        }

        public void SetMessage(string msg, string btnTxt, string closeText, int secCount)
        {
            _closeText = string.IsNullOrEmpty(closeText) ? RainData.Properties.Resources.String_GENERAL_CLOSE : closeText;
            ShowMessage(msg, btnTxt, !string.IsNullOrEmpty(btnTxt), secCount);
        }

        protected override void UpdateCountDown()
        {
            _closeButton.Content = _secondsLeft > 0 ? string.Format("{0} ({1})", _closeText, _secondsLeft) : _closeText;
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
    internal class EndClassForm : PromptForm
    {
        public EndClassForm(bool canCancel)
            : base(RainData.Properties.Resources.String_GENERAL_PROMPT, RainData.Properties.Resources.String_ENDCLASS_PROMPT)
        {
            this.AcceptButton = AddButton(RainData.Properties.Resources.String_ENDCLASS_ENDBTN, WinForms.DialogResult.Yes);
            AddButton(RainData.Properties.Resources.String_ENDCLASS_KEEPBTN, WinForms.DialogResult.No);
            if (canCancel)
            {
                this.CancelButton = AddButton(RainData.Properties.Resources.String_GENERAL_CANCEL, WinForms.DialogResult.Cancel);
            }
        }
    }

    /// <summary>
    /// A small fixed dialog: a prompt over a row of buttons.
    /// </summary>
    internal class PromptForm : WinForms.Form
    {
        private readonly WinForms.FlowLayoutPanel _buttons = new WinForms.FlowLayoutPanel { FlowDirection = WinForms.FlowDirection.LeftToRight, AutoSize = true };

        protected PromptForm(string title, string prompt)
        {
            this.Text = title;
            this.FormBorderStyle = WinForms.FormBorderStyle.FixedDialog;
            this.StartPosition = WinForms.FormStartPosition.CenterScreen;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ShowInTaskbar = false;
            this.AutoSize = true;
            this.AutoSizeMode = WinForms.AutoSizeMode.GrowAndShrink;
            this.Padding = new WinForms.Padding(16);
            var layout = new WinForms.FlowLayoutPanel { FlowDirection = WinForms.FlowDirection.TopDown, AutoSize = true };
            layout.Controls.Add(new WinForms.Label { Text = prompt, AutoSize = true, MaximumSize = new System.Drawing.Size(360, 0), Margin = new WinForms.Padding(0, 0, 0, 16) });
            layout.Controls.Add(_buttons);
            this.Controls.Add(layout);
        }

        protected WinForms.Button AddButton(string text, WinForms.DialogResult result)
        {
            var button = new WinForms.Button { Text = text, DialogResult = result, AutoSize = true };
            _buttons.Controls.Add(button);
            return button;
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

    /// <summary>
    /// The add-in's own window over the slide show, with numbered pages; page 3 is the danmaku
    /// page, where dc sends the comments across the window.
    /// </summary>
    internal class NTWin : Window
    {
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
        /// Shows the page; the danmaku page (3) shows the canvas.
        /// </summary>
        public void ShowWin(int pageIndex, int slideIndex)
        {
            ActivePageIndex = pageIndex;
            dc.Visibility = pageIndex == 3 ? Visibility.Visible : Visibility.Collapsed;
            dc.Clear();
        }
    }

    /// <summary>
    /// Comments sent over the slides: each one flies from the right edge to the left in its own
    /// line.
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
            var fly = new System.Windows.Media.Animation.DoubleAnimation(this.ActualWidth, -block.DesiredSize.Width, TimeSpan.FromSeconds(8));
            fly.Completed += (sender, e) => this.Children.Remove(block);
            block.BeginAnimation(LeftProperty, fly);
        }
    }

    /// <summary>
    /// Sign-in by a phone paired over Bluetooth: the companion program does the pairing; the form
    /// waits until the sign-in arrives (SetLoginSuccess) or the user cancels.
    /// </summary>
    internal class BluetoothLoginForm : PromptForm
    {
        /// <summary>
        /// The user signed in over Bluetooth, with the avatar bytes when the user has one.
        /// </summary>
        internal class BluetoothUser
        {
            public byte[] UserHead { get; set; }
        }

        private readonly bool _isSwitch;

        public bool BluetoothLogin { get; private set; }

        public BluetoothUser CurrentUser { get; private set; }

        public BluetoothLoginForm(bool isSwitch)
            : base(RainData.Properties.Resources.String_LOGIN_FORM_TEXT, RainData.Properties.Resources.String_LOGIN_TIPS_RAINCLASSROOMCONNECTING)
        {
            _isSwitch = isSwitch;
            this.CancelButton = AddButton(RainData.Properties.Resources.String_GENERAL_CANCEL, WinForms.DialogResult.Cancel);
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
            CurrentUser = new BluetoothUser { UserHead = userHead };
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
