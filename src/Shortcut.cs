using System;
using System.IO;
using System.Text;

namespace Valderen
{
    internal static class Shortcut
    {
        // Writes the shell link format (MS-SHLLINK) itself: its COM writers don't exist under Mono.
        public static void Create(string file, string target, string folder, string description)
        {
            using (BinaryWriter w = new BinaryWriter(File.Create(file)))
            {
                // Header: HasLinkInfo | HasName | HasWorkingDir | IsUnicode, ShowCommand 1.
                w.Write(0x4C);
                w.Write(new Guid("00021401-0000-0000-C000-000000000046").ToByteArray());
                w.Write(0x96);
                w.Write(new byte[36]);
                w.Write(1);
                w.Write(new byte[12]);
                // LinkInfo, offsets from its start: a fixed drive's VolumeID, its empty label, the path
                // in the system's code page (as Windows reads it) and an empty suffix, each zero-ended.
                byte[] strings = Encoding.Default.GetBytes("\0" + target + "\0\0");
                foreach (int n in new[] { 44 + strings.Length, 28, 1, 28, 45, 0, 43 + strings.Length, 17, 3, 0, 16 })
                    w.Write(n);
                w.Write(strings);
                // StringData: counted UTF-16 strings, then the empty terminal block.
                foreach (string text in new[] { description, folder })
                {
                    w.Write((short)text.Length);
                    w.Write(Encoding.Unicode.GetBytes(text));
                }
                w.Write(0);
            }
        }
    }
}
