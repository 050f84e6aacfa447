/*
 * A Windows Forms tool that reads settings from an XML file beside the executable and, when the
 * user presses the button, applies them for the current user. On load, FormMain reads the settings
 * through SetConfig into fields and four on/off flags. On click it runs up to three steps in a
 * fixed order: it adds the address to the zone map registry keys through TrustSite, writes the
 * registry values listed in the config through TrustSiteChangeSet, and creates a desktop shortcut
 * through Shortcut. These helpers return the string "true" on success or an error message instead
 * of throwing, and the form passes any other result to Log, which appends it to an hourly-named
 * text file.
 */
namespace LZIESetDotNet.Properties {
    using System;
    
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    internal class Resources {
        /// <summary>
        /// Created on the first read of ResourceManager and cached for later reads.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        /// <summary>
        /// Stays null until Culture is set; only stored here.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        internal Resources() {
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must match the embedded resource name, or lookups fail at run
                    // time.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("LZIESetDotNet.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
    }
}
namespace LZIESetDotNet
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Data;
    using System.Windows.Forms;
    using System.IO;


    public class FormMain : System.Windows.Forms.Form
    {
        private string companyName;
        private string companySite;
        private string companySiteIndexPage;
        private string functionDescription;
        /// <summary>
        /// These defaults are overwritten in FormMain_Load, so after loading they hold only what
        /// the config says.
        /// </summary>
        private bool use_trustsite_b = true;
        private bool use_trustsitechangeset_b = true;
        private bool use_shortcut_b = true;
        private bool use_editsite_b = true;

        private System.Windows.Forms.Button btn_DoSet;
        private System.Windows.Forms.TextBox txt_site;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txt_help;
        private System.ComponentModel.IContainer components = null;

        public FormMain()
        {
            //
            // Windows 窗体设计器支持所必需的
            //
            InitializeComponent(); 
        }

        private void FormMain_Load(object sender, EventArgs e)
        {
            //设置基本信息
            SetConfig setConfig = new SetConfig();
            // Each GetValue call reloads and parses the config file; a missing file throws out of
            // the Load handler.
            this.companyName = setConfig.GetValue("companyName");
            this.companySite = setConfig.GetValue("companySite");
            this.companySiteIndexPage = setConfig.GetValue("companySiteIndexPage");
            this.functionDescription = setConfig.GetValue("functionDescription");

            string use_trustsite = setConfig.GetValue("use_trustsite");
            string use_trustsitechangeset = setConfig.GetValue("use_trustsitechangeset");
            string use_shortcut = setConfig.GetValue("use_shortcut");
            string use_editsite = setConfig.GetValue("use_editsite");

            // The string == is case-sensitive, so only "1", "yes" or "true" turn a step on.
            // "True", "YES" or a missing key (null) turn it off.
            this.use_trustsite_b = use_trustsite == "1" || use_trustsite == "yes" || use_trustsite == "true";
            this.use_trustsitechangeset_b = use_trustsitechangeset == "1" || use_trustsitechangeset == "yes" || use_trustsitechangeset == "true";
            this.use_shortcut_b = use_shortcut == "1" || use_shortcut == "yes" || use_shortcut == "true";
            this.use_editsite_b = use_editsite == "1" || use_editsite == "yes" || use_editsite == "true";

            // The designer makes txt_site read-only with the Control background; it only becomes
            // editable, with the normal Window colour, when use_editsite is on.
            if (this.use_editsite_b)
            {
                this.txt_site.ReadOnly = false;
                this.txt_site.BackColor = SystemColors.Window;
            }
            this.txt_site.Text = this.companySite;
            this.txt_help.Text = this.functionDescription;

            // Puts the company name in front of the designer title, e.g. "Name - 客户端浏览器设置".
            this.Text = this.companyName + " - " + this.Text;
        }

        private void btn_DoSet_Click(object sender, EventArgs e)
        {
            string result = "";

            // The text box value replaces the configured address, so an edited address feeds both
            // the trust-site step and the shortcut target.
            this.companySite = this.txt_site.Text;

            //信任站点 增加自定义站点
            if (this.use_trustsite_b)
            {
                // An empty address skips addTrustSite and only writes a log entry; the later steps
                // still run.
                if (!String.IsNullOrEmpty(this.companySite))
                {
                    result = TrustSite.addTrustSite(this.companySite);
                    if (result != "true")
                    {
                        LZIESetDotNet.Log.Add("添加信任站点 - TrustSite.addTrustSite", result);
                        LZIESetDotNet.Log.Add("添加信任站点 - TrustSite.addTrustSite - companySite", this.companySite);
                    }
                }
                else
                {
                    LZIESetDotNet.Log.Add("添加信任站点 - TrustSite.addTrustSite", "config文件中companySite为空");
                }
            }

            //安全设置 可信任站点 修改 
            if (this.use_trustsitechangeset_b)
            {
                // Runs whatever the trust-site step returned; each step is independent.
                result = TrustSiteChangeSet.Execute();
                if (result != "true")
                {
                    LZIESetDotNet.Log.Add("安全设置  可信任站点 - TrustSiteChangeSet.Execute", result);
                }
            }

            //创建快捷图标
            if (this.use_shortcut_b)
            {
                string targetPath = string.Format("{0}/{1}", this.companySite, this.companySiteIndexPage);
                // The source icon is expected in an images folder under the executable's
                // directory.
                string dir = AppDomain.CurrentDomain.BaseDirectory + "images";


                string icoName = "logo.ico";
                string icoPath = string.Format("{0}\\{1}", dir, icoName);

                // dir is reused for a fixed destination folder; the shortcut points at the copy so
                // the icon does not depend on where the tool ran from.
                dir = @"C:\Program Files\RalvoZo\LZIESet\images";
                string icoPath2 = string.Format("{0}\\{1}", dir, icoName);
                string ico = icoPath;
                try
                {
                    if (!System.IO.Directory.Exists(dir))
                    {
                        System.IO.Directory.CreateDirectory(dir);
                    }
                    if (System.IO.File.Exists(icoPath2))
                    {
                        System.IO.File.Delete(icoPath2);
                    }
                    // If the copy or folder creation throws, ico keeps the source path and the
                    // error is only logged.
                    System.IO.File.Copy(icoPath, icoPath2, true);
                    if (System.IO.File.Exists(icoPath2))
                    {
                        ico = icoPath2;
                    }
                }
                catch (Exception ex)
                {
                    Log.Add("复制文件出错:", ex.Message);
                }
                

                // Runs even when the icon copy failed, using whichever path ico holds.
                result = Shortcut.Create(this.companyName, targetPath, ico);
                if (result != "true")
                {
                    LZIESetDotNet.Log.Add("创建快捷图标 - Shortcut.Create", result);
                    LZIESetDotNet.Log.Add("创建快捷图标 - Shortcut.Create - companyName", this.companyName);
                    LZIESetDotNet.Log.Add("创建快捷图标 - Shortcut.Create - targetPath", targetPath);
                    LZIESetDotNet.Log.Add("创建快捷图标 - Shortcut.Create - ico", ico);
                }
            }
            // Shown whether or not any step failed; failures appear only in the log.
            MessageBox.Show("设置完成！");
        }
        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Only a true disposing call releases the designer container; the base call runs in
            // both cases.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows 窗体设计器生成的代码
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this.btn_DoSet = new System.Windows.Forms.Button();
            this.txt_site = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txt_help = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // btn_DoSet
            // 
            this.btn_DoSet.Location = new System.Drawing.Point(285, 15);
            this.btn_DoSet.Name = "btn_DoSet";
            this.btn_DoSet.Size = new System.Drawing.Size(70, 60);
            this.btn_DoSet.TabIndex = 0;
            this.btn_DoSet.Text = "设置";
            this.btn_DoSet.UseVisualStyleBackColor = true;
            this.btn_DoSet.Click += new System.EventHandler(this.btn_DoSet_Click);
            // 
            // txt_site
            // 
            this.txt_site.BackColor = System.Drawing.SystemColors.Control;
            this.txt_site.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txt_site.Location = new System.Drawing.Point(59, 17);
            this.txt_site.Name = "txt_site";
            this.txt_site.ReadOnly = true;
            this.txt_site.Size = new System.Drawing.Size(220, 21);
            this.txt_site.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 19);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(41, 12);
            this.label1.TabIndex = 2;
            this.label1.Text = "地址：";
            // 
            // txt_help
            // 
            this.txt_help.BackColor = System.Drawing.SystemColors.Control;
            this.txt_help.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txt_help.Location = new System.Drawing.Point(14, 43);
            this.txt_help.Multiline = true;
            this.txt_help.Name = "txt_help";
            this.txt_help.ReadOnly = true;
            this.txt_help.Size = new System.Drawing.Size(265, 159);
            this.txt_help.TabIndex = 1;
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(364, 210);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txt_help);
            this.Controls.Add(this.txt_site);
            this.Controls.Add(this.btn_DoSet);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "客户端浏览器设置";
            this.Load += new System.EventHandler(this.FormMain_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion


    }
}
namespace LZIESetDotNet {
    using System;
    using System.Collections.Generic;
    using System.Text;
    using Microsoft.Win32;

