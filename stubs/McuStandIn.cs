// Stand-in for the board's MCU, the device at the far end of COM3. It opens a pseudo-terminal, links
// ./COM3 to its slave side, and answers request frames the way src/Packet frames them: one stored
// value per command, read with the data byte 0x3F and set (and echoed) with any other data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace LanroDex.StandIn
{
    public static class McuStandIn
    {
        private const int O_RDWR = 2, O_NOCTTY = 0x100;
        private static readonly byte[] Version = Encoding.ASCII.GetBytes("StandIn1.0");

        [DllImport("libc", SetLastError = true)] private static extern int posix_openpt(int flags);
        [DllImport("libc", SetLastError = true)] private static extern int grantpt(int fd);
        [DllImport("libc", SetLastError = true)] private static extern int unlockpt(int fd);
        [DllImport("libc")] private static extern IntPtr ptsname(int fd);
        [DllImport("libc", SetLastError = true)] private static extern int open(string path, int flags);
        [DllImport("libc", SetLastError = true)] private static extern int symlink(string target, string link);
        [DllImport("libc", SetLastError = true)] private static extern IntPtr read(int fd, byte[] buf, IntPtr count);
        [DllImport("libc", SetLastError = true)] private static extern IntPtr write(int fd, byte[] buf, IntPtr count);

        public static void Main()
        {
            int master = posix_openpt(O_RDWR | O_NOCTTY);
            if (master < 0 || grantpt(master) != 0 || unlockpt(master) != 0) { throw new IOException("no pseudo-terminal"); }
            string slave = Marshal.PtrToStringAnsi(ptsname(master));
            // Holding the slave side open keeps the terminal alive while clients come and go.
            if (open(slave, O_RDWR | O_NOCTTY) < 0) { throw new IOException("cannot open " + slave); }
            File.Delete("COM3");
            if (symlink(slave, "COM3") != 0) { throw new IOException("cannot link COM3"); }
            Console.WriteLine("MCU stand-in ready on COM3 -> " + slave);

            Dictionary<string, byte[]> values = new Dictionary<string, byte[]>
            {
                ["REL"] = new byte[] { 0 }, ["WRS"] = new byte[] { 0 }, ["WRL"] = new byte[] { 0 },
                ["AWT"] = new byte[] { 0, 0 }, ["AWR"] = new byte[] { 0 }, ["AWL"] = new byte[] { 0 },
                ["PRL"] = new byte[] { 1 }
            };
            while (true)
            {
                byte[] header = ReadExactly(master, 7);
                string cmd = Encoding.ASCII.GetString(header, 2, 3);
                int len = header[5];
                byte[] data = len > 0 ? ReadExactly(master, len + 1) : new byte[0];
                byte[] reply;
                if (cmd == "SWI") { reply = Version; }
                else if (len == 0) { reply = new byte[] { values[cmd][0] }; }
                else if (len == 1 && data[0] == 0x3F) { reply = values[cmd]; }
                else
                {
                    Array.Copy(data, values[cmd], len);
                    reply = new byte[len];
                    Array.Copy(data, reply, len);
                }
                Write(master, Frame(header, reply));
            }
        }

        private static byte[] Frame(byte[] request, byte[] data)
        {
            List<byte> frame = new List<byte> { 0x06, 0xFF, request[2], request[3], request[4], (byte)data.Length };
            frame.Add(Checksum(frame));
            frame.AddRange(data);
            frame.Add(Checksum(data));
            return frame.ToArray();
        }

        private static byte Checksum(IEnumerable<byte> bytes)
        {
            byte sum = 0;
            foreach (byte b in bytes) { sum += b; }
            return (byte)(0xFF - sum);
        }

        private static byte[] ReadExactly(int fd, int count)
        {
            byte[] buf = new byte[count], chunk = new byte[count];
            for (int got = 0; got < count;)
            {
                int n = (int)read(fd, chunk, (IntPtr)(count - got));
                if (n <= 0) { throw new IOException("read failed: " + Marshal.GetLastWin32Error()); }
                Array.Copy(chunk, 0, buf, got, n);
                got += n;
            }
            return buf;
        }

        private static void Write(int fd, byte[] buf)
        {
            if ((int)write(fd, buf, (IntPtr)buf.Length) != buf.Length) { throw new IOException("write failed"); }
        }
    }
}
