using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;
using Microsoft.Office.Interop.PowerPoint;
using Rain.Conf;
using RainData.Properties;

namespace Rain
{
    /// <summary>
    /// The ribbon's controls and constructor, the members its other parts use, and the Click
    /// handlers the designer wires.
    /// </summary>
    public partial class RainRibbon : RibbonBase
    {
        /// <summary>
        /// What a ribbon button does once loginRequired or connectRequired lets it run; pres is the
        /// active presentation when one was required, else null.
        /// </summary>
        internal delegate void rainBtnOp(Presentation pres);

        internal Microsoft.Office.Tools.Ribbon.RibbonTab blTab;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup environmentGroup;
        internal Microsoft.Office.Tools.Ribbon.RibbonSplitButton SwitchEnvBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton SwitchToRain;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton SwitchToThunder;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton SwitchToCloud;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton SwitchToGlobal;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton SwitchToThu;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton SwitchToChangjiang;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton SwitchToHuanghe;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton SwitchToWind;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton SwitchToBanana;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton SwitchToAliCloudDev;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton SwitchToHetangEKS;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton SwitchToChangjiangEKS;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton SwitchToHuangheEKS;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton SwitchToGuangcaiEKS;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton SwitchToGuangcai;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton SwitchToAliCloud1;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton SwitchToAliCloud2;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton SwitchToYudou;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ShowEnvBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup loginLabel;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton loginBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonSplitButton avatarBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton switchUserLoginBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton signoutBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton Reconnectbutton;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup lessonGroup;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton rainClassroomBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton resumeClassBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton showPresentation;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton endLesson;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup problemGroup;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton MultichoiceSingle;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton MultichoiceMulti;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton PollingBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton FillBlankBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton SubjectiveQuestionBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton PublicResourceHubBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton LibraryBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup aiLessonPlanningWorkspaceGroup;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton GenerateQuestionsBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ChangeQuestionBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton AIInteractionsBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton PrepAssistantBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton AIResourcesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup resourcesGroup;
        internal Microsoft.Office.Tools.Ribbon.RibbonMenu newPaper;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton localPaper;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton webPaper;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton newPreview;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton xtVideoBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton webVideo;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton UploadBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton shareButton;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton RainCourseBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup versionGroup;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton SettingBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton FuncWizardBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton HelpBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton PromptBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton AboutBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup debugGroup;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton button_ConvertToRainCourseware;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton button1;

        // The Word import: the slide the clipboard shapes are pasted on, the slide after which the
        // next slide goes, and the progress window it reports to.
        private Slide clipboardSlide;
        private Slide afterSlide;
        /// <summary>
        /// ShowImportResult resets newPres to null once an import ends.
        /// </summary>
        private Presentation newPres;
        private ProblemImport.ImportResForm ImportRF;
        // The folder of the last Word export; the pictures of the imported problems are read from it.
        internal string TempDir;
        private string resourceCachePath;
        private Thread _downloadAvatarThread;

        public RainRibbon()
            : base(Globals.Factory.GetRibbonFactory())
        {
            InitializeComponent();
        }

        private void ShowChangeQuestionBtn(bool show)
        {
            ChangeQuestionBtn.Visible = show;
        }

