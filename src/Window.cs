/*
 * Shows the embedded index.html in a WebView2 that fills the form, and turns each message the page
 * posts into a new run of this executable with --join and the message as its quoted argument. When
 * App.ShowMessage arrives, a minimized window is restored and brought forward.
 */
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using Microsoft.Web.WebView2.WinForms;

namespace Valderen
{
    internal sealed class Window : Form
    {
        public Window()
        {
            Text = App.Name;
            // A local, not a field: Mono loads field types while compiling Main, before the
            // AssemblyResolve handler is hooked.
            WebView2 view = new WebView2 { Dock = DockStyle.Fill };
            Controls.Add(view);
            Load += async delegate
            {
                // CoreWebView2 is only set once this completes, so the handler and the navigation
                // must come after it.
                await view.EnsureCoreWebView2Async();
                view.CoreWebView2.WebMessageReceived += (sender, e) =>
                    Process.Start(Application.ExecutablePath, "--join \"" + e.TryGetWebMessageAsString() + "\"");
                view.CoreWebView2.NavigateToString(Encoding.UTF8.GetString(App.Resource("index.html")));
            };
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == App.ShowMessage)
            {
                if (WindowState == FormWindowState.Minimized) WindowState = FormWindowState.Normal;
                Activate();
            }
            base.WndProc(ref m);
        }
    }
}