    /// <summary>
    /// Adds a URL's host to the zone map under HKEY_CURRENT_USER, using numbered range keys for
    /// numeric hosts and nested domain keys for names.
    /// </summary>
    public class TrustSite {
        /// <summary>
        /// Looks for an existing RangeN subkey whose ":Range" value equals ip and sets the protocol
        /// value 2 on it, leaving an existing protocol value unchanged. If none matches, it creates
        /// a new RangeN with the lowest free N. It returns "true" or an error message.
        /// </summary>
        public static string addTrustSiteForIP(string protocol, string ip, string domainsKeyLocation) {
            try {
                RegistryKey root = Registry.CurrentUser;
                RegistryKey domainsKey = root.OpenSubKey(domainsKeyLocation, true);

                // CreateSubKey builds any missing parents along the path, so a fresh profile still
                // works.
                if (domainsKey == null) {
                    domainsKey = root.CreateSubKey(domainsKeyLocation, RegistryKeyPermissionCheck.ReadWriteSubTree);
                }

                //遍历其下的项目
                bool hit = false;
                List<string> numbers = new List<string>();
                string[] keyNames = domainsKey.GetSubKeyNames();
                for (int i = 0; i < keyNames.Length; i++) {
                    string keyName = keyNames[i];

                    //http://support.microsoft.com/kb/182569 "Range1" etc.
                    numbers.Add(keyName.Substring("Range".Length));

                    // Each subkey name has its first five characters cut off, so "Range3" adds "3"
                    // to the list later given to findMinNumber.
                    RegistryKey subKey = domainsKey.OpenSubKey(keyName, true);
                    // Equals compares against the stored object; a subkey without ":Range" yields
                    // null and does not match.
                    if (ip.Equals(subKey.GetValue(":Range"))) {
                        hit = true;
                        object oldValue = subKey.GetValue(protocol);
                        // An existing protocol value is kept as is and the scan stops; hit stays
                        // true, so no new range is made.
                        if (oldValue != null) {
                            subKey.Close();
                            break;
                        }
                        subKey.SetValue(protocol, 2, RegistryValueKind.DWord);
                    }
                    subKey.Close();
                }

                if (!hit) {
                    // For example, existing Range1 and Range3 give ["1","3"], and findMinNumber
                    // returns "2", so Range2 is created.
                    RegistryKey subKey = domainsKey.CreateSubKey("Range" + findMinNumber(numbers));

                    subKey.SetValue(":Range", ip, RegistryValueKind.String);
                    subKey.SetValue(protocol, 2, RegistryValueKind.DWord);
                    subKey.Close();
                }
                domainsKey.Close();
            }
            catch (System.Exception e) {
                return "添加信任站点 for ip 过程出错：" + e.Message;
            }

            return "true";
        }

