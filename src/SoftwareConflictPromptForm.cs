/*
 * A dialog that warns when known conflicting COM add-ins are connected in the host Office
 * application. SetPrompt must be called before the form is shown. It loads the list of conflict
 * names from settings and replaces it with the server's list when that list is newer and
 * non-empty. It then persists the newer list, matches each name against the ProgIDs of connected
 * add-ins, and writes the matches into lblItems. On load, the link label gets its target and the
 * texts are reapplied whenever the resource culture changes.
 */
using Newtonsoft.Json;
using Rain.Conf;
using RainForms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using OfficeCore = Microsoft.Office.Core;

namespace Rain
{
    public class SoftwareConflictPromptForm : ShadowForm
    {
        // 默认的更新时间
        private static DateTime DEFAULT_SOFTWARE_CONFLICT_PROMPT_UPDATED = new DateTime(2018, 6, 16, 0, 0, 0, DateTimeKind.Utc);
        /// <summary>
        /// UTC time of the cached conflict list. It is static, so it is shared by all instances and
        /// recomputed by every SetPrompt call.
        /// </summary>
        private static DateTime UPDATED_AT;

        private System.ComponentModel.IContainer components = null;
        private Label lblPrompt;
        private Label lblDes;
        private Panel panelInner;
        private Panel panelOuter;
        private LinkLabel linkLabel;
        private Button btnOK;
        private Label lblItems;

