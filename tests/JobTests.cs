/*
 * xUnit tests that drive the application's form, trust-site registry writer, security-setting
 * writer, shortcut creator, log and config reader against the shipped set.config and the current
 * user's registry. Each test asserts on the returned string, either the literal "true" or an error
 * message with a fixed prefix, or on what landed in files and registry keys. Keys written under
 * the zone map persist from one test to the next, and one test rewrites set.config and restores it
 * in a finally block.
 */
namespace LZIESetDotNet.Tests {
    using System;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using Microsoft.Win32;
    using Xunit;

    // Mono's registry saves a changed key from a Timer 3 s later. An AppDomain unload that meets
    // such pending timers can hang the runner, so the fixture waits them out after the tests.
    public class RegistrySaveTimers : IDisposable {
        /// <summary>
        /// xUnit calls this once, after every test of the class has run; 3500 ms leaves half a
        /// second beyond the 3 s save delay.
        /// </summary>
        public void Dispose() {
            System.Threading.Thread.Sleep(3500);
        }
    }

    // One class, so the tests run one after another: they share set.config, Log\ and the registry
    // under the HOME that the README's test command makes fresh.
    public class JobTests : IClassFixture<RegistrySaveTimers> {
        /// <summary>
        /// Relative to HKEY_CURRENT_USER; the trailing backslash lets subkey paths such as
        /// Domains\... be appended directly.
        /// </summary>
        const string ZoneMap = @"Software\Microsoft\Windows\CurrentVersion\Internet Settings\ZoneMap\";
        static readonly string BaseDir = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// Show raises the form's Load event, so the controls are filled before the caller reads
        /// them; callers dispose the form through using.
        /// </summary>
        static FormMain ShowForm() {
            FormMain form = new FormMain();
            form.Show();
            return form;
        }