        /// <summary>
        /// Splits the host at its first dot only. "app.corp.local" sets the value on
        /// Domains\corp.local\app, while a single label such as "intranet" sets it on
        /// Domains\intranet directly.
        /// </summary>
        public static string addTrustSiteForHostname(string protocol, string hostname, string domainsKeyLocation) {
            try {
                RegistryKey root = Registry.CurrentUser;
                RegistryKey domainsKey = root.OpenSubKey(domainsKeyLocation, true);

                if (domainsKey == null) {
                    domainsKey = root.CreateSubKey(domainsKeyLocation, RegistryKeyPermissionCheck.ReadWriteSubTree);
                }

                string[] parts = hostname.Split(new char[] { '.' }, 2);
                if (parts.Length == 1) {
                    string lastName = parts[0];

                    RegistryKey subKey = domainsKey.OpenSubKey(lastName, true);
                    if (subKey == null) {
                        subKey = domainsKey.CreateSubKey(lastName, RegistryKeyPermissionCheck.ReadWriteSubTree);
                    }
                    subKey.SetValue(protocol, 2, RegistryValueKind.DWord);
                    subKey.Close();
                }
                else {
                    string lastName = parts[0];
                    string remainingHostname = parts[1];
                    RegistryKey parentKey = domainsKey.OpenSubKey(remainingHostname, true);
                    if (parentKey == null) {
                        parentKey = domainsKey.CreateSubKey(remainingHostname, RegistryKeyPermissionCheck.ReadWriteSubTree);
                    }

                    RegistryKey subKey = parentKey.OpenSubKey(lastName, true);
                    if (subKey == null) {
                        subKey = parentKey.CreateSubKey(lastName, RegistryKeyPermissionCheck.ReadWriteSubTree);
                    }
                    // Unlike the IP path, an existing protocol value here is overwritten with 2.
                    subKey.SetValue(protocol, 2, RegistryValueKind.DWord);
                    subKey.Close();
                    parentKey.Close();
                }
                domainsKey.Close();

            }
            catch (System.Exception e) {
                return "添加信任站点 for hostname过程出错：" + e.Message;
            }

            return "true";
        }

