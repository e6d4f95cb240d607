/*
 * Extends the WinForms WebBrowser with a NavigateError event and script injection. CreateSink runs
 * the base setup first, then attaches an extra sink to the browser's ActiveX object for the
 * DWebBrowserEvents2 connection point. DetachSink disconnects that sink before the base teardown.
 * The sink passes each NavigateError callback to OnNavigateError, which raises the event.
 * LoadJavaScript appends a script element to the loaded document and can then call one of its
 * functions.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Rain
{
    /// <summary>
    /// Data of RainWebBrowser.NavigateError: the address that failed, its frame and the HTTP or
    /// WinINet status code.
    /// </summary>
    public class WebBrowserNavigateErrorEventArgs : EventArgs
    {
        public string Url { get; private set; }
        public string Frame { get; private set; }
        public int StatusCode { get; private set; }

        public WebBrowserNavigateErrorEventArgs(string url, string frame, int statusCode)
        {
            Url = url;
            Frame = frame;
            StatusCode = statusCode;
        }

        public override string ToString()
        {
            return String.Format("Url: {0}, Frame: {1}, StatusCode: {2}", Url, Frame, StatusCode);
        }
    }

    /// <summary>
    /// The IE engine of RainWebControl: a WebBrowser that also reports failed navigations
    /// (through the browser's DWebBrowserEvents2 sink) and runs injected scripts.
    /// </summary>
    public class RainWebBrowser : WebBrowser
    {
        public event EventHandler<WebBrowserNavigateErrorEventArgs> NavigateError;

        private AxHost.ConnectionPointCookie _cookie;
        private WebBrowserEventSink _sink;

        protected override void CreateSink()
        {
            base.CreateSink();
            _sink = new WebBrowserEventSink(this);
            // The cookie holds the connection so that DetachSink can disconnect it later.
            _cookie = new AxHost.ConnectionPointCookie(this.ActiveXInstance, _sink, typeof(DWebBrowserEvents2));
        }

        protected override void DetachSink()
        {
            if (_cookie != null)
            {
                _cookie.Disconnect();
                // Clearing the cookie makes a second DetachSink call skip the disconnect.
                _cookie = null;
            }
            base.DetachSink();
        }

        protected virtual void OnNavigateError(WebBrowserNavigateErrorEventArgs e)
        {
            if (NavigateError != null)
            {
                NavigateError(this, e);
            }
        }

        /// <summary>
        /// Adds the script to the page's head and, when a function name is given, calls it.
        /// </summary>
        public void LoadJavaScript(string jsStr, string funcName)
        {
            if (this.Document == null)
            {
                return;
            }
            // A document without a head element gets the script in its body instead.
            HtmlElement head = this.Document.GetElementsByTagName("head").Count > 0 ? this.Document.GetElementsByTagName("head")[0] : this.Document.Body;
            HtmlElement script = this.Document.CreateElement("script");
            script.SetAttribute("type", "text/javascript");
            // Setting text gives the script element its code, which runs when the element is
            // appended.
            script.SetAttribute("text", jsStr);
            head.AppendChild(script);
            if (!String.IsNullOrEmpty(funcName))
            {
                // The function is called only after the script is appended, so one it defines can
                // be called; it gets no arguments.
                this.Document.InvokeScript(funcName);
            }
        }

        /// <summary>
        /// StandardOleMarshalObject makes COM calls into the sink go through standard OLE
        /// marshalling rather than free-threaded marshalling.
        /// </summary>
        public class WebBrowserEventSink : StandardOleMarshalObject, DWebBrowserEvents2
        {
            private readonly RainWebBrowser _browser;

            public WebBrowserEventSink(RainWebBrowser browser)
            {
                _browser = browser;
            }

            public void NavigateError(object pDisp, ref object url, ref object frame, ref object statusCode, ref bool cancel)
            {
                // A URL or frame that is not a string becomes null, and a status code that is not
                // an int becomes 0.
                _browser.OnNavigateError(new WebBrowserNavigateErrorEventArgs(url as string, frame as string, statusCode is int ? (int)statusCode : 0));
            }
        }

        /// <summary>
        /// The browser calls the interface through IDispatch by DispId, so only the NavigateError
        /// member needs to be declared here.
        /// </summary>
        [ComImport, Guid("34A715A0-6587-11D0-924A-0020AFC7AC4D"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FHidden)]
        public interface DWebBrowserEvents2
        {
            [DispId(271)]
            void NavigateError([In, MarshalAs(UnmanagedType.IDispatch)] object pDisp, [In] ref object url, [In] ref object frame, [In] ref object statusCode, [In, Out] ref bool cancel);
        }
    }
}