        /// <summary>
        /// Gives null for a missing key instead of throwing; DWORD values come back boxed as int,
        /// which is why the asserts compare against 2.
        /// </summary>
        static object ValueAt(string subKey, string name) {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ZoneMap + subKey)) {
                return key == null ? null : key.GetValue(name);
            }
        }

        [Fact]
        public void LoadShowsTheSettingsAndAnEditableAddress() {
            using (FormMain form = ShowForm()) {
                TextBox site = (TextBox)form.Controls["txt_site"];
                Assert.Equal("Example - 客户端浏览器设置", form.Text);
                Assert.Equal("http://www.example.com", site.Text);
                Assert.StartsWith("点击“设置”", form.Controls["txt_help"].Text);
                Assert.False(site.ReadOnly);
                Assert.Equal(SystemColors.Window, site.BackColor);
            }
        }

        [Fact]
        public void OnlyExactFlagValuesTurnAFeatureOn() {
            string config = Path.Combine(BaseDir, "set.config");
            string shipped = File.ReadAllText(config);
            try {
                // Only the exact string "1" is swapped for "Yes"; the address box then turns
                // read-only, so any value other than the exact flag leaves the feature off.
                File.WriteAllText(config, shipped.Replace("key=\"use_editsite\" value=\"1\"", "key=\"use_editsite\" value=\"Yes\""));
                using (FormMain form = ShowForm()) {
                    Assert.True(((TextBox)form.Controls["txt_site"]).ReadOnly);
                }
            }
            finally {
                // Restores the shipped text even when an assert fails, so later tests that read
                // set.config see the original settings.
                File.WriteAllText(config, shipped);
            }
        }

        [Fact]
        public void HostNameIsTrustedUnderDomainsWithoutItsPort() {
            // The port and the path are dropped; the host splits into the domain key example.com
            // with subkey www, and 2 (the Trusted Sites zone) is stored under the scheme name.
            Assert.Equal("true", TrustSite.addTrustSite("http://www.example.com:8080/index.html"));
            Assert.Equal(2, ValueAt(@"Domains\example.com\www", "http"));
            Assert.Equal(2, ValueAt(@"EscDomains\example.com\www", "http"));

            // A single-label host gets its own key directly under Domains, with no subkey.
            Assert.Equal("true", TrustSite.addTrustSite("https://intranet/"));
            Assert.Equal(2, ValueAt(@"Domains\intranet", "https"));
        }

        [Fact]
        public void IpAddressReusesItsRangeElseTakesTheLowestFreeNumber() {
            foreach (string ranges in new string[] { "Ranges", "EscRanges" }) {
                Registry.CurrentUser.DeleteSubKeyTree(ZoneMap + ranges, false);
                Registry.CurrentUser.CreateSubKey(ZoneMap + ranges + @"\Range2").SetValue(":Range", "10.0.0.2");
            }
            Assert.Equal("true", TrustSite.addTrustSite("http://10.0.0.1:81/"));
            Assert.Equal("true", TrustSite.addTrustSite("https://10.0.0.1/"));
            Assert.Equal("true", TrustSite.addTrustSite("http://10.0.0.3/"));

            foreach (string ranges in new string[] { "Ranges", "EscRanges" }) {
                Assert.Equal("10.0.0.1", ValueAt(ranges + @"\Range1", ":Range"));
                Assert.Equal(2, ValueAt(ranges + @"\Range1", "http"));
                Assert.Equal(2, ValueAt(ranges + @"\Range1", "https"));
                Assert.Equal("10.0.0.3", ValueAt(ranges + @"\Range3", ":Range"));
                Assert.Equal(2, ValueAt(ranges + @"\Range3", "http"));
            }
        }

        [Fact]
        public void BadUrlGivesAnErrorAndWritesNothing() {
            Assert.StartsWith("添加信任站点过程出错：url不能为空", TrustSite.addTrustSite(""));
            Assert.StartsWith("添加信任站点过程出错：parts.Length < 3", TrustSite.addTrustSite("www.example.org"));
            // After the failed calls, no Domains key may exist for the host.
            Assert.Null(Registry.CurrentUser.OpenSubKey(ZoneMap + @"Domains\example.org"));
        }

        [Fact]
        public void SecuritySettingsOfSetConfigAreWritten() {
            Assert.Equal("true", TrustSiteChangeSet.Execute());
            SetConfig setConfig = new SetConfig();
            System.Xml.XmlNodeList nodes = setConfig.GetDoc().SelectNodes("//needregisters/needregister");
            Assert.NotEmpty(nodes);
            foreach (System.Xml.XmlNode node in nodes) {
                string value = setConfig.GetValueInNode("value", node);
                // REG_DWORD entries are parsed to int because Registry.GetValue returns a DWORD as
                // int; all other types are compared as strings.
                object expected = setConfig.GetValueInNode("type", node) == "REG_DWORD" ? (object)int.Parse(value) : value;
                Assert.Equal(expected, Registry.GetValue(setConfig.GetValueInNode("path", node), setConfig.GetValueInNode("name", node), null));
            }
        }

        [Fact]
        public void ShortcutIsSavedOnTheDesktopOrReportsTheError() {
            SetConfig setConfig = new SetConfig();
            string target = setConfig.GetValue("companySite") + "/" + setConfig.GetValue("companySiteIndexPage");
            string ico = BaseDir + "images\\logo.ico";
            string desktop = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            // A fresh HOME may have no Desktop folder, and the first Create needs one to save
            // into.
            Directory.CreateDirectory(desktop);

            Assert.Equal("true", LZIESetDotNet.Shortcut.Create(setConfig.GetValue("companyName"), target, ico));
            // The file is named from the name passed to Create plus .lnk.
            string saved = File.ReadAllText(Path.Combine(desktop, "Example.lnk"));
            Assert.Contains("TargetPath=http://www.example.com/index.html", saved);
            Assert.Contains("IconLocation=" + ico, saved);

            // The missing subfolder makes Save throw, and Create returns the message instead of
            // "true".
            Assert.StartsWith("创建快捷图标过程出错:", LZIESetDotNet.Shortcut.Create("missing/Example", target, ico));
        }

        [Fact]
        public void LogAddAppendsToTheHourlyFile() {
            string id = Guid.NewGuid().ToString();
            Log.Add("标题" + id, "一" + id);
            Log.Add("标题" + id, "二" + id);
            // "hh" is the 12-hour clock, so this name must match Log's own naming; a run that
            // crosses an hour between the Add calls and this line looks in a different file.
            string file = Path.Combine(BaseDir, "Log", "log_" + DateTime.Now.ToString("yyyy_MM_dd_hh") + ".txt");
            string text = File.ReadAllText(file);
            Assert.Contains("标题:标题" + id, text);
            Assert.Contains("信息:一" + id, text);
            Assert.Contains("信息:二" + id, text);
        }

        [Fact]
        public void GetValueFallsBackToTextAndIsNullForAMissingKey() {
            // The value sits in the element text rather than in a value attribute, which exercises
            // GetValue's fallback to text.
            File.WriteAllText(Path.Combine(BaseDir, "test.config"),
                "<configuration><appSettings><add key=\"inText\">文本</add></appSettings></configuration>");
            SetConfig setConfig = new SetConfig("test.config");
            Assert.Equal("文本", setConfig.GetValue("inText"));
            Assert.Null(setConfig.GetValue("missing"));
        }
    }
}