        public static string addTrustSite(string url) {
            try {

                if (String.IsNullOrEmpty(url)) throw new System.Exception("url不能为空");

                string[] parts = url.Split('/');

                // A URL that begins with "/" has an empty first part and is rejected here.
                if (parts[0].Length == 0) throw new System.Exception("parts[0].Length不能为零" + url);

                // Drops the last character, expected to be the colon, so "https:" becomes "https".
                string protocol = parts[0].Substring(0, parts[0].Length - 1);

                if (parts.Length < 3) throw new System.Exception("parts.Length < 3 "+ url);
                // Removes any port, so "host:8080" becomes "host".
                string hostname = parts[2].Split(':')[0];

                string zoneMapLocation = @"Software\Microsoft\Windows\CurrentVersion\Internet Settings\ZoneMap\";

                string domainsKeyLocation = "";
                string result = "";
                // A numeric host goes under Ranges and EscRanges; any other host goes under
                // Domains and EscDomains.
                if (isIP(hostname)) {
                    domainsKeyLocation = zoneMapLocation + "Ranges";
                    result = addTrustSiteForIP(protocol, hostname, domainsKeyLocation);
                    if (result != "true") throw new System.Exception(result);

                    domainsKeyLocation = zoneMapLocation + "EscRanges";
                    result = addTrustSiteForIP(protocol, hostname, domainsKeyLocation);
                    if (result != "true") throw new System.Exception(result);
                }
                else {
                    domainsKeyLocation = zoneMapLocation + @"Domains";
                    result = addTrustSiteForHostname(protocol, hostname, domainsKeyLocation);
                    if (result != "true") throw new System.Exception(result);

                    domainsKeyLocation = zoneMapLocation + "EscDomains";
                    result = addTrustSiteForHostname(protocol, hostname, domainsKeyLocation);
                    if (result != "true") throw new System.Exception(result);
                }
            }
            catch (System.Exception e) {
                return "添加信任站点过程出错：" + e.Message;
            }
            return "true";
        }

