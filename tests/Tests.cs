/*
 * Checks the launcher end to end: its embedded resources, log rotation, the join path through the
 * updater stub found in the test output folder, and the bytes of a written shortcut. The join test
 * runs the built executable and changes the real Software\RAGE-MP key.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using Valderen;
using Xunit;

public class Tests
{
    [Fact]
    public void ExeHoldsItsLibrariesAndPage()
    {
        Assert.NotNull(App.Resource("WebView2.dll"));
        Assert.NotNull(App.Resource("index.html"));
        Assert.Null(App.Resource("missing.dll"));
    }

    [Fact]
    public void LogAppendsDatedLinesAndStartsOverPastItsSize()
    {
        string file = Path.Combine(App.Home, "launcher.log");
        Directory.CreateDirectory(App.Home);
        // Filling the log past its size means the first Log starts it over, so only the two new
        // lines remain.
        File.WriteAllText(file, new string('x', 200001));
        App.Log("a");
        App.Log("b");
        Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d a\n\S+ \S+ b\n$", File.ReadAllText(file));
    }

    [Fact]
    public void JoinHandsTheServerToTheUpdater()
    {
        string dir = AppDomain.CurrentDomain.BaseDirectory, log = Path.Combine(dir, "launch.log");
        File.Delete(log);
        using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\RAGE-MP"))
            key.SetValue("rage_path", dir);
        Process join = Process.Start(Path.Combine(dir, "VALDEREN Launcher.exe"), "--join Ivan_Petrov");
        join.WaitForExit();
        Assert.Equal(0, join.ExitCode);
        // The launcher exits once updater.exe is started, so this polls for up to five seconds for
        // its log.
        for (int i = 0; i < 50 && !File.Exists(log); i++) Thread.Sleep(100);
        Thread.Sleep(100);
        Assert.Equal("Ivan_Petrov 203.0.113.10:22005\n", File.ReadAllText(log));
    }

    [Fact]
    public void ShortcutLinksTheTargetWithItsFolderAndDescription()
    {
        string folder = Path.Combine(Path.GetTempPath(), "Лаунчер"), file = Path.Combine(folder, "Л.lnk");
        Directory.CreateDirectory(folder);
        Shortcut.Create(file, file + ".exe", folder, "Вход");
        byte[] link = File.ReadAllBytes(file);
        Assert.Equal(0x4C, link[0]);
        Assert.Equal("01-14-02-00-00-00-00-00-C0-00-00-00-00-00-00-46", BitConverter.ToString(link, 4, 16));
        // 76 is the header size, and offset 16 of LinkInfo holds the path's offset, which is 45
        // (44 for the header and VolumeID, 1 for the empty label).
        int at = 76 + BitConverter.ToInt32(link, 92);
        Assert.Equal(file + ".exe\0", Encoding.Default.GetString(link, at, Encoding.Default.GetByteCount(file) + 5));
        // LinkInfo's first field is its own size, so this points at StringData.
        at = 76 + BitConverter.ToInt32(link, 76);
        foreach (string text in new[] { "Вход", folder })
        {
            Assert.Equal(text.Length, BitConverter.ToInt16(link, at));
            Assert.Equal(text, Encoding.Unicode.GetString(link, at + 2, text.Length * 2));
            at += 2 + text.Length * 2;
        }
        // The last four bytes are the empty terminal block.
        Assert.Equal(link.Length, at + 4);
    }
}
