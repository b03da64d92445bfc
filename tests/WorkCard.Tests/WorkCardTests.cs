/*
 * Drives the WorkCard form directly: its title and blank icon, the single-instance message in
 * PreFilterMessage, and the version check, run by calling its private timer handler. A local
 * HttpListener is made the default web proxy, so each request arrives with the full server URL as
 * RawUrl and can be answered and recorded in order. Files sit in the current directory and the
 * proxy is process-wide, so parallel test runs are turned off.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using wyProfile;
using Xunit;
using Form = WorkCard.WorkCard;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WorkCard.Tests
{
    public class WorkCardTests
    {
        [Fact]
        public void StartShowsTitleAndIcon()
        {
            using (Form form = new Form())
            {
                Assert.Equal("升级工具  V1.0.1", form.Text);
                // The blank placeholder, not the default icon.
                Assert.Equal(0, form.Icon.ToBitmap().GetPixel(8, 8).A);
            }
        }

        [Fact]
        public void SingleInstanceMessageRestoresMinimisedWindow()
        {
            using (Form form = new Form())
            {
                form.WindowState = FormWindowState.Minimized;
                // A message number other than the restore one is passed on (false) and leaves the
                // window minimised. The restore one is consumed (true) and brings the window back
                // to normal.
                Message other = Message.Create(IntPtr.Zero, 0xFF01, IntPtr.Zero, IntPtr.Zero);
                Assert.False(form.PreFilterMessage(ref other));
                Assert.Equal(FormWindowState.Minimized, form.WindowState);

                Message restore = Message.Create(IntPtr.Zero, 0xABCD, IntPtr.Zero, IntPtr.Zero);
                Assert.True(form.PreFilterMessage(ref restore));
                Assert.Equal(FormWindowState.Normal, form.WindowState);
            }
        }

        const string ServerIni = "[VERSION]\r\nAppVerCode=1\r\nUpdates=fix\r\nUpgradeVerCode=3\r\nUpgradeVerName=1.0.3\r\n";
        static readonly byte[] ServerUpgradeExe = { 0x4D, 0x5A, 1, 2, 3 };

        [Fact]
        public void VersionCheckFetchesServerFiles()
        {
            string dir = Environment.CurrentDirectory + "\\";
            DeleteCheckFiles(dir);
            // The local version is 1, and the server's ini offers UpgradeVerCode 3.
            File.WriteAllText(dir + "config.ini", "[VERSION]\r\nUpgradeVerCode=1\r\nUpgradeVerName=1.0.1\r\n");
            int port = FreePort();
            HttpListener server = new HttpListener();
            server.Prefixes.Add("http://*:" + port + "/");
            server.Start();
            // Four requests are expected: config.ini, then upgrade.exe, for each of the two
            // checks.
            string[] paths = new string[4];
            Thread serving = new Thread(() =>
            {
                for (int i = 0; i < paths.Length; i++)
                {
                    HttpListenerContext context = server.GetContext();
                    paths[i] = context.Request.RawUrl;
                    byte[] body = paths[i].EndsWith("config.ini") ? Encoding.ASCII.GetBytes(ServerIni) : ServerUpgradeExe;
                    // The first upgrade.exe request fails.
                    context.Response.StatusCode = i == 1 ? 404 : 200;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            });
            // As a background thread, it cannot keep the process alive if fewer requests come and
            // GetContext stays blocked.
            serving.IsBackground = true;
            serving.Start();
            Profile profile = new Profile();
            try
            {
                // The first check meets the 404 on upgrade.exe. No file is kept and the local
                // version stays 1, so a failed download does not raise it.
                RunVersionCheck(port);
                Assert.False(File.Exists(dir + "upgrade.exe"));
                Assert.Equal(1, profile.ReadIntValue("VERSION", "UpgradeVerCode", dir + "config.ini"));
                // The second check repeats both requests and now succeeds.
                RunVersionCheck(port);
            }
            finally
            {
                server.Close();
            }

            Assert.Equal(new[] { "http://updates.example/pcTools/WorkCard/config.ini",
                                 "http://updates.example/pcTools/upgrade/upgrade.exe",
                                 "http://updates.example/pcTools/WorkCard/config.ini",
                                 "http://updates.example/pcTools/upgrade/upgrade.exe" }, paths);
            // config_.ini holds the server's ini byte for byte, while config.ini takes the new
            // upgrade code and name.
            Assert.Equal(ServerIni, File.ReadAllText(dir + "config_.ini"));
            Assert.Equal(ServerUpgradeExe, File.ReadAllBytes(dir + "upgrade.exe"));
            Assert.Equal(3, profile.ReadIntValue("VERSION", "UpgradeVerCode", dir + "config.ini"));
            Assert.Equal("1.0.3", profile.ReadStringValue("VERSION", "UpgradeVerName", dir + "config.ini"));
        }

        [Fact]
        public void VersionCheckWithoutServerWritesNothing()
        {
            string dir = Environment.CurrentDirectory + "\\";
            DeleteCheckFiles(dir);
            // Nothing listens on a fresh free port, so each request fails to connect. The check
            // must then create none of the three files, not even config.ini.
            RunVersionCheck(FreePort());
            Assert.False(File.Exists(dir + "config_.ini"));
            Assert.False(File.Exists(dir + "config.ini"));
            Assert.False(File.Exists(dir + "upgrade.exe"));
        }

        static void DeleteCheckFiles(string dir)
        {
            foreach (string name in new[] { "config.ini", "config_.ini", "upgrade.exe" })
            {
                File.Delete(dir + name);
            }
        }

        static int FreePort()
        {
            // Port 0 makes the system pick an unused port; the listener is stopped so the caller
            // can use that number.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        static void RunVersionCheck(int proxyPort)
        {
            // The default proxy is process-wide, so it is restored in finally even if the check
            // throws.
            IWebProxy saved = WebRequest.DefaultWebProxy;
            WebRequest.DefaultWebProxy = new WebProxy("localhost", proxyPort);
            try
            {
                using (Form form = new Form())
                {
                    // Invoking the Tick handler by reflection runs one check synchronously on this
                    // thread, with a null sender, before the form is disposed.
                    typeof(Form).GetMethod("timerCheckVer_Tick", BindingFlags.Instance | BindingFlags.NonPublic)
                        .Invoke(form, new object[] { null, EventArgs.Empty });
                }
            }
            finally
            {
                WebRequest.DefaultWebProxy = saved;
            }
        }
    }
}