        /// <summary>
        /// True for an empty string, because the loop never runs; only ASCII digits pass.
        /// </summary>
        private static bool isNumber(string value) {
            foreach (char c in value) {
                if (c >= '0' && c <= '9') {
                    continue;
                }
                return false;
            }
            return true;
        }
        private static bool isIP(string hostname) {
            foreach (string str in hostname.Split('.')) {
                if (!isNumber(str)) return false;
            }
            return true;
        }
        /// <summary>
        /// Returns the smallest of 1..Count not present as an exact string, else Count+1; ["1","2"]
        /// gives "3", and "01" does not count as 1.
        /// </summary>
        private static string findMinNumber(List<string> numbers) {
            for (int i = 1; i <= numbers.Count; i++) {
                if (numbers.IndexOf(i.ToString()) == -1) return i.ToString();
            }
            return (numbers.Count + 1).ToString();
        }

    }
}

namespace LZIESetDotNet
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;

	/// <summary>
	/// Program 的摘要说明。
	/// </summary>
	static class Program
	{
		/// <summary>
		/// 应用程序的主入口点。
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// Visual styles and text rendering must be set before any form is created, so these
			// calls come before Run.
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new FormMain());
		}
	}
}

namespace LZIESetDotNet
{
	using System;
	using System.Text;
	using System.IO;

	/// <summary>
	/// 简易的日志记录器
	/// </summary>
	public class Log
	{
		/// <summary>
		/// 静态方法，便于使用
		/// </summary>
		/// <param name="title"></param>
		/// <param name="message"></param>
		public static void Add(string title, string message) {
			// Uses a new instance per call; the write lock is on the type, not the instance, so
			// calls still serialise.
			new Log().Write(title,message);
		}

		/// <summary>
		/// 日志模板
		/// </summary>
		private string template = "时间:{datetime}\r\n          标题:{title}\r\n          信息:{message} ";

		public Log() {

		}

		/// <summary>
		/// 写入
		/// </summary>
		/// <param name="title"></param>
		/// <param name="message"></param>
		/// <returns></returns>
		public bool Write(string title, string message) {
			System.IO.FileStream fileStream = null;
			// Locking typeof(Log) serialises writes from all Log instances in this process.
			lock (typeof(Log)) {
				fileStream = this.GetFileStream();
				if (fileStream != null) {
					StreamWriter sw = new StreamWriter(fileStream);
					// OpenOrCreate keeps the old contents, and seeking to the end makes each entry
					// append.
					sw.BaseStream.Seek(0, SeekOrigin.End);

					// Fills the template's {datetime}, {title} and {message} placeholders; the
					// indentation in the template lines up the title and message lines.
					StringBuilder sb = new StringBuilder(this.template);
					sb.Replace("{datetime}", DateTime.Now.ToString());
					sb.Replace("{title}", title);
					sb.Replace("{message}", message);


					sw.WriteLine(sb.ToString());
					sw.Flush();
					sw.Close();
					fileStream.Close();
				}
			}

			// The result is always true; exceptions from opening the file are not caught here and
			// reach the caller.
			return true;
		}

