/*
 * End-to-end tests for the built program. Each case puts empty files in a temporary folder, starts
 * a Python script on a free local port to serve that folder, and points the program's http_proxy
 * at the script. It then feeds the search answers on standard input and compares the printed
 * lines.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace SamsungBIOSFinder.Tests
{
    public class SearchTests
    {
        // Runs the built program with the stand-in serving a folder that holds the named items.
        static string[] Search (string input, params string[] items)
        {
            string bin = AppContext.BaseDirectory, folder = Directory.CreateTempSubdirectory ().FullName;
            string itemFolder = Directory.CreateDirectory (Path.Combine (folder, "upload/BIOSUpdateItem")).FullName;
            foreach (string item in items)
                File.Create (Path.Combine (itemFolder, item)).Dispose ();
            // Binding to port 0 lets the OS choose a free port, which is read and then released so
            // the script can bind it.
            var listener = new TcpListener (IPAddress.Loopback, 0);
            listener.Start ();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop ();
            using var stub = Process.Start ("python3", new[] { Path.Combine (bin, "../../../../stubs/sbuservice.py"), port.ToString (), folder });
            try {
                // Tries to connect every 100 ms until the script accepts; on the 101st failure the
                // filter stops catching and the exception escapes.
                for (int i = 0; ; i++)
                    try {
                        new TcpClient ("127.0.0.1", port).Dispose ();
                        break;
                    } catch (SocketException) when (i < 100) {
                        System.Threading.Thread.Sleep (100);
                    }
                var start = new ProcessStartInfo ("dotnet", Path.Combine (bin, "SamsungBIOSFinder.dll")) {
                    RedirectStandardInput = true, RedirectStandardOutput = true };
                start.Environment ["http_proxy"] = "http://127.0.0.1:" + port;
                using var program = Process.Start (start);
                // Each space becomes a newline so every token is one answer.
                program.StandardInput.Write (input.Replace (' ', '\n') + "\n\n");
                string output = program.StandardOutput.ReadToEnd ();
                program.WaitForExit ();
                // Drops blank lines and prompt lines that begin with "Enter".
                return output.Split ('\n', StringSplitOptions.RemoveEmptyEntries).Where (l => !l.StartsWith ("Enter")).ToArray ();
            } finally {
                stub.Kill ();
                Directory.Delete (folder, true);
            }
        }

        [Fact]
        public void PrintsTheFirstItemAndStopsThere ()
        {
            // Days 4 to 8 of March with numbers 1 to 3; the run should stop at 2012-3-5 number 2,
            // the first existing file, so the 0307 item is never reached.
            string[] output = Search ("2012 3 4 2012 3 8 1 3 P08ABK", "ITEM_20120307_1_WIN_P08ABK.exe", "ITEM_20120305_2_WIN_P08ABK.exe");
            Assert.Equal (new[] { "2012-3-4 1", "2012-3-4 2", "2012-3-4 3", "2012-3-5 1", "2012-3-5 2", "Complete",
                "Founded URL: http://sbuservice.samsungmobile.com/upload/BIOSUpdateItem/ITEM_20120305_2_WIN_P08ABK.exe" }, output);
        }

        [Fact]
        public void TriesEveryCandidateWhenNoneAnswers ()
        {
            // This range crosses 2012-02-29, and no file matches the P08ABK code, so every
            // day/number pair is printed and the URL stays empty.
            string[] output = Search ("2012 2 28 2012 3 1 7 8 P08ABK", "ITEM_20120228_7_WIN_P14AAJ.exe");
            Assert.Equal (new[] { "2012-2-28 7", "2012-2-28 8", "2012-2-29 7", "2012-2-29 8", "2012-3-1 7", "2012-3-1 8", "Complete",
                "Founded URL: " }, output);
        }
    }
}
