using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Valderen
{
    internal static class Joiner
    {
        public static int Run(string player, string host, int port)
        {
            string folder;
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\RAGE-MP"))
            {
                folder = key.GetValue("rage_path") as string;
                if (folder == null || !File.Exists(Path.Combine(folder, "updater.exe")))
                {
                    App.Log("join: no updater.exe in " + folder);
                    MessageBox.Show("RAGE Multiplayer не найден. Установи его.", App.Name);
                    return 1;
                }
                // updater.exe enters the server named by these values, as this player.
                key.SetValue("player_name", player);
                key.SetValue("launch.ip", host);
                key.SetValue("launch.port", port.ToString());
            }
            // Started after the key is closed, so that it reads the values just written.
            Process.Start(new ProcessStartInfo(Path.Combine(folder, "updater.exe"))
                { UseShellExecute = true, WorkingDirectory = folder });
            return 0;
        }
    }
}
