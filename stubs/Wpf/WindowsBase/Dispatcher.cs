// Stand-in for WPF's WindowsBase (System.Windows.Threading and the Size the add-in names): not
// the real library. Only the members the add-in calls. A dispatcher belongs to the thread that
// first asks for it and runs calls from other threads on that thread's WinForms message loop.
using System.Threading;
using System.Windows.Forms;

namespace System.Windows
{
    public struct Size
    {
        public Size(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public double Width { get; }

        public double Height { get; }
    }
}

namespace System.Windows.Threading
{
    public enum DispatcherPriority
    {
        Background = 4,
    }

    public sealed class DispatcherOperation
    {
    }

    public class DispatcherUnhandledExceptionEventArgs : EventArgs
    {
        public DispatcherUnhandledExceptionEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }
    }

    public delegate void DispatcherUnhandledExceptionEventHandler(object sender, DispatcherUnhandledExceptionEventArgs e);

    public class DispatcherObject
    {
        public Dispatcher Dispatcher { get; } = Dispatcher.CurrentDispatcher;
    }

    public sealed class Dispatcher
    {
        [ThreadStatic]
        private static Dispatcher s_current;

        private readonly Thread _thread = Thread.CurrentThread;

        // A window-less control of the owning thread: its Invoke/BeginInvoke run on that thread.
        private readonly Control _marshal = new Control();

        private Dispatcher()
        {
            _marshal.CreateControl();
        }

        public static Dispatcher CurrentDispatcher
        {
            get { return s_current ?? (s_current = new Dispatcher()); }
        }

        // Raised when a call run through BeginInvoke throws.
        public event DispatcherUnhandledExceptionEventHandler UnhandledException;

        public bool CheckAccess()
        {
            return Thread.CurrentThread == _thread;
        }

        public void Invoke(Action callback)
        {
            Invoke((Delegate)callback);
        }

        public TResult Invoke<TResult>(Func<TResult> callback)
        {
            return (TResult)Invoke((Delegate)callback);
        }

        public object Invoke(Delegate method, params object[] args)
        {
            return CheckAccess() ? method.DynamicInvoke(args) : _marshal.Invoke(method, args);
        }

        public DispatcherOperation BeginInvoke(Delegate method, params object[] args)
        {
            Action run = () =>
            {
                try
                {
                    method.DynamicInvoke(args);
                }
                catch (Exception e)
                {
                    // With no handler the exception is dropped here, unlike WPF, which rethrows it
                    // unless a handler marks it handled.
                    UnhandledException?.Invoke(this, new DispatcherUnhandledExceptionEventArgs(e.InnerException ?? e));
                }
            };
            _marshal.BeginInvoke(run);
            return new DispatcherOperation();
        }

        /// <summary>
        /// The priority is ignored in this stub, and calls run in the order they were posted,
        /// unlike WPF, which orders them by priority.
        /// </summary>
        public DispatcherOperation BeginInvoke(DispatcherPriority priority, Delegate method)
        {
            return BeginInvoke(method);
        }
    }

    public class DispatcherTimer
    {
        private readonly System.Windows.Forms.Timer _timer = new System.Windows.Forms.Timer();

        public DispatcherTimer()
        {
            _timer.Tick += (sender, e) => Tick?.Invoke(this, e);
        }

        public event EventHandler Tick;

        public TimeSpan Interval
        {
            // Zero and negative spans become 1 ms in this stub, unlike WPF, which throws on a
            // negative interval.
            set { _timer.Interval = Math.Max(1, (int)value.TotalMilliseconds); }
        }

        public void Start()
        {
            _timer.Start();
        }

        public void Stop()
        {
            _timer.Stop();
        }
    }
}
