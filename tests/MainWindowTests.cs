using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using TabPage = Crownwood.Magic.Controls.TabPage;
using SolteLio;
using Xunit;

namespace SuiteNES.Tests
{
    public class MainWindowTests
    {
        static T Find<T>(Control root) where T : Control
        {
            foreach (Control child in root.Controls)
            {
                var found = child as T ?? Find<T>(child);
                if (found != null) return found;
            }
            return null;
        }

        [Fact]
        public void TabControlSelectionRules()
        {
            using (var form = new Form())
            {
                var tabs = new Crownwood.Magic.Controls.TabControl();
                form.Controls.Add(tabs);
                form.Show();
                int changes = 0;
                tabs.SelectionChanged += (s, e) => changes++;
                TabPage a = new TabPage(), b = new TabPage(), c = new TabPage();

                tabs.TabPages.Add(a);
                Assert.Same(a, tabs.SelectedTab);
                Assert.Equal(1, changes);
                tabs.SelectedIndex = 1;
                tabs.SelectedTab = new TabPage();
                Assert.Equal(0, tabs.SelectedIndex);

                tabs.TabPages.Add(b);
                tabs.TabPages.Add(c);
                tabs.SelectedTab = c;
                Assert.Equal(2, changes);
                Assert.All(new[] { a, b, c }, p => Assert.Same(tabs, p.Parent.Parent));
                Assert.Equal(new[] { false, false, true }, new[] { a, b, c }.Select(p => p.Visible));

                tabs.TabPages.Remove(c);
                Assert.Same(b, tabs.SelectedTab);
                Assert.True(b.Visible);
                Assert.Equal(3, changes);
            }
        }

        [Fact]
        public void OutputBoxKeepsLastLines()
        {
            var box = new OutputBox { MaxLineCount = 3 };
            box.AddText("one");
            box.AddText("two\r\nthree");
            box.AddText("four");
            Assert.Equal(new[] { "two", "three", "four" }, Find<TextBox>(box).Lines);
        }

        [Fact]
        public void UpdateCheckStatuses()
        {
            var settings = SolteLio.Properties.Settings.Default;
            object savedUrl = settings["VersionInfoURL"];
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/version.txt";
            probe.Stop();
            string body = null;
            var listener = new HttpListener();
            listener.Prefixes.Add(url.Replace("version.txt", ""));
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        var context = listener.GetContext();
                        byte[] data = Encoding.UTF8.GetBytes(body);
                        context.Response.OutputStream.Write(data, 0, data.Length);
                        context.Response.Close();
                    }
                }
                catch (HttpListenerException) { }
                catch (ObjectDisposedException) { }
            }) { IsBackground = true }.Start();
            try
            {
                settings["VersionInfoURL"] = url;
                body = "NewestVersion=2.1\r\nMinimumVersion=1.0.0.0\r\n";
                var result = new VersionUpdateResult();
                Assert.Equal(VersionUpdateResult.ResultStatus.Ok, result.Status);
                Assert.Equal(new Version(2, 1), result.NewestVersion);
                Assert.Null(result.NewestMinorUpdate);
                Assert.Equal(new Version(1, 0, 0, 0), result.MinimumVersion);

                body = "NewestVersion=soon";
                Assert.Equal(VersionUpdateResult.ResultStatus.ProgramError, new VersionUpdateResult().Status);

                listener.Stop();
                Assert.Equal(VersionUpdateResult.ResultStatus.ConnectionError, new VersionUpdateResult().Status);
            }
            finally
            {
                settings["VersionInfoURL"] = savedUrl;
                listener.Close();
            }
        }
    }
}
