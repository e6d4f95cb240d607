/*
 * Shows a dialog where the user picks a server-side folder as the upload target for a PowerPoint
 * presentation. The folder list comes from a test-paper or a slide-lesson collection, chosen by
 * CID. On load the form builds one library node and disables the main panel. A background thread
 * then posts a request and fills the tree through Invoke on the UI thread. Naming a new folder or
 * renaming one goes through FolderTreeView_OnNodeNameModified, which posts a create or update
 * request and stores the server's directory id in the node's Tag. An int Tag marks a node as a
 * pickable target: it gates ConfirmBtn and feeds TargetID and TargetName for the caller.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using RainForms;
using Rain.Controls;
using Rain.Data;
using Newtonsoft.Json;
using Microsoft.Office.Interop.PowerPoint;

namespace Rain
{
    /// <summary>
    /// Dialog that reports its choice through DialogResult plus the TargetID and TargetName fields.
    /// </summary>
    public class UploadConfirmForm : ShadowForm
    {
        #region Constructor and Load
        /// <summary>
        /// The tree view handlers are attached after InitializeComponent because FolderTreeView
        /// does not exist before it runs.
        /// </summary>
        public UploadConfirmForm(Presentation pres)
        {
            Pres = pres;
            // A presentation recognised by PaperInfo.IsPaper gets CID = StudyItemType.Paper; any
            // other gets StudyItemType.Lesson.
            CID = Rain.Paper.PaperInfo.IsPaper(pres) ? (int)StudyItemType.Paper : (int)StudyItemType.Lesson;

            InitializeComponent();

            SkinMobile = true;

            FolderTreeView.NodeNameModified += FolderTreeView_OnNodeNameModified;
            FolderTreeView.NodeSelected += FolderTreeView_OnNodeSelected;
            FolderTreeView.NodeBeginEdit += FolderTreeView_OnNodeBeginEdit;
            FolderTreeView.NodeEndEdit += FolderTreeView_OnNodeEndEdit;

            lblBluetoothTips.Visible = Globals.ThisAddIn.BluetoothLogin;
        }

        /// <summary>
        /// CID selects the strings, the listing endpoint and the directory type sent on create or
        /// update, and it is copied into FolderTreeView.Tag.
        /// </summary>
        public int CID { get; set; }
        /// <summary>
        /// Matches the designer's ConfirmBtn color (99, 158, 244), so the enabled state looks the
        /// same as at design time.
        /// </summary>
        private static Color OKBackColor_Normal = Color.FromArgb(255, 0x63, 0x9E, 0xF4);
        private static Color OKBackColor_Disabled = Color.FromArgb(0xFF, 0xcc, 0xcc, 0xcc);

        private void UploadConfirmForm_Paint(object sender, PaintEventArgs e)
        {
        }

        private void OptionPanel_Paint(object sender, PaintEventArgs e)
        {
            // Width - 1 and Height - 1 keep the right and bottom edges of the one-pixel border
            // inside the client area.
            e.Graphics.DrawRectangle(new Pen(Color.FromArgb(255, 155, 155, 155), 1), 0, 0, OptionPanel.Width - 1, OptionPanel.Height - 1);
        }

        private void OptionBottomPanel_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.DrawLine(new Pen(Color.FromArgb(255, 200, 200, 200), 1), 0, 0, OptionPanel.Width - 1, 0);


        }

        /// <summary>
        /// Because UseVisualStyleBackColor is false, the button would keep its blue color when
        /// disabled; this swaps both the fill and the border to grey and back. The inequality
        /// checks skip assignments that would not change anything.
        /// </summary>
        private void ConfirmBtn_EnabledChanged(object sender, EventArgs e)
        {
            if (ConfirmBtn.Enabled)
            {
                if (ConfirmBtn.BackColor != OKBackColor_Normal)
                {
                    ConfirmBtn.BackColor = OKBackColor_Normal;
                    ConfirmBtn.FlatAppearance.BorderColor = OKBackColor_Normal;
                }
            }
            else
            {
                if (ConfirmBtn.BackColor != OKBackColor_Disabled)
                {
                    ConfirmBtn.BackColor = OKBackColor_Disabled;
                    ConfirmBtn.FlatAppearance.BorderColor = OKBackColor_Disabled;
                }
            }

        }

        private void CancelBtn_MouseEnter(object sender, EventArgs e)
        {
            // Hover image swap for the close button; MouseLeave restores the normal image.
            CancelBtn.BackgroundImage = RainData.Properties.Resources.close_dialog_hover;
        }

        private void CancelBtn_MouseLeave(object sender, EventArgs e)
        {
            CancelBtn.BackgroundImage = RainData.Properties.Resources.close_dialog;
        }

        /// <summary>
        /// Results read by the caller after DialogResult.OK. They stay 0 and null when no
        /// int-tagged node is selected. Picking the library node itself gives 0 together with the
        /// library node's name.
        /// </summary>
        public int TargetID;
        public string TargetName;

        /// <summary>
        /// Keeps the COM Presentation object out of any JSON serialization of the form.
        /// </summary>
        [JsonIgnore]
        public Presentation Pres;
        /// <summary>
        /// Runs GetDirectories; FormClosing aborts it if it is still alive.
        /// </summary>
        private Thread _getDirectoriesThread;
        /// <summary>
        /// Single child of RootNode and parent of every folder node; its Tag is 0.
        /// </summary>
        private NamedTreeNode _libNode;

        /// <summary>
        /// True while the UI-thread callback in GetDirectories rebuilds the tree; FormClosing
        /// cancels any close during that window.
        /// </summary>
        private bool _refreshingUI;
        /// <summary>
        /// Set by FormClosing so GetDirectories does not Invoke onto a form that is closing after
        /// its network call returns.
        /// </summary>
        private bool _closeRequested;

        /// <summary>
        /// The order matters here: resources are applied first, then the library node is built, and
        /// the fetch starts last. The fetch's callback adds folders under _libNode, so the node
        /// must exist before the thread starts.
        /// </summary>
        private void UploadConfirmForm_Load(object sender, EventArgs e)
        {
            ApplyResources();
            ResourcesManager.CultureChanged += ResourcesManager_CultureChanged;

            // ApplyResources resets this Tag as well, because applying the tree view's resources
            // could overwrite it.
            FolderTreeView.Tag = CID;
            _libNode = NamedTreeView.NewTreeNode(FolderTreeView.RootNode, CID == (int)StudyItemType.Paper ? RainData.Properties.Resources.String_UPLOAD_COLLECTIONNAME_MYTESTS : RainData.Properties.Resources.String_UPLOAD_COLLECTIONNAME_MYSLIDES, true, false, null, false);
            _libNode.Extended = true;
            FolderTreeView.RootNode.Nodes.Add(_libNode);
            int nextTop = 0;
            FolderTreeView.ShowNode(ref nextTop, _libNode);
            // An int Tag makes the library node selectable too, giving TargetID 0.
            _libNode.Tag = 0;

            // Re-enabled only inside the GetDirectories callback; if the thread fails to start,
            // the panel stays disabled.
            MainPanel.Enabled = false;
            try
            {
                _getDirectoriesThread = new Thread(GetDirectories);
                _getDirectoriesThread.Start();
            }
            catch (Exception ex)
            {
                Globals.ThisAddIn.log("UploadConfirmForm_Load _getDirectoriesThread Error: "+ex.ToString());
            }
        }

        private void ResourcesManager_CultureChanged(object sender, EventArgs e)
        {
            ApplyResources();
        }

        /// <summary>
        /// Re-applies localized designer resources for the current culture. Invoke runs the work on
        /// the UI thread even when CultureChanged is raised elsewhere. Every exception is
        /// swallowed, so a failed resource lookup leaves the controls as they were.
        /// </summary>
        private void ApplyResources()
        {
            
            Invoke(new MethodInvoker(() =>
            {
                try
                {
                    ComponentResourceManager resources = new ComponentResourceManager(typeof(UploadConfirmForm));
                    var culture = ResourcesManager.CurrentResourcesCulture;

                    MainPanel.SuspendLayout();
                    OptionPanel.SuspendLayout();
                    OptionBottomPanel.SuspendLayout();
                    SuspendLayout();

                    resources.ApplyResources(this.TitleLabel, "TitleLabel", culture);
                    resources.ApplyResources(this.TipsLabel, "TipsLabel", culture);
                    // Applying a control's resources can reset Enabled to its design-time value.
                    // The runtime state is saved first and restored afterwards, so a panel
                    // disabled during the fetch stays disabled.
                    bool oldEnabled = MainPanel.Enabled;
                    resources.ApplyResources(this.MainPanel, "MainPanel", culture);
                    if (oldEnabled != MainPanel.Enabled)
                    {
                        MainPanel.Enabled = oldEnabled;
                    }

                    resources.ApplyResources(this.OptionPanel, "OptionPanel", culture);
                    resources.ApplyResources(this.OptionBottomPanel, "OptionBottomPanel", culture);
                    oldEnabled = NewBtnLabel.Enabled;
                    resources.ApplyResources(this.NewBtnLabel, "NewBtnLabel", culture);
                    if (oldEnabled != NewBtnLabel.Enabled)
                    {
                        NewBtnLabel.Enabled = oldEnabled;
                    }
                    oldEnabled = NewBtnIconPanel.Enabled;
                    resources.ApplyResources(this.NewBtnIconPanel, "NewBtnIconPanel", culture);
                    if (oldEnabled != NewBtnIconPanel.Enabled)
                    {
                        NewBtnIconPanel.Enabled = oldEnabled;
                    }
                    resources.ApplyResources(this.FolderTreeView, "FolderTreeView", culture);
                    FolderTreeView.Tag = CID;
                    resources.ApplyResources(this.CancelBtn2, "CancelBtn2", culture);
                    oldEnabled = ConfirmBtn.Enabled;
                    resources.ApplyResources(this.ConfirmBtn, "ConfirmBtn", culture);
                    if (oldEnabled != ConfirmBtn.Enabled)
                    {
                        ConfirmBtn.Enabled = oldEnabled;
                    }
                    resources.ApplyResources(this.CancelBtn, "CancelBtn", culture);
                    // "$this" is the designer key for the form's own properties.
                    resources.ApplyResources(this, "$this", culture);

                    MainPanel.ResumeLayout(false);
                    OptionPanel.ResumeLayout(false);
                    OptionBottomPanel.ResumeLayout(false);
                    OptionBottomPanel.PerformLayout();
                    ResumeLayout(false);
                    PerformLayout();

                    // The first call, from Load, runs before _libNode is built, so this check
                    // skips the rename then.
                    if (_libNode != null)
                    {
                        var libNodeText = CID == (int)StudyItemType.Paper ? RainData.Properties.Resources.String_UPLOAD_COLLECTIONNAME_MYTESTS : RainData.Properties.Resources.String_UPLOAD_COLLECTIONNAME_MYSLIDES;
                        if (_libNode.NodeName != libNodeText)
                        {
                            _libNode.NodeName = libNodeText;
                        }
                    }
                    // The resource file holds one text per label, so the title and tips are
                    // replaced by the paper or slides variant that matches CID.
                    var titleLabelText = CID == (int)StudyItemType.Paper ? RainData.Properties.Resources.String_UPLOAD_TITLE_UPLOADTESTS : RainData.Properties.Resources.String_UPLOAD_TITLE_UPLOADSLIDES;
                    if (TitleLabel.Text != titleLabelText)
                    {
                        TitleLabel.Text = titleLabelText;
                    }
                    var tipsLabelText = CID == (int)StudyItemType.Paper ? RainData.Properties.Resources.String_UPLOAD_TIPS_UPLOADTESTS : RainData.Properties.Resources.String_UPLOAD_TIPS_UPLOADSLIDES;
                    if (TipsLabel.Text != tipsLabelText)
                    {
                        TipsLabel.Text = tipsLabelText;
                    }
                }
                catch
                {
                }
            }));
            
        }

        /// <summary>
        /// Unsubscribes so later culture changes no longer call ApplyResources, and its Invoke, on
        /// this closed form.
        /// </summary>
        private void UploadConfirmForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            ResourcesManager.CultureChanged -= ResourcesManager_CultureChanged;
        }


        private void UploadConfirmForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Refuses to close while the tree is being filled, so the callback never touches
            // disposed controls.
            if (_refreshingUI) { e.Cancel = true; return; }

            _closeRequested = true;

            // Thread.Abort raises ThreadAbortException inside GetDirectories, where the outer
            // catch receives it. The field is cleared so a second close does not abort again.
            if (_getDirectoriesThread != null && _getDirectoriesThread.IsAlive)
            {
                _getDirectoriesThread.Abort();
                _getDirectoriesThread = null;
            }
        }

        /// <summary>
        /// Runs on the background thread. It posts the user's credentials to the listing endpoint
        /// chosen by CID, with a timeout argument of 100000. All tree and control work is then
        /// marshalled to the UI thread through Invoke.
        /// </summary>
        private void GetDirectories()
        {
            CallRet postRet = null;
            try
            {
                var args = new
                {
                    user_id = Globals.ThisAddIn.ActiveUser.UserIdInt,
                    auth = Globals.ThisAddIn.ActiveUser.Auth,
                    version = "5.7",
                    language = ResourcesManager.CurrentUsedCultureName
                };
                string uri = (CID == (int)StudyItemType.Paper ? "/v/quiz/ppt_own_papers" : "/v/cards/ppt_own_collections");
                postRet = Utils.PostJSON_Proxy(uri, Globals.ThisAddIn.ActiveUser.Cookie, null, args, 100000);
                // The close can arrive while the request is blocked; returning here avoids Invoke
                // on a form that is shutting down.
                if (_closeRequested) { return; }
                Invoke(new MethodInvoker(() =>
                {
                    try
                    {
                        _refreshingUI = true;
                        // The panel is enabled whatever the outcome, so the form never stays
                        // disabled once the callback runs.
                        MainPanel.Enabled = true;

                        // Each failure branch (no transport response, a server-side error, or
                        // unparsable JSON) shows a message and sets DialogResult to Cancel, which
                        // ends the dialog.
                        if (postRet != null && postRet.OK)
                        {
                            try
                            {
                                GetDirectoriesRet getDirectoriesRet = JsonConvert.DeserializeObject<GetDirectoriesRet>(postRet.Response);
                                if (getDirectoriesRet.OK)
                                {
                                    // An empty or missing directory list leaves the library node
                                    // as the only choice.
                                    if (getDirectoriesRet != null && getDirectoriesRet.Data != null && getDirectoriesRet.Data.directory != null && getDirectoriesRet.Data.directory.Count > 0)
                                    {
                                        NamedTreeNode _dirNode = null;
                                        foreach (var dir in getDirectoriesRet.Data.directory)
                                        {
                                            _dirNode = NamedTreeView.NewTreeNode(_libNode, dir.title, false, false, RainData.Properties.Resources.folder_y, true);
                                            // The server id in Tag is what later makes this folder
                                            // selectable and becomes TargetID.
                                            _dirNode.Tag = dir.id;
                                            _libNode.Nodes.Add(_dirNode);
                                        }
                                        // Repaints once after all folders have been added, not
                                        // once per node.
                                        FolderTreeView.RefreshUI();
                                    }
                                }
                                else
                                {
                                    MessageBoxManager.Show_InvokeRequired(this, getDirectoriesRet.Msg, RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                    DialogResult = DialogResult.Cancel;
                                }
                            }
                            catch (Exception ex)
                            {
                                Globals.ThisAddIn.log("Upload Confirm Get Directory Error. " + ex.ToString());
                                MessageBoxManager.Show_InvokeRequired(this, RainData.Properties.Resources.String_SERVER_ERRORMSG_JSONCONVERTFAILED_GENERAL, RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                DialogResult = DialogResult.Cancel;
                            }
                        }
                        else
                        {
                            MessageBoxManager.Show_InvokeRequired(this, RainData.Properties.Resources.String_SERVER_ERRORMSG_COMMUNICATEFAILED_RETRY, RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                            DialogResult = DialogResult.Cancel;
                        }
                    }
                    catch
                    {
                    }
                    finally
                    {
                        _refreshingUI = false;
                    }
                }));
            }
            catch
            {
            }
        }
        #endregion

        private void CancelBtn_Click(object sender, EventArgs e)
        {
        }

        private void NewBtnLabel_Click(object sender, EventArgs e)
        {
            DoNewFolder();
        }

        private void NewBtnIconPanel_Click(object sender, EventArgs e)
        {
            DoNewFolder();
        }

        /// <summary>
        /// Runs only when DoNodeSelected on the root returns true. The new folder is inserted first
        /// under the library node with no Tag. Because of that, committing its name sends a
        /// "create" request, and Confirm stays off until the server returns an id.
        /// </summary>
        private void DoNewFolder()
        {
            if (FolderTreeView.DoNodeSelected(FolderTreeView.RootNode))
            {
                var newFolderNode = NamedTreeView.NewTreeNode(_libNode, RainData.Properties.Resources.String_FOLDERDEFAULTNAME, true, true, RainData.Properties.Resources.folder_y, true);
                _libNode.Nodes.Insert(0, newFolderNode);
                FolderTreeView.RefreshUI();
                // Starts editing at once; committing the text raises NodeNameModified, which saves
                // the folder on the server.
                newFolderNode.DoBeginEdit();
            }
        }

        #region Treeview related operations
        /// <summary>
        /// Returns true to accept the name and false to reject it. newName is passed by ref, so the
        /// trimmed name or the server's returned title flows back to the tree view. The request
        /// runs synchronously on the calling thread.
        /// </summary>
        private bool FolderTreeView_OnNodeNameModified(NamedTreeNode node, ref string newName)
        {
            if (newName != null)
            {
                newName = newName.Trim();
            }

            // Catches names that were null or only whitespace, since the trim above reduces those
            // to empty.
            if (string.IsNullOrEmpty(newName))
            {
                MessageBoxManager.Show_InvokeRequired(this, RainData.Properties.Resources.String_UPLOAD_ERRORMSG_DIRECTORYNAMEEMPTY, RainData.Properties.Resources.String_GENERAL_PROMPT, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                return false;
            }
            // Length is measured on CalcNameString's Base part; if that call throws, the whole
            // name is measured instead.
            string nameBase = null;
            try
            {
                nameBase = StringUtils.CalcNameString(newName).Base;
            }
            catch
            {
                nameBase = newName;
            }
            try
            {
                // The name passes only if truncating it to 24 minus the ellipsis length leaves it
                // unchanged. Any exception from this check is swallowed, and the name is then
                // accepted.
                if (nameBase != StringUtils.GetString_CharacterEllipsis(nameBase, 24 - StringUtils.EllipsisStr.Length))
                {
                    MessageBoxManager.Show_InvokeRequired(this, RainData.Properties.Resources.String_UPLOAD_ERRORMSG_DIRECTORYNAMELIMIT, RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    return false;
                }
            }
            catch
            {
            }

            bool succeeded = false;

            var user = Globals.ThisAddIn.ActiveUser;

            object args;

            // An int Tag means the folder already exists on the server, so "update" is sent with
            // that id. A node without one, such as a folder just made by DoNewFolder, sends
            // "create".
            if (node.Tag is int)
            {
                args = new
                {
                    user_id = user.UserIdInt,
                    auth = user.Auth,
                    version = "5.7",
                    language = ResourcesManager.CurrentUsedCultureName,
                    action = "update",
                    type = CID,
                    directory_title = newName,
                    directory_id = (int)node.Tag
                };
            }
            else
            {
                args = new
                {
                    user_id = user.UserIdInt,
                    auth = user.Auth,
                    version = "5.7",
                    language = ResourcesManager.CurrentUsedCultureName,
                    action = "create",
                    type = CID,
                    directory_title = newName
                };
            }

            var postRet = Utils.PostJSON_Proxy("/api/cop/ppt_change_directory", Globals.ThisAddIn.ActiveUser.Cookie, null, args, 100000);

            if (postRet != null && postRet.OK)
            {
                try
                {
                    NewDirRet newDirRet = JsonConvert.DeserializeObject<NewDirRet>(postRet.Response);
                    if (newDirRet.OK)
                    {
                        // The server's title and id override the typed name and give a new folder
                        // its Tag. If Data or its title is null, the call still counts as success,
                        // but a new folder keeps no Tag and cannot be confirmed.
                        if (newDirRet.Data != null && newDirRet.Data.directory_title != null)
                        {
                            newName = newDirRet.Data.directory_title;
                            node.NodeName = newName;
                            node.Tag = newDirRet.Data.directory_id;
                        }
                        succeeded = true;
                    }
                    else
                    {
                        MessageBoxManager.Show_InvokeRequired(this, newDirRet.Msg, RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    }
                }
                catch (Exception ex)
                {
                    Globals.ThisAddIn.log("Upload Confirm Treeview Modify Error. " + ex.ToString());
                    MessageBoxManager.Show_InvokeRequired(this, RainData.Properties.Resources.String_SERVER_ERRORMSG_JSONCONVERTFAILED_GENERAL, RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
            }
            else
            {
                MessageBoxManager.Show_InvokeRequired(this, RainData.Properties.Resources.String_SERVER_ERRORMSG_COMMUNICATEFAILED_RETRY, RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }

            // False after every failure path, each of which has already shown its own message.
            return succeeded;
        }

        /// <summary>
        /// Confirm is disabled while a name is being typed, so a folder whose name is not yet saved
        /// cannot be picked.
        /// </summary>
        private void FolderTreeView_OnNodeBeginEdit(NamedTreeNode node)
        {
            if (node == null)
            {
                return;
            }
            ConfirmBtn.Enabled = false;

        }

        private void FolderTreeView_OnNodeEndEdit(NamedTreeNode node)
        {
            // The IsEditing check stops Confirm from re-enabling while editing continues. Confirm
            // comes back only if the selected node has a server id.
            if (!FolderTreeView.IsEditing)
            {
                var selectedNode = FolderTreeView.GetSelectedNode(FolderTreeView.RootNode);
                if (selectedNode != null && selectedNode.Tag is int)
                {
                    ConfirmBtn.Enabled = true;
                }
            }
        }

        private void FolderTreeView_OnNodeSelected(NamedTreeNode node)
        {
            if (node == null)
            {
                return;
            }
            // A node being edited or lacking an int Tag leaves Confirm as it is.
            if (node.Tag is int && !node.IsEditing)
            {
                ConfirmBtn.Enabled = true;
            }
        }

        #endregion

        /// <summary>
        /// The targets are reset before reading, so a selection without an int Tag yields 0 and
        /// null rather than values from an earlier click. Setting DialogResult to OK closes the
        /// dialog.
        /// </summary>
        private void ConfirmBtn_Click(object sender, EventArgs e)
        {
            TargetID = 0;
            TargetName = null;
            var selectedNode = FolderTreeView.GetSelectedNode(FolderTreeView.RootNode);
            if (selectedNode != null && selectedNode.Tag is int)
            {
                TargetID = (int)selectedNode.Tag;
                TargetName = selectedNode.NodeName;
            }
            DialogResult = DialogResult.OK;
        }

        #region Designer
        /// <summary>
        /// Designer-generated fields and layout. CancelBtn and CancelBtn2 both carry
        /// DialogResult.Cancel, so they close the dialog even though CancelBtn_Click is empty.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label TitleLabel;
        private System.Windows.Forms.Label TipsLabel;
        private System.Windows.Forms.Panel MainPanel;
        private System.Windows.Forms.Button CancelBtn;
        private System.Windows.Forms.Button CancelBtn2;
        private System.Windows.Forms.Button ConfirmBtn;
        private System.Windows.Forms.Panel OptionPanel;
        private System.Windows.Forms.Panel OptionBottomPanel;
        private System.Windows.Forms.Label NewBtnLabel;
        private System.Windows.Forms.Panel NewBtnIconPanel;
        private Rain.Controls.NamedTreeView FolderTreeView;
        private System.Windows.Forms.Label lblBluetoothTips;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UploadConfirmForm));
            this.TitleLabel = new System.Windows.Forms.Label();
            this.TipsLabel = new System.Windows.Forms.Label();
            this.MainPanel = new System.Windows.Forms.Panel();
            this.lblBluetoothTips = new System.Windows.Forms.Label();
            this.OptionPanel = new System.Windows.Forms.Panel();
            this.OptionBottomPanel = new System.Windows.Forms.Panel();
            this.NewBtnLabel = new System.Windows.Forms.Label();
            this.NewBtnIconPanel = new System.Windows.Forms.Panel();
            this.FolderTreeView = new Rain.Controls.NamedTreeView();
            this.CancelBtn2 = new System.Windows.Forms.Button();
            this.ConfirmBtn = new System.Windows.Forms.Button();
            this.CancelBtn = new System.Windows.Forms.Button();
            this.MainPanel.SuspendLayout();
            this.OptionPanel.SuspendLayout();
            this.OptionBottomPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // TitleLabel
            // 
            resources.ApplyResources(this.TitleLabel, "TitleLabel");
            this.TitleLabel.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.TitleLabel.Name = "TitleLabel";
            // 
            // TipsLabel
            // 
            resources.ApplyResources(this.TipsLabel, "TipsLabel");
            this.TipsLabel.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.TipsLabel.Name = "TipsLabel";
            // 
            // MainPanel
            // 
            resources.ApplyResources(this.MainPanel, "MainPanel");
            this.MainPanel.BackColor = System.Drawing.Color.FromArgb(246, 247, 248);
            this.MainPanel.Controls.Add(this.lblBluetoothTips);
            this.MainPanel.Controls.Add(this.OptionPanel);
            this.MainPanel.Controls.Add(this.CancelBtn2);
            this.MainPanel.Controls.Add(this.ConfirmBtn);
            this.MainPanel.Name = "MainPanel";
            // 
            // lblBluetoothTips
            // 
            resources.ApplyResources(this.lblBluetoothTips, "lblBluetoothTips");
            this.lblBluetoothTips.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.lblBluetoothTips.Name = "lblBluetoothTips";
            // 
            // OptionPanel
            // 
            resources.ApplyResources(this.OptionPanel, "OptionPanel");
            this.OptionPanel.BackColor = System.Drawing.Color.White;
            this.OptionPanel.Controls.Add(this.OptionBottomPanel);
            this.OptionPanel.Controls.Add(this.FolderTreeView);
            this.OptionPanel.Name = "OptionPanel";
            this.OptionPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.OptionPanel_Paint);
            // 
            // OptionBottomPanel
            // 
            resources.ApplyResources(this.OptionBottomPanel, "OptionBottomPanel");
            this.OptionBottomPanel.Controls.Add(this.NewBtnLabel);
            this.OptionBottomPanel.Controls.Add(this.NewBtnIconPanel);
            this.OptionBottomPanel.Name = "OptionBottomPanel";
            this.OptionBottomPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.OptionBottomPanel_Paint);
            // 
            // NewBtnLabel
            // 
            resources.ApplyResources(this.NewBtnLabel, "NewBtnLabel");
            this.NewBtnLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.NewBtnLabel.ForeColor = System.Drawing.Color.FromArgb(99, 158, 244);
            this.NewBtnLabel.Name = "NewBtnLabel";
            this.NewBtnLabel.Click += new System.EventHandler(this.NewBtnLabel_Click);
            // 
            // NewBtnIconPanel
            // 
            resources.ApplyResources(this.NewBtnIconPanel, "NewBtnIconPanel");
            this.NewBtnIconPanel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.NewBtnIconPanel.ForeColor = System.Drawing.Color.FromArgb(99, 158, 244);
            this.NewBtnIconPanel.Name = "NewBtnIconPanel";
            this.NewBtnIconPanel.Click += new System.EventHandler(this.NewBtnIconPanel_Click);
            // 
            // FolderTreeView
            // 
            resources.ApplyResources(this.FolderTreeView, "FolderTreeView");
            this.FolderTreeView.BackColor = System.Drawing.Color.White;
            this.FolderTreeView.Name = "FolderTreeView";
            // 
            // CancelBtn2
            // 
            resources.ApplyResources(this.CancelBtn2, "CancelBtn2");
            this.CancelBtn2.BackColor = System.Drawing.Color.White;
            this.CancelBtn2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelBtn2.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(99, 158, 244);
            this.CancelBtn2.ForeColor = System.Drawing.Color.FromArgb(99, 158, 244);
            this.CancelBtn2.Name = "CancelBtn2";
            this.CancelBtn2.UseVisualStyleBackColor = false;
            this.CancelBtn2.Click += new System.EventHandler(this.CancelBtn_Click);
            // 
            // ConfirmBtn
            // 
            resources.ApplyResources(this.ConfirmBtn, "ConfirmBtn");
            this.ConfirmBtn.BackColor = System.Drawing.Color.FromArgb(99, 158, 244);
            this.ConfirmBtn.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(99, 158, 244);
            this.ConfirmBtn.ForeColor = System.Drawing.Color.White;
            this.ConfirmBtn.Name = "ConfirmBtn";
            this.ConfirmBtn.UseVisualStyleBackColor = false;
            this.ConfirmBtn.EnabledChanged += new System.EventHandler(this.ConfirmBtn_EnabledChanged);
            this.ConfirmBtn.Click += new System.EventHandler(this.ConfirmBtn_Click);
            // 
            // CancelBtn
            // 
            resources.ApplyResources(this.CancelBtn, "CancelBtn");
            this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelBtn.FlatAppearance.BorderSize = 0;
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.UseVisualStyleBackColor = false;
            this.CancelBtn.Click += new System.EventHandler(this.CancelBtn_Click);
            this.CancelBtn.MouseEnter += new System.EventHandler(this.CancelBtn_MouseEnter);
            this.CancelBtn.MouseLeave += new System.EventHandler(this.CancelBtn_MouseLeave);
            // 
            // UploadConfirmForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.ControlBox = false;
            this.Controls.Add(this.CancelBtn);
            this.Controls.Add(this.MainPanel);
            this.Controls.Add(this.TipsLabel);
            this.Controls.Add(this.TitleLabel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UploadConfirmForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.UploadConfirmForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.UploadConfirmForm_FormClosed);
            this.Load += new System.EventHandler(this.UploadConfirmForm_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.UploadConfirmForm_Paint);
            this.MainPanel.ResumeLayout(false);
            this.MainPanel.PerformLayout();
            this.OptionPanel.ResumeLayout(false);
            this.OptionBottomPanel.ResumeLayout(false);
            this.OptionBottomPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
    #region data structure
    /// <summary>
    /// Reply from the change-directory endpoint. Data starts as an empty object, so a reply without
    /// that field leaves it non-null with id 0 and a null title.
    /// </summary>
    public class NewDirRet : RainRet
    {
        public NewDirectory Data = new NewDirectory();
    }

    /// <summary>
    /// The field names match the server's JSON keys; directory_id becomes the node's Tag after a
    /// create or update.
    /// </summary>
    public class NewDirectory
    {
        public int directory_id;
        public string directory_title;
    }

    /// <summary>
    /// Reply from the folder-listing endpoint; its defaults mean a missing list deserializes as
    /// empty rather than null.
    /// </summary>
    public class GetDirectoriesRet : RainRet
    {
        public Dirs Data = new Dirs();
    }

    public class Dirs
    {
        /// <summary>
        /// Each entry becomes one folder node under the library node, added in the order received.
        /// </summary>
        public List<Dir> directory = new List<Dir>();
    }

    /// <summary>
    /// id is stored as the folder node's Tag and title as its displayed name.
    /// </summary>
    public class Dir
    {
        public int id;
        public string title;
    }
    #endregion
}
