// Stand-in for WebView2, whose renderer (Edge) doesn't run here: a text box that shows no page
// and posts a line typed into it on Enter, as the page's button posts the player's name.
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;

namespace Microsoft.Web.WebView2.WinForms
{
    public class WebView2 : TextBox
    {
        public CoreWebView2 CoreWebView2;

        public Task EnsureCoreWebView2Async()
        {
            CoreWebView2 = new CoreWebView2(this);
            return Task.FromResult(0);
        }
    }
}

namespace Microsoft.Web.WebView2.Core
{
    public class CoreWebView2
    {
        public event EventHandler<CoreWebView2WebMessageReceivedEventArgs> WebMessageReceived;

        internal CoreWebView2(TextBox box)
        {
            box.KeyDown += (sender, e) =>
            {
                if (e.KeyCode == Keys.Enter && WebMessageReceived != null)
                    WebMessageReceived(this, new CoreWebView2WebMessageReceivedEventArgs { Message = box.Text });
            };
        }

        public void NavigateToString(string html) { }
    }

    public class CoreWebView2WebMessageReceivedEventArgs : EventArgs
    {
        internal string Message;

        public string TryGetWebMessageAsString() { return Message; }
    }
}