        public SoftwareConflictPromptForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Opens the string that the Load handler stored as the link's LinkData, using the shell's
        /// default handler; any failure is ignored.
        /// </summary>
        private void linkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                linkLabel.Links[0].Visited = true;
                System.Diagnostics.Process.Start(e.Link.LinkData as string);
            }
            catch
            {

            }
        }
        /// <summary>
        /// Reads the command registered for http under HKEY_CLASSES_ROOT. A quoted command such as
        /// "D:\b\web.exe" -x "%1" becomes D:\b\web.exe: the leading quote is trimmed and the text
        /// is cut at the next quote. A command with no quotes is returned whole, arguments
        /// included.
        /// </summary>
        private string DefaultWebBrowserFilePath()
        {
            Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(@"http\shell\open\command", false);
            string filePath = regKey.GetValue("").ToString();
            // filePath = "C:\Program Files\Google\Chrome\Application\chrome.exe" -- "%1"
            if (filePath.Contains("\""))
            {
                filePath = filePath.TrimStart('"');
                filePath = filePath.Substring(0, filePath.IndexOf('"'));
            }
            regKey.Close();
            return filePath;
        }
        /// <summary>
        /// Builds the path under the Program Files folder as seen by the current process; it does
        /// not check that the file exists.
        /// </summary>
        private string IEFilePath()
        {
            return System.IO.Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles), "Internet Explorer\\iexplore.exe");
        }

        /// <summary>
        /// Returns true only when at least one name on the conflict list matches a connected COM
        /// add-in. In that case lblItems is filled with the matches. Any exception, including an
        /// invalid cached list, returns false and the warning is not shown.
        /// </summary>
        public bool SetPrompt()
        {
            try
            {
                string PROMPT = Utils.GetUserSettingsValueOnly("APPSETTING__SOFTWARE_CONFLICT_PROMPT");
                string UPDATED_DATE = Utils.GetUserSettingsValueOnly("APPSETTING__SOFTWARE_CONFLICT_PROMPT_DATE");
                // Same pairing rule as the help center settings: the user value and date are used
                // only when both are set, otherwise both come from app settings.
                if (string.IsNullOrEmpty(PROMPT) || string.IsNullOrEmpty(UPDATED_DATE))
                {
                    PROMPT = Utils.GetAppSettingsValue("SOFTWARE_CONFLICT_PROMPT");
                    UPDATED_DATE = Utils.GetAppSettingsValue("SOFTWARE_CONFLICT_PROMPT_DATE");
                }
                string[] conflicts = string.IsNullOrEmpty(PROMPT) ? null : JsonConvert.DeserializeObject<string[]>(PROMPT);
                // The stored date counts only when a non-empty list exists. Otherwise the default
                // timestamp lets any non-empty server list with a later modify_time take over.
                if (conflicts == null || conflicts.Length == 0)
                {
                    UPDATED_AT = DEFAULT_SOFTWARE_CONFLICT_PROMPT_UPDATED;
                }
                else
                {
                    if (!string.IsNullOrEmpty(UPDATED_DATE) && DateTime.TryParse(UPDATED_DATE, out UPDATED_AT))
                    {
                        UPDATED_AT = UPDATED_AT.ToUniversalTime();
                    }
                    else
                    {
                        UPDATED_AT = DEFAULT_SOFTWARE_CONFLICT_PROMPT_UPDATED;
                    }
                }

                Data.CallRet r = Utils.GetJSON("/api/ppt_global_config/software_conflict_prompt", Globals.ThisAddIn.ActiveUser.Cookie);
                // A failed response keeps the cached list.
                if (r.OK)
                {
                    GlobalConfigRet<string[]> _cfg = new GlobalConfigRet<string[]>();
                    JsonConvert.PopulateObject(r.Response, _cfg);
                    _cfg.modify_time = _cfg.modify_time.ToUniversalTime();
                    if (UPDATED_AT < _cfg.modify_time && _cfg.data != null && _cfg.data.Length > 0)
                    {
                        // The server list is used for this call even if saving it fails.
                        // UPDATED_AT is not advanced here, so it is read again from settings on
                        // the next call.
                        conflicts = _cfg.data;
                        try
                        {
                            Utils.UpdateAppSettings("SOFTWARE_CONFLICT_PROMPT", JsonConvert.SerializeObject(conflicts));
                            if (!string.IsNullOrEmpty(Utils.GetUserSettingsValueOnly("APPSETTING__SOFTWARE_CONFLICT_PROMPT")))
                            {
                                Utils.UpdateUserSettings("APPSETTING__SOFTWARE_CONFLICT_PROMPT", "");
                            }
                            Utils.UpdateAppSettings("SOFTWARE_CONFLICT_PROMPT_DATE", _cfg.modify_time.ToString("yyyy-MM-ddTHH:mm:ssZ"));
                            if (!string.IsNullOrEmpty(Utils.GetUserSettingsValueOnly("APPSETTING__SOFTWARE_CONFLICT_PROMPT_DATE")))
                            {
                                Utils.UpdateUserSettings("APPSETTING__SOFTWARE_CONFLICT_PROMPT_DATE", "");
                            }
                        }
                        catch
                        {
                            Utils.UpdateUserSettings("APPSETTING__SOFTWARE_CONFLICT_PROMPT", JsonConvert.SerializeObject(conflicts));
                            Utils.UpdateUserSettings("APPSETTING__SOFTWARE_CONFLICT_PROMPT_DATE", _cfg.modify_time.ToString("yyyy-MM-ddTHH:mm:ssZ"));
                        }
                    }
                }

                OfficeCore.COMAddIns addins = Globals.ThisAddIn.Application.COMAddIns;

                List<string> progIDs = new List<string>();
                // COMAddIns is a COM collection indexed from 1, and Item takes its index by
                // reference as an object, which is why the index is boxed into a variable first.
                for (int i = 1; i <= addins.Count; i++)
                {
                    object index = i;
                    OfficeCore.COMAddIn addin = addins.Item(ref index);
                    if (addin.Connect)
                    {
                        // Only connected add-ins count. ProgIDs are lower-cased, and conflict
                        // names are lower-cased below, so matching ignores case.
                        progIDs.Add(addin.ProgId.ToLower());
                    }
                }

                // Maps a lower-cased conflict name to a fragment that is searched for anywhere
                // inside each ProgID. For example, fragment "abc" matches ProgID "x.abcaddin.1".
                // Names missing from this table are never reported, whatever the server sends.
                Dictionary<string, string> softwareConflicts = new Dictionary<string, string>();
                softwareConflicts["abdocs office addin"] = "acerpowerpointaddin";
                softwareConflicts["print2flash"] = "print2flash";
                softwareConflicts["ispring free"] = "ispringfree";
                softwareConflicts["onekey 6 pro"] = "onekey";
                softwareConflicts["pocket animation"] = "pocketanimation";

                List<string> showConflicts = new List<string>();
                if (conflicts != null && conflicts.Length > 0)
                {
                    // The list is walked from the end, so lblItems shows the matches in reverse
                    // list order, one per line and in lower case. A name listed twice is shown
                    // twice.
                    for (int i = conflicts.Length - 1; i >= 0; i--)
                    {
                        bool has = false;
                        string one = conflicts[i].ToLower();
                        if (softwareConflicts.ContainsKey(one))
                        {
                            foreach (string progID in progIDs)
                            {
                                if (progID.Contains(softwareConflicts[one]))
                                {
                                    has = true;
                                }
                            }
                        }
                        if (has)
                        {
                            showConflicts.Add(one);
                        }
                    }
                    if (showConflicts.Count > 0)
                    {
                        string info = string.Join("\n", showConflicts.ToArray());
                        this.lblItems.Text = info;
                    }
                }

                return showConflicts.Count > 0;

            }
            catch
            {
                return false;
            }

        }

        private void panelInner_Paint(object sender, PaintEventArgs e)
        {
            // Draws a one-pixel grey border. Width - 1 and Height - 1 keep the right and bottom
            // edges inside the panel.
            e.Graphics.DrawRectangle(new Pen(Color.FromArgb(171, 173, 173), 1), 0, 0, panelInner.Width - 1, panelInner.Height - 1);
        }

        private void SoftwareConflictPromptForm_Load(object sender, EventArgs e)
        {
            string url = "http://helpcenter.example/help?detail=75";
            // The link spans the first url.Length characters of the label text and carries the URL
            // as LinkData for linkLabel_LinkClicked.
            this.linkLabel.Links.Add(0, url.Length, url);
            ApplyResources();
            // The subscription to the static CultureChanged event is removed in OnFormClosed, so
            // the event does not keep a closed form alive.
            ResourcesManager.CultureChanged += new EventHandler(ResourcesManager_CultureChanged);
        }

        private void ResourcesManager_CultureChanged(object sender, EventArgs e)
        {
            ApplyResources();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            ResourcesManager.CultureChanged -= ResourcesManager_CultureChanged;
            base.OnFormClosed(e);
        }

        /// <summary>
        /// Invoke runs the update on the thread that owns the form, whichever thread raised
        /// CultureChanged. Layout is suspended while resources are reapplied for the prompt,
        /// description, link, button and form. Any resource failure keeps the previous texts.
        /// </summary>
        private void ApplyResources()
        {
            Invoke(new MethodInvoker(() =>
            {
                try
                {
                    System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(SoftwareConflictPromptForm));
                    var culture = ResourcesManager.CurrentResourcesCulture;
                    this.SuspendLayout();
                    resources.ApplyResources(this.lblPrompt, "lblPrompt", culture);
                    resources.ApplyResources(this.lblDes, "lblDes", culture);
                    resources.ApplyResources(this.linkLabel, "linkLabel", culture);
                    resources.ApplyResources(this.btnOK, "btnOK", culture);
                    resources.ApplyResources(this, "$this", culture);
                    this.ResumeLayout(false);
                    this.PerformLayout();
                }
                catch { }
            }));
        }

        /// <summary>
        /// btnOK also has DialogResult.OK, so a modal caller receives OK; Close also covers the
        /// case where the form is shown non-modally.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sizes, positions and texts come from the form's resources, and colors are set in code.
        /// lblItems sits in panelInner, which panelOuter holds together with the button and the
        /// link.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(SoftwareConflictPromptForm));
            this.lblPrompt = new Label();
            this.lblDes = new Label();
            this.panelInner = new Panel();
            this.lblItems = new Label();
            this.panelOuter = new Panel();
            this.btnOK = new Button();
            this.linkLabel = new LinkLabel();
            this.panelInner.SuspendLayout();
            this.panelOuter.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblPrompt
            // 
            resources.ApplyResources(this.lblPrompt, "lblPrompt");
            this.lblPrompt.BackColor = System.Drawing.Color.White;
            this.lblPrompt.ForeColor = System.Drawing.Color.FromArgb(74, 74, 74);
            this.lblPrompt.Name = "lblPrompt";
            // 
            // lblDes
            // 
            resources.ApplyResources(this.lblDes, "lblDes");
            this.lblDes.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.lblDes.Name = "lblDes";
            // 
            // panelInner
            // 
            resources.ApplyResources(this.panelInner, "panelInner");
            this.panelInner.BackColor = System.Drawing.Color.White;
            this.panelInner.Controls.Add(this.lblItems);
            this.panelInner.Name = "panelInner";
            this.panelInner.Paint += new PaintEventHandler(this.panelInner_Paint);
            // 
            // lblItems
            // 
            resources.ApplyResources(this.lblItems, "lblItems");
            this.lblItems.FlatStyle = FlatStyle.Flat;
            this.lblItems.ForeColor = System.Drawing.Color.FromArgb(155, 155, 155);
            this.lblItems.Name = "lblItems";
            // 
            // panelOuter
            // 
            resources.ApplyResources(this.panelOuter, "panelOuter");
            this.panelOuter.BackColor = System.Drawing.Color.FromArgb(246, 247, 248);
            this.panelOuter.Controls.Add(this.btnOK);
            this.panelOuter.Controls.Add(this.linkLabel);
            this.panelOuter.Controls.Add(this.panelInner);
            this.panelOuter.Name = "panelOuter";
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.BackColor = System.Drawing.Color.FromArgb(99, 158, 244);
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.FlatAppearance.BorderSize = 0;
            this.btnOK.ForeColor = Color.White;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = false;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // linkLabel
            // 
            resources.ApplyResources(this.linkLabel, "linkLabel");
            this.linkLabel.ForeColor = Color.FromArgb(99, 158, 244);
            this.linkLabel.Name = "linkLabel";
            this.linkLabel.TabStop = true;
            this.linkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
            // 
            // SoftwareConflictPromptForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.panelOuter);
            this.Controls.Add(this.lblDes);
            this.Controls.Add(this.lblPrompt);
            this.Name = "SoftwareConflictPromptForm";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.SoftwareConflictPromptForm_Load);
            this.panelInner.ResumeLayout(false);
            this.panelInner.PerformLayout();
            this.panelOuter.ResumeLayout(false);
            this.panelOuter.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
