// Stand-in for RAGE Multiplayer's updater.exe, which isn't rebuilt: it records its folder as
// rage_path and logs the server it is sent to in launch.log beside itself. It connects to nothing.
using System;
using System.IO;
using Microsoft.Win32;

static class Updater
{
    static void Main()
    {
        string folder = AppDomain.CurrentDomain.BaseDirectory;
        using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\RAGE-MP"))
        {
            key.SetValue("rage_path", folder);
            if (key.GetValue("launch.ip") != null)
                File.AppendAllText(Path.Combine(folder, "launch.log"), key.GetValue("player_name") + " " +
                    key.GetValue("launch.ip") + ":" + key.GetValue("launch.port") + "\n");
        }
    }
}