		/// <summary>
		/// 获取文件流
		/// </summary>
		/// <returns></returns>
		private System.IO.FileStream GetFileStream() {
			// BaseDirectory normally ends in a backslash, so this produces "\\Log"; the Replace
			// below collapses it into a path like "C:\app\Log\log_yyyy_MM_dd_hh.txt".
			string fullPath = System.AppDomain.CurrentDomain.BaseDirectory +"\\" + "Log";
			fullPath = fullPath + "\\log_" + System.DateTime.Now.ToString("yyyy_MM_dd_hh") + ".txt";

			fullPath = fullPath.Replace("\\\\", "\\");

			// Everything before the last backslash is the Log folder, created on first use.
			string dir = fullPath.Substring(0, fullPath.LastIndexOf("\\"));

			DirectoryInfo dirinfo = new DirectoryInfo(dir);
			if (!dirinfo.Exists) {
				dirinfo.Create();
			}

			return new System.IO.FileStream(fullPath, FileMode.OpenOrCreate, FileAccess.Write);//默认创建
		}

	}
}

namespace LZIESetDotNet.Properties {
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "9.0.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Synchronized wraps the single instance so its settings can be read from several threads.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
    }
}
namespace LZIESetDotNet {
    using System;

    /// <summary>
    /// 读写配置信息。
    /// </summary>
    public class SetConfig {
        /// <summary>
        /// Defaults to set.config resolved against "/", i.e. the application base directory.
        /// </summary>
        string m_FileName = "set.config";
        string m_Path = "/";
        public string Path { get { return m_Path; } set { m_Path = value; } }
        public string FileName { get { return m_FileName; } set { m_FileName = value; } }

        public SetConfig() {
        }

        public SetConfig(string fileName) {
            m_FileName = fileName;
        }

        /// <summary>
        /// 获取配置文件对象。
        /// </summary>
        /// <returns></returns>
        public System.Xml.XmlDocument GetDoc() {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            // With no resolver, external DTDs and entities referenced by the file are not fetched.
            doc.XmlResolver = null;
            // For example, GetMapPath("/") returns "C:\app\", so the file read is
            // "C:\app\set.config".
            string filepath = GetMapPath(m_Path) + m_FileName;
            filepath = filepath.Replace("//", "/");

            doc.Load(filepath);
            return doc;
        }

        /// <summary>
        /// 根据key查value
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetValue(string key) {
            System.Xml.XmlDocument doc = GetDoc();
            if (doc != null) {
                // Selects the first add element under configuration/appSettings whose key
                // attribute equals key.
                System.Xml.XmlNode node = doc.SelectSingleNode("//configuration/appSettings/add[@key='" + key + "']");
                if (node != null) {
                    // GetAttribute returns an empty string when value is absent, so the element's
                    // inner text is used instead. A key with no matching element gives null.
                    string value = ((System.Xml.XmlElement)node).GetAttribute("value");
                    if (String.IsNullOrEmpty(value)) {
                        value = ((System.Xml.XmlElement)node).InnerText;
                    }
                    return value;
                }
            }
            return null;
        }

        /// <summary>
        /// Reads one attribute of the node as a string, giving "" for a null node or a missing
        /// attribute; the node must be an element or the cast throws.
        /// </summary>
        public string GetValueInNode(string attriName, System.Xml.XmlNode node) {
            string value = "";
            if (node != null) {
                value = ((System.Xml.XmlElement)node).GetAttribute(attriName);
                if (value == null) value = "";
            }
            return value;
        }

        #region 操作

        /// <summary>
        /// 根据相对路径返回绝对路径
        /// </summary>
        /// <param name="strPath"></param>
        /// <returns></returns>
        public static string GetMapPath(string strPath) {
            // Outside a web request HttpContext.Current is null, and the path is built from the
            // application base directory instead.
            if (System.Web.HttpContext.Current != null) {
                return System.Web.HttpContext.Current.Server.MapPath(strPath);
            }
            else//非web程序引用
            {
                // For "/", "C:\app\" + "/" + "/" becomes "C:\app\//", then "C:\app\/", then
                // "C:\app\\", and finally "C:\app\".
                strPath = (AppDomain.CurrentDomain.BaseDirectory + "/" + strPath).Replace("//", "/").Replace("/", "\\").Replace("\\\\", "\\");
                return strPath;
            }
        }

