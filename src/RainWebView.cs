using System;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;

namespace Rain
{
    /// <summary>
    /// The WebView2 engine of RainWebControl, with the WebBrowser-like calls the control makes:
    /// Navigate, LoadJavaScript, Refresh and DocumentText. The engine starts on the first
    /// navigation; InitSucceeded stays null until it has started or failed.
    /// </summary>
    public class RainWebView : WebView2
    {
        public bool? InitSucceeded { get; private set; }

        public RainWebView()
        {
            this.CoreWebView2InitializationCompleted += RainWebView_CoreWebView2InitializationCompleted;
            this.NavigationCompleted += RainWebView_NavigationCompleted;
        }

        /// <summary>
        /// HTML of the page as it was when its last navigation completed.
        /// </summary>
        public string DocumentText { get; private set; } = "";

        public void Navigate(string url)
        {
            if (this.CoreWebView2 != null)
            {
                this.CoreWebView2.Navigate(url);
            }
            else
            {
                // Setting Source starts the engine and navigates once it is ready.
                this.Source = new Uri(url);
            }
        }

        public void LoadJavaScript(string jsStr)
        {
            if (this.CoreWebView2 != null)
            {
                this.CoreWebView2.ExecuteScriptAsync(jsStr);
            }
        }

        public new void Refresh()
        {
            if (this.CoreWebView2 != null)
            {
                this.CoreWebView2.Reload();
            }
        }

        private void RainWebView_CoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
        {
            InitSucceeded = e.IsSuccess;
        }

        private async void RainWebView_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            try
            {
                // The script result is JSON, here a JSON string.
                string json = await this.CoreWebView2.ExecuteScriptAsync("document.documentElement.outerHTML");
                DocumentText = JsonConvert.DeserializeObject<string>(json) ?? "";
            }
            catch
            {
                DocumentText = "";
            }
        }
    }
}
