/*
 * Starts the launcher as a single-instance WinForms app that first copies its own executable into
 * a per-user folder and relaunches from there. Main sets up assembly resolution so referenced DLLs
 * can be loaded from embedded manifest resources through Resource. A "--join" argument skips the
 * window entirely and returns the result of Joiner as the exit code. Otherwise it calls Install,
 * and only the copy already running from the installed path goes on to take a named mutex and open
 * Window. A second instance broadcasts the registered show message instead. Failures are written
 * by Log to a size-capped file in the same folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;

namespace Valderen
{
    internal static class App
    {
        public const string Name = "VALDEREN Launcher";
        public static readonly string Home = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "VALDEREN Launcher");
        public static readonly string Installed = Path.Combine(Home, "VALDEREN Launcher.exe");
        /// <summary>
        /// RegisterWindowMessage returns the same id for the same string in every process, so
        /// separate launcher instances agree on this value.
        /// </summary>
        public static readonly int ShowMessage = RegisterWindowMessage("ValderenLauncherShow");

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int RegisterWindowMessage(string text);

        [DllImport("user32.dll")]
        private static extern bool PostMessage(IntPtr window, int message, IntPtr w, IntPtr l);

        [STAThread]
        private static void Main(string[] args)
        {
            // Attached before anything else runs, so a dependency the runtime cannot find is
            // looked up as "<simple name>.dll" among embedded resources; returning null lets the
            // normal load failure proceed.
            AppDomain.CurrentDomain.AssemblyResolve += delegate(object sender, ResolveEventArgs e)
            {
                var found = Resource(new AssemblyName(e.Name).Name + ".dll");
                return found == null ? null : Assembly.Load(found);
            };
            if (args.Length == 2 && args[0] == "--join")
            {
                Environment.ExitCode = Joiner.Run(args[1], "203.0.113.10", 22005);
                return;
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            try
            {
                // True means this process either started the installed copy or told the user to
                // close it, so it must exit without taking the mutex.
                if (Install()) return;
                bool first;
                using (new Mutex(true, @"Local\ValderenLauncher", out first))
                {
                    if (!first)
                    {
                        // 0xFFFF is HWND_BROADCAST, so every top-level window receives the show
                        // message, including the running launcher's.
                        PostMessage((IntPtr)0xFFFF, ShowMessage, IntPtr.Zero, IntPtr.Zero);
                        return;
                    }
                    Run();
                }
            }
            catch (Exception ex)
            {
                Log(ex.ToString());
                MessageBox.Show("Лаунчер не смог запуститься:\n" + ex.Message, Name,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private static void Run()
        {
            Application.Run(new Window());
        }

        private static bool Install()
        {
            string current = Application.ExecutablePath;
            // The comparison ignores case because Windows paths do; a match means the app is
            // already installed and should just run.
            if (string.Equals(current, Installed, StringComparison.OrdinalIgnoreCase)) return false;
            Directory.CreateDirectory(Home);
            try
            {
                File.Copy(current, Installed, true);
            }
            catch (IOException e)
            {
                Log("install: " + e.Message);
                // The copy failed but a previous install exists, usually because that file is in
                // use, so the user is asked to close it rather than silently running the old
                // version.
                if (!File.Exists(Installed)) return false;
                MessageBox.Show("Лаунчер уже открыт. Чтобы обновить его, закрой окно и запусти этот файл ещё раз.", Name);
                return true;
            }
            catch (UnauthorizedAccessException e)
            {
                Log("install: " + e.Message);
                // Without write access to the folder, the launcher keeps running from wherever it
                // was started.
                return false;
            }
            try
            {
                Shortcut.Create(
                    Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory),
                        "VALDEREN Launcher.lnk"),
                    Installed, Home, "Вход на сервер VALDEREN RP");
            }
            catch (Exception e)
            {
                // A shortcut failure is only logged; the installed copy is still started.
                Log("shortcut: " + e.Message);
            }
            Process.Start(new ProcessStartInfo(Installed)
            {
                UseShellExecute = true,
                WorkingDirectory = Home
            });
            return true;
        }

        public static byte[] Resource(string name)
        {
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(name))
            {
                if (stream == null) return null;
                // ToArray copies the buffer, giving an array exactly the resource's length.
                MemoryStream memory = new MemoryStream();
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }

        public static void Log(string text)
        {
            try
            {
                Directory.CreateDirectory(Home);
                string file = Path.Combine(Home, "launcher.log");
                // Past 200000 bytes the log is deleted rather than trimmed, so history restarts;
                // any error is swallowed so Log never throws into callers such as the catch in
                // Main.
                if (File.Exists(file) && new FileInfo(file).Length > 200000) File.Delete(file);
                File.AppendAllText(file, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + text + Environment.NewLine, Encoding.UTF8);
            }
            catch (Exception) { }
        }
    }
}