        public static string Null2String(object obj) {
            return Null2String(obj, string.Empty);
        }
        /// <summary>
        /// null, DBNull or an empty string return returnString; anything else is converted and
        /// trimmed, so whitespace-only input becomes "".
        /// </summary>
        public static string Null2String(object obj, string returnString) {
            if (obj == null || obj == DBNull.Value || obj.Equals(String.Empty)) {
                return returnString;
            }
            else {
                return Convert.ToString(obj).Trim();
            }
        }
        #endregion
    }
}
namespace LZIESetDotNet {
    using System;
    using System.Collections.Generic;
    using System.Text;
    using Microsoft.Win32;

    /// <summary>
    /// Writes the registry values listed in the config file, one per needregister element, as a
    /// single all-or-stop batch.
    /// </summary>
    public class TrustSiteChangeSet {
        /// <summary>
        /// 执行修改
        /// </summary>
        /// <returns></returns>
        public static string Execute() {
            try {
                SetConfig setConfig = new SetConfig();
                // Each element supplies path, name, value and type attributes. Registry.SetValue
                // needs path to start with a root key name such as HKEY_CURRENT_USER.
                System.Xml.XmlNodeList nodelist = setConfig.GetDoc().SelectNodes("//needregisters/needregister");

                foreach (System.Xml.XmlNode node in nodelist) {

                    string path = setConfig.GetValueInNode("path", node);
                    string name = setConfig.GetValueInNode("name", node);
                    string value = setConfig.GetValueInNode("value", node);
                    string type = setConfig.GetValueInNode("type", node);

                    // A type of "reg_dword" in any case writes a DWORD and anything else writes a
                    // string. The first exception ends the loop, and entries already written stay.
                    Registry.SetValue(path, name, value, type.ToUpper() == "REG_DWORD" ? RegistryValueKind.DWord : RegistryValueKind.String);
                }

            }
            catch (System.Exception ex) {
                return "安全设置 - 可信任站点修改过程中出错：" + ex.Message;
            }

            return "true";

        }

    }
}


/*---------------------小脚本调用 创建快捷键-------------------------*/

namespace LZIESetDotNet {

    /// <summary>
    /// Builds a desktop .lnk file through the Windows Script Host COM interop library.
    /// </summary>
    public class Shortcut {

        //创建快捷方式的方法
        public static string Create(string caption, string targetPath, string ico) {
            // The file is named after caption on the current user's desktop, and the working
            // directory is the process's current directory at call time; any COM or I/O error
            // comes back as a message string.
            try {
                //创建名为shell的COM对象并返回一个IWshShell_class实例
                IWshRuntimeLibrary.WshShell shell = new IWshRuntimeLibrary.WshShellClass();

                //创建快捷方式对象
                //shell.CreateShortcut(路径+名字) 路径为当前用户的桌面
                IWshRuntimeLibrary.IWshShortcut shortcut = (IWshRuntimeLibrary.IWshShortcut)shell.CreateShortcut(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop) + @"//" + caption + ".lnk");

                //指定目标路径 
                shortcut.TargetPath = targetPath;

                //设置起始位置
                shortcut.WorkingDirectory = System.Environment.CurrentDirectory;

                //设置运行方式，默认为常规窗口
                // 有效值：
                //1:       Activates and displays a window. If the window is minimized or maximized, the system restores it to its original size and position. An application should specify this flag when displaying the window for the first time.
                //3:       Activates the window and displays it as a maximized window.       
                //7:       Displays the window as a minimized window. The active window remains active.       
                shortcut.WindowStyle = 1;
                //备注
                shortcut.Description = caption;
                //设置图标路径
                shortcut.IconLocation = ico;
                //保存快捷方式
                shortcut.Save();
            }
            catch (System.Exception e) {
                return "创建快捷图标过程出错:" + e.Message;
            }
            return "true";
        }
    }
}