        /// <summary>
        /// Builds the slides of the clipboard import from its questions, after the current slide,
        /// and then drops the slide the shapes were pasted on.
        /// </summary>
        private void NewPaper(List<PaperGenerateTool.Question> questions, ref List<string> msg)
        {
            // A ref parameter can't be captured by a lambda, so the list reference is copied.
            // Entries added through exMsg land in the caller's list as well.
            List<string> exMsg = msg;
            // NewPaper runs on the import's worker thread (through TexttoProblems), so the
            // PowerPoint work is marshalled to the add-in's dispatcher. Invoke waits for it, so
            // Completed below fires only after every slide exists.
            Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
            {
                // num and qIndex go by ref through every call, so each question slide continues
                // from where the previous one left them; qIndex starts at 1.
                int num = 0;
                int qIndex = 1;
                FindAfterSlide(ref num);
                foreach (PaperGenerateTool.Question q in questions)
                {
                    AddQuestionSlide(q, ref qIndex, ref num, exMsg);
                }
                // The clipboard slide holds the SHAPE_ID-tagged formulas and pictures of the
                // import; it is removed only after every question slide is built.
                DeleteClipboardSlide();
            }));
            // Nothing is reported when no progress window is set or no handler is attached to
            // Completed; the warnings still reach the caller's list through exMsg.
            if (ImportRF != null && ImportRF.Completed != null)
            {
                ImportRF.Completed(exMsg, true);
            }
        }

        #region Click handlers wired by the designer
        private void ShowEnvBtn_Click(object sender, RibbonControlEventArgs e)
        {
            // The button only shows the current product; no code of the add-in acts on its click.
        }

        /// <summary>
        /// Each item of the product switcher carries its config index in Tag
        /// (ResetSwitchConfigIndexBtns). A signed-in user confirms first, as on the login window.
        /// </summary>
        private void SwitchToBtn_Click(object sender, RibbonControlEventArgs e)
        {
            // Tag must hold a boxed int, or this cast throws. Choosing the product already in use
            // returns before anything is asked.
            int newIndex = (int)((RibbonButton)sender).Tag;
            if (newIndex == Config.CONFIG_INDEX)
                return;
            // The confirm window opens only for a signed-in user; any result but OK keeps the
            // current product.
            if (Globals.ThisAddIn.IsLogin && new SwitchEnvCheckForm().ShowDialog() != DialogResult.OK)
                return;
            Globals.ThisAddIn.SwitchConfigIndex(newIndex, false);
        }

        private void loginBtn_Click(object sender, RibbonControlEventArgs e)
        {
            Globals.ThisAddIn.ShowLoginThroughCompanion(false);
        }

        private void Reconnectbutton_Click(object sender, RibbonControlEventArgs e)
        {
            Globals.ThisAddIn.RainMessager.Reconnect();
        }

        private void showPresentation_Click(object sender, RibbonControlEventArgs e)
        {
            Globals.ThisAddIn.ShowPresentation();
        }

        /// <summary>
        /// Imports the problems of a Word file chosen by the user into the active presentation;
        /// the import runs once the progress window is up and reports to it.
        /// </summary>
        private void ImportBtn_Click(object sender, RibbonControlEventArgs e)
        {
            // Without an active presentation the import ends before the file dialog opens.
            if (Globals.ThisAddIn.CheckActivePresentation() == null)
                return;
            OpenFileDialog open = new OpenFileDialog();
            // RestoreDirectory puts the process's current directory back after the dialog, so
            // browsing doesn't change it for the rest of the add-in.
            open.RestoreDirectory = true;
            if (open.ShowDialog() != DialogResult.OK)
                return;
            string filePath = open.FileName;
            ImportRF = new ProblemImport.ImportResForm();
            // The import starts from Shown, after the modal window is on screen. ShowImportResult2
            // only starts its thread and returns, so ShowDialog keeps pumping messages while the
            // import reports progress to the window.
            ImportRF.Shown += (s, a) => ShowImportResult2(filePath, true);
            // The handlers that open a modal window set HasForm before ShowDialog and clear it
            // once it returns.
            Globals.ThisAddIn.HasForm = true;
            ImportRF.ShowDialog();
            Globals.ThisAddIn.HasForm = false;
            // The import thread tests ImportRF for null before each report, so reports made after
            // this line are dropped.
            ImportRF = null;
        }

        private void PublicResourceHubBtn_Click(object sender, RibbonControlEventArgs e)
        {
            // No code of the add-in opens the public resource hub.
        }

        private void LibraryBtn_Click(object sender, RibbonControlEventArgs e)
        {
            loginRequired(Resources.String_MESSAGEBOX_LOGINREQUIRED_MESSAGE_GENERAL, true, SearchProblemBtnPressedAction);
        }

        private void GenerateQuestionsBtn_Click(object sender, RibbonControlEventArgs e)
        {
            loginRequired(Resources.String_MESSAGEBOX_LOGINREQUIRED_MESSAGE_GENERAL, true, NewProblemBtnPressedAction);
        }

        private void ChangeQuestionBtn_Click(object sender, RibbonControlEventArgs e)
        {
            loginRequired(Resources.String_MESSAGEBOX_LOGINREQUIRED_MESSAGE_GENERAL, true, ReplaceProblemAction);
        }

        private void AIInteractionsBtn_Click(object sender, RibbonControlEventArgs e)
        {
            loginRequired(Resources.String_MESSAGEBOX_LOGINREQUIRED_MESSAGE_GENERAL, true, AIAssistantBtnPressedAction);
        }

        private void PrepAssistantBtn_Click(object sender, RibbonControlEventArgs e)
        {
            loginRequired(Resources.String_MESSAGEBOX_LOGINREQUIRED_MESSAGE_GENERAL, true, PrepAssistantBtnPressedAction);
        }

        private void AIResourcesBtn_Click(object sender, RibbonControlEventArgs e)
        {
            loginRequired(Resources.String_MESSAGEBOX_LOGINREQUIRED_MESSAGE_GENERAL, true, AIResourceBtnPressedAction);
        }

        private void newPreview_Click(object sender, RibbonControlEventArgs e)
        {
            PPTalk.Preview.PreparePreview();
        }

        private void shareButton_Click(object sender, RibbonControlEventArgs e)
        {
            loginRequired(Resources.String_MESSAGEBOX_LOGINREQUIRED_MESSAGE_GENERAL, false, ShareLinkBtnPressedAction);
        }

        private void RainCourseBtn_Click(object sender, RibbonControlEventArgs e)
        {
            loginRequired(Resources.String_MESSAGEBOX_LOGINREQUIRED_MESSAGE_GENERAL, false, MarketCourseAction);
        }

        private void SettingBtn_Click(object sender, RibbonControlEventArgs e)
        {
            Globals.ThisAddIn.HasForm = true;
            new SettingForm().ShowDialog();
            Globals.ThisAddIn.HasForm = false;
        }

        private void FuncWizardBtn_Click(object sender, RibbonControlEventArgs e)
        {
            Globals.ThisAddIn.OpenHelpPres();
        }

        private void HelpBtn_Click(object sender, RibbonControlEventArgs e)
        {
            Globals.ThisAddIn.HasForm = true;
            // The open window is the one HelpForm shows newer values from the server in.
            Globals.ThisAddIn.HelpDialog = new HelpForm();
            Globals.ThisAddIn.HelpDialog.ShowDialog();
            // HelpDialog is cleared as soon as the help window closes.
            Globals.ThisAddIn.HelpDialog = null;
            Globals.ThisAddIn.HasForm = false;
        }

        private void AboutBtn_Click(object sender, RibbonControlEventArgs e)
        {
            Globals.ThisAddIn.HasForm = true;
            new AboutUs().ShowDialog();
            Globals.ThisAddIn.HasForm = false;
        }

        private void button_ConvertToRainCourseware_Click(object sender, RibbonControlEventArgs e)
        {
            // Debug group: no code of the add-in converts a presentation into courseware.
        }

        private void Test01_OnClick(object sender, RibbonControlEventArgs e)
        {
            // Debug group: a test button with no code behind it.
        }
        #endregion
    }
}
