using System.Windows.Forms;

namespace Rain
{
    public partial class RainRibbon : Microsoft.Office.Tools.Ribbon.RibbonBase
    {
        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RainRibbon));
            this.blTab = this.Factory.CreateRibbonTab();
            this.environmentGroup = this.Factory.CreateRibbonGroup();
            this.SwitchEnvBtn = this.Factory.CreateRibbonSplitButton();
            this.SwitchToRain = this.Factory.CreateRibbonButton();
            this.SwitchToThunder = this.Factory.CreateRibbonButton();
            this.SwitchToCloud = this.Factory.CreateRibbonButton();
            this.SwitchToGlobal = this.Factory.CreateRibbonButton();
            this.SwitchToThu = this.Factory.CreateRibbonButton();
            this.SwitchToChangjiang = this.Factory.CreateRibbonButton();
            this.SwitchToHuanghe = this.Factory.CreateRibbonButton();
            this.SwitchToWind = this.Factory.CreateRibbonButton();
            this.SwitchToBanana = this.Factory.CreateRibbonButton();
            this.SwitchToAliCloudDev = this.Factory.CreateRibbonButton();
            this.SwitchToHetangEKS = this.Factory.CreateRibbonButton();
            this.SwitchToChangjiangEKS = this.Factory.CreateRibbonButton();
            this.SwitchToHuangheEKS = this.Factory.CreateRibbonButton();
            this.SwitchToGuangcaiEKS = this.Factory.CreateRibbonButton();
            this.SwitchToGuangcai = this.Factory.CreateRibbonButton();
            this.SwitchToAliCloud1 = this.Factory.CreateRibbonButton();
            this.SwitchToAliCloud2 = this.Factory.CreateRibbonButton();
            this.SwitchToYudou = this.Factory.CreateRibbonButton();
            this.ShowEnvBtn = this.Factory.CreateRibbonButton();
            this.loginLabel = this.Factory.CreateRibbonGroup();
            this.loginBtn = this.Factory.CreateRibbonButton();
            this.avatarBtn = this.Factory.CreateRibbonSplitButton();
            this.switchUserLoginBtn = this.Factory.CreateRibbonButton();
            this.signoutBtn = this.Factory.CreateRibbonButton();
            this.Reconnectbutton = this.Factory.CreateRibbonButton();
            this.lessonGroup = this.Factory.CreateRibbonGroup();
            this.rainClassroomBtn = this.Factory.CreateRibbonButton();
            this.resumeClassBtn = this.Factory.CreateRibbonButton();
            this.showPresentation = this.Factory.CreateRibbonButton();
            this.endLesson = this.Factory.CreateRibbonButton();
            this.problemGroup = this.Factory.CreateRibbonGroup();
            this.MultichoiceSingle = this.Factory.CreateRibbonButton();
            this.MultichoiceMulti = this.Factory.CreateRibbonButton();
            this.PollingBtn = this.Factory.CreateRibbonButton();
            this.FillBlankBtn = this.Factory.CreateRibbonButton();
            this.SubjectiveQuestionBtn = this.Factory.CreateRibbonButton();
            this.ImportBtn = this.Factory.CreateRibbonButton();
            this.PublicResourceHubBtn = this.Factory.CreateRibbonButton();
            this.LibraryBtn = this.Factory.CreateRibbonButton();
            this.aiLessonPlanningWorkspaceGroup = this.Factory.CreateRibbonGroup();
            this.GenerateQuestionsBtn = this.Factory.CreateRibbonButton();
            this.ChangeQuestionBtn = this.Factory.CreateRibbonButton();
            this.AIInteractionsBtn = this.Factory.CreateRibbonButton();
            this.PrepAssistantBtn = this.Factory.CreateRibbonButton();
            this.AIResourcesBtn = this.Factory.CreateRibbonButton();
            this.resourcesGroup = this.Factory.CreateRibbonGroup();
            this.newPaper = this.Factory.CreateRibbonMenu();
            this.localPaper = this.Factory.CreateRibbonButton();
            this.webPaper = this.Factory.CreateRibbonButton();
            this.newPreview = this.Factory.CreateRibbonButton();
            this.xtVideoBtn = this.Factory.CreateRibbonButton();
            this.webVideo = this.Factory.CreateRibbonButton();
            this.UploadBtn = this.Factory.CreateRibbonButton();
            this.shareButton = this.Factory.CreateRibbonButton();
            this.RainCourseBtn = this.Factory.CreateRibbonButton();
            this.versionGroup = this.Factory.CreateRibbonGroup();
            this.SettingBtn = this.Factory.CreateRibbonButton();
            this.FuncWizardBtn = this.Factory.CreateRibbonButton();
            this.HelpBtn = this.Factory.CreateRibbonButton();
            this.PromptBtn = this.Factory.CreateRibbonButton();
            this.AboutBtn = this.Factory.CreateRibbonButton();
            this.debugGroup = this.Factory.CreateRibbonGroup();
            this.button_ConvertToRainCourseware = this.Factory.CreateRibbonButton();
            this.button1 = this.Factory.CreateRibbonButton();
            this.blTab.SuspendLayout();
            this.environmentGroup.SuspendLayout();
            this.loginLabel.SuspendLayout();
            this.lessonGroup.SuspendLayout();
            this.problemGroup.SuspendLayout();
            this.aiLessonPlanningWorkspaceGroup.SuspendLayout();
            this.resourcesGroup.SuspendLayout();
            this.versionGroup.SuspendLayout();
            this.debugGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // blTab
            // 
            this.blTab.Groups.Add(this.environmentGroup);
            this.blTab.Groups.Add(this.loginLabel);
            this.blTab.Groups.Add(this.lessonGroup);
            this.blTab.Groups.Add(this.problemGroup);
            this.blTab.Groups.Add(this.aiLessonPlanningWorkspaceGroup);
            this.blTab.Groups.Add(this.resourcesGroup);
            this.blTab.Groups.Add(this.versionGroup);
            this.blTab.Groups.Add(this.debugGroup);
            resources.ApplyResources(this.blTab, "blTab");
            this.blTab.Name = "blTab";
            // 
            // environmentGroup
            // 
            this.environmentGroup.Items.Add(this.SwitchEnvBtn);
            this.environmentGroup.Items.Add(this.ShowEnvBtn);
            resources.ApplyResources(this.environmentGroup, "environmentGroup");
            this.environmentGroup.Name = "environmentGroup";
            // 
            // SwitchEnvBtn
            // 
            this.SwitchEnvBtn.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.SwitchEnvBtn.Items.Add(this.SwitchToRain);
            this.SwitchEnvBtn.Items.Add(this.SwitchToThunder);
            this.SwitchEnvBtn.Items.Add(this.SwitchToCloud);
            this.SwitchEnvBtn.Items.Add(this.SwitchToGlobal);
            this.SwitchEnvBtn.Items.Add(this.SwitchToThu);
            this.SwitchEnvBtn.Items.Add(this.SwitchToChangjiang);
            this.SwitchEnvBtn.Items.Add(this.SwitchToHuanghe);
            this.SwitchEnvBtn.Items.Add(this.SwitchToWind);
            this.SwitchEnvBtn.Items.Add(this.SwitchToBanana);
            this.SwitchEnvBtn.Items.Add(this.SwitchToAliCloudDev);
            this.SwitchEnvBtn.Items.Add(this.SwitchToHetangEKS);
            this.SwitchEnvBtn.Items.Add(this.SwitchToChangjiangEKS);
            this.SwitchEnvBtn.Items.Add(this.SwitchToHuangheEKS);
            this.SwitchEnvBtn.Items.Add(this.SwitchToGuangcaiEKS);
            this.SwitchEnvBtn.Items.Add(this.SwitchToGuangcai);
            this.SwitchEnvBtn.Items.Add(this.SwitchToAliCloud1);
            this.SwitchEnvBtn.Items.Add(this.SwitchToAliCloud2);
            this.SwitchEnvBtn.Items.Add(this.SwitchToYudou);
            resources.ApplyResources(this.SwitchEnvBtn, "SwitchEnvBtn");
            this.SwitchEnvBtn.Name = "SwitchEnvBtn";
            this.SwitchEnvBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ShowEnvBtn_Click);
            // 
            // SwitchToRain
            // 
            resources.ApplyResources(this.SwitchToRain, "SwitchToRain");
            this.SwitchToRain.Name = "SwitchToRain";
            this.SwitchToRain.ShowImage = true;
            this.SwitchToRain.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.SwitchToBtn_Click);
            // 
            // SwitchToThunder
            // 
            resources.ApplyResources(this.SwitchToThunder, "SwitchToThunder");
            this.SwitchToThunder.Name = "SwitchToThunder";
            this.SwitchToThunder.ShowImage = true;
            this.SwitchToThunder.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.SwitchToBtn_Click);
            // 
            // SwitchToCloud
            // 
            resources.ApplyResources(this.SwitchToCloud, "SwitchToCloud");
            this.SwitchToCloud.Name = "SwitchToCloud";
            this.SwitchToCloud.ShowImage = true;
            this.SwitchToCloud.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.SwitchToBtn_Click);
            // 
            // SwitchToGlobal
            // 
            resources.ApplyResources(this.SwitchToGlobal, "SwitchToGlobal");
            this.SwitchToGlobal.Name = "SwitchToGlobal";
            this.SwitchToGlobal.ShowImage = true;
            this.SwitchToGlobal.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.SwitchToBtn_Click);
            // 
            // SwitchToThu
            // 
            resources.ApplyResources(this.SwitchToThu, "SwitchToThu");
            this.SwitchToThu.Name = "SwitchToThu";
            this.SwitchToThu.ShowImage = true;
            this.SwitchToThu.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.SwitchToBtn_Click);
            // 
            // SwitchToChangjiang
            // 
            resources.ApplyResources(this.SwitchToChangjiang, "SwitchToChangjiang");
            this.SwitchToChangjiang.Name = "SwitchToChangjiang";
            this.SwitchToChangjiang.ShowImage = true;
            this.SwitchToChangjiang.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.SwitchToBtn_Click);
            // 
            // SwitchToHuanghe
            // 
            resources.ApplyResources(this.SwitchToHuanghe, "SwitchToHuanghe");
            this.SwitchToHuanghe.Name = "SwitchToHuanghe";
            this.SwitchToHuanghe.ShowImage = true;
            this.SwitchToHuanghe.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.SwitchToBtn_Click);
            // 
            // SwitchToWind
            // 
            resources.ApplyResources(this.SwitchToWind, "SwitchToWind");
            this.SwitchToWind.Name = "SwitchToWind";
            this.SwitchToWind.ShowImage = true;
            this.SwitchToWind.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.SwitchToBtn_Click);
            // 
            // SwitchToBanana
            // 
            resources.ApplyResources(this.SwitchToBanana, "SwitchToBanana");
            this.SwitchToBanana.Name = "SwitchToBanana";
            this.SwitchToBanana.ShowImage = true;
            this.SwitchToBanana.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.SwitchToBtn_Click);
            // 
            // SwitchToAliCloudDev
            // 
            resources.ApplyResources(this.SwitchToAliCloudDev, "SwitchToAliCloudDev");
            this.SwitchToAliCloudDev.Name = "SwitchToAliCloudDev";
            this.SwitchToAliCloudDev.ShowImage = true;
            this.SwitchToAliCloudDev.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.SwitchToBtn_Click);
            // 
            // SwitchToHetangEKS
            // 
            resources.ApplyResources(this.SwitchToHetangEKS, "SwitchToHetangEKS");
            this.SwitchToHetangEKS.Name = "SwitchToHetangEKS";
            this.SwitchToHetangEKS.ShowImage = true;
            this.SwitchToHetangEKS.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.SwitchToBtn_Click);
            // 
            // SwitchToChangjiangEKS
            // 
            resources.ApplyResources(this.SwitchToChangjiangEKS, "SwitchToChangjiangEKS");
            this.SwitchToChangjiangEKS.Name = "SwitchToChangjiangEKS";
            this.SwitchToChangjiangEKS.ShowImage = true;
            this.SwitchToChangjiangEKS.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.SwitchToBtn_Click);
            // 
            // SwitchToHuangheEKS
            // 
            resources.ApplyResources(this.SwitchToHuangheEKS, "SwitchToHuangheEKS");
            this.SwitchToHuangheEKS.Name = "SwitchToHuangheEKS";
            this.SwitchToHuangheEKS.ShowImage = true;
            this.SwitchToHuangheEKS.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.SwitchToBtn_Click);
            // 
            // SwitchToGuangcaiEKS
            // 
            resources.ApplyResources(this.SwitchToGuangcaiEKS, "SwitchToGuangcaiEKS");
            this.SwitchToGuangcaiEKS.Name = "SwitchToGuangcaiEKS";
            this.SwitchToGuangcaiEKS.ShowImage = true;
            this.SwitchToGuangcaiEKS.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.SwitchToBtn_Click);
            // 
            // SwitchToGuangcai
            // 
            resources.ApplyResources(this.SwitchToGuangcai, "SwitchToGuangcai");
            this.SwitchToGuangcai.Name = "SwitchToGuangcai";
            this.SwitchToGuangcai.ShowImage = true;
            this.SwitchToGuangcai.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.SwitchToBtn_Click);
            // 
            // SwitchToAliCloud1
            // 
            resources.ApplyResources(this.SwitchToAliCloud1, "SwitchToAliCloud1");
            this.SwitchToAliCloud1.Name = "SwitchToAliCloud1";
            this.SwitchToAliCloud1.ShowImage = true;
            this.SwitchToAliCloud1.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.SwitchToBtn_Click);
            // 
            // SwitchToAliCloud2
            // 
            resources.ApplyResources(this.SwitchToAliCloud2, "SwitchToAliCloud2");
            this.SwitchToAliCloud2.Name = "SwitchToAliCloud2";
            this.SwitchToAliCloud2.ShowImage = true;
            this.SwitchToAliCloud2.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.SwitchToBtn_Click);
            // 
            // SwitchToYudou
            // 
            resources.ApplyResources(this.SwitchToYudou, "SwitchToYudou");
            this.SwitchToYudou.Name = "SwitchToYudou";
            this.SwitchToYudou.ShowImage = true;
            this.SwitchToYudou.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.SwitchToBtn_Click);
            // 
            // ShowEnvBtn
            // 
            this.ShowEnvBtn.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            resources.ApplyResources(this.ShowEnvBtn, "ShowEnvBtn");
            this.ShowEnvBtn.Name = "ShowEnvBtn";
            this.ShowEnvBtn.ShowImage = true;
            this.ShowEnvBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ShowEnvBtn_Click);
            // 
            // loginLabel
            // 
            this.loginLabel.Items.Add(this.loginBtn);
            this.loginLabel.Items.Add(this.avatarBtn);
            this.loginLabel.Items.Add(this.Reconnectbutton);
            resources.ApplyResources(this.loginLabel, "loginLabel");
            this.loginLabel.Name = "loginLabel";
            // 
            // loginBtn
            // 
            this.loginBtn.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            resources.ApplyResources(this.loginBtn, "loginBtn");
            this.loginBtn.Name = "loginBtn";
            this.loginBtn.ShowImage = true;
            this.loginBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.loginBtn_Click);
            // 
            // avatarBtn
            // 
            this.avatarBtn.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.avatarBtn.Items.Add(this.switchUserLoginBtn);
            this.avatarBtn.Items.Add(this.signoutBtn);
            resources.ApplyResources(this.avatarBtn, "avatarBtn");
            this.avatarBtn.Name = "avatarBtn";
            this.avatarBtn.OfficeImageId = "Head";
            this.avatarBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.avatarBtn_Click);
            // 
            // switchUserLoginBtn
            // 
            resources.ApplyResources(this.switchUserLoginBtn, "switchUserLoginBtn");
            this.switchUserLoginBtn.Name = "switchUserLoginBtn";
            this.switchUserLoginBtn.OfficeImageId = "MenuExpandCollapse";
            this.switchUserLoginBtn.ShowImage = true;
            this.switchUserLoginBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.switchloginBtn_Click);
            // 
            // signoutBtn
            // 
            resources.ApplyResources(this.signoutBtn, "signoutBtn");
            this.signoutBtn.Name = "signoutBtn";
            this.signoutBtn.OfficeImageId = "NavForward";
            this.signoutBtn.ShowImage = true;
            this.signoutBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.signoutBtn_Click);
            // 
            // Reconnectbutton
            // 
            this.Reconnectbutton.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            resources.ApplyResources(this.Reconnectbutton, "Reconnectbutton");
            this.Reconnectbutton.Name = "Reconnectbutton";
            this.Reconnectbutton.OfficeImageId = "BusinessFormWizard";
            this.Reconnectbutton.ShowImage = true;
            this.Reconnectbutton.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.Reconnectbutton_Click);
            // 
            // lessonGroup
            // 
            this.lessonGroup.Items.Add(this.rainClassroomBtn);
            this.lessonGroup.Items.Add(this.resumeClassBtn);
            this.lessonGroup.Items.Add(this.showPresentation);
            this.lessonGroup.Items.Add(this.endLesson);
            resources.ApplyResources(this.lessonGroup, "lessonGroup");
            this.lessonGroup.Name = "lessonGroup";
            // 
            // rainClassroomBtn
            // 
            this.rainClassroomBtn.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            resources.ApplyResources(this.rainClassroomBtn, "rainClassroomBtn");
            this.rainClassroomBtn.Name = "rainClassroomBtn";
            this.rainClassroomBtn.ShowImage = true;
            this.rainClassroomBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.rainClassroomBtn_Click);
            // 
            // resumeClassBtn
            // 
            this.resumeClassBtn.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            resources.ApplyResources(this.resumeClassBtn, "resumeClassBtn");
            this.resumeClassBtn.Name = "resumeClassBtn";
            this.resumeClassBtn.ShowImage = true;
            this.resumeClassBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.resumeClassBtn_Click);
            // 
            // showPresentation
            // 
            this.showPresentation.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            resources.ApplyResources(this.showPresentation, "showPresentation");
            this.showPresentation.Name = "showPresentation";
            this.showPresentation.ShowImage = true;
            this.showPresentation.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.showPresentation_Click);
            // 
            // endLesson
            // 
            this.endLesson.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            resources.ApplyResources(this.endLesson, "endLesson");
            this.endLesson.Name = "endLesson";
            this.endLesson.ShowImage = true;
            this.endLesson.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.endLesson_Click);
            // 
            // problemGroup
            // 
            this.problemGroup.Items.Add(this.MultichoiceSingle);
            this.problemGroup.Items.Add(this.MultichoiceMulti);
            this.problemGroup.Items.Add(this.PollingBtn);
            this.problemGroup.Items.Add(this.FillBlankBtn);
            this.problemGroup.Items.Add(this.SubjectiveQuestionBtn);
            this.problemGroup.Items.Add(this.ImportBtn);
            this.problemGroup.Items.Add(this.PublicResourceHubBtn);
            this.problemGroup.Items.Add(this.LibraryBtn);
            resources.ApplyResources(this.problemGroup, "problemGroup");
            this.problemGroup.Name = "problemGroup";
            // 
            // MultichoiceSingle
            // 
            this.MultichoiceSingle.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            resources.ApplyResources(this.MultichoiceSingle, "MultichoiceSingle");
            this.MultichoiceSingle.Name = "MultichoiceSingle";
            this.MultichoiceSingle.ShowImage = true;
            this.MultichoiceSingle.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.MultichoiceSingle_Click);
            // 
            // MultichoiceMulti
            // 
            this.MultichoiceMulti.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            resources.ApplyResources(this.MultichoiceMulti, "MultichoiceMulti");
            this.MultichoiceMulti.Name = "MultichoiceMulti";
            this.MultichoiceMulti.ShowImage = true;
            this.MultichoiceMulti.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.MultichoiceMulti_Click);
            // 
            // PollingBtn
            // 
            this.PollingBtn.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            resources.ApplyResources(this.PollingBtn, "PollingBtn");
            this.PollingBtn.Name = "PollingBtn";
            this.PollingBtn.ShowImage = true;
            this.PollingBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.PollingBtn_Click);
            // 
            // FillBlankBtn
            // 
            this.FillBlankBtn.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            resources.ApplyResources(this.FillBlankBtn, "FillBlankBtn");
            this.FillBlankBtn.Name = "FillBlankBtn";
            this.FillBlankBtn.ShowImage = true;
            this.FillBlankBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.FillBlankBtn_Click);
            // 
            // SubjectiveQuestionBtn
            // 
            this.SubjectiveQuestionBtn.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            resources.ApplyResources(this.SubjectiveQuestionBtn, "SubjectiveQuestionBtn");
            this.SubjectiveQuestionBtn.Name = "SubjectiveQuestionBtn";
            this.SubjectiveQuestionBtn.ShowImage = true;
            this.SubjectiveQuestionBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.SubjectiveQuestionBtn_Click);
            // 
            // ImportBtn
            // 
            this.ImportBtn.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            resources.ApplyResources(this.ImportBtn, "ImportBtn");
            this.ImportBtn.Name = "ImportBtn";
            this.ImportBtn.ShowImage = true;
            this.ImportBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportBtn_Click);
            // 
            // PublicResourceHubBtn
            // 
            this.PublicResourceHubBtn.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            resources.ApplyResources(this.PublicResourceHubBtn, "PublicResourceHubBtn");
            this.PublicResourceHubBtn.Name = "PublicResourceHubBtn";
            this.PublicResourceHubBtn.ShowImage = true;
            this.PublicResourceHubBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.PublicResourceHubBtn_Click);
            // 
            // LibraryBtn
            // 
            this.LibraryBtn.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            resources.ApplyResources(this.LibraryBtn, "LibraryBtn");
            this.LibraryBtn.Name = "LibraryBtn";
            this.LibraryBtn.ShowImage = true;
            this.LibraryBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.LibraryBtn_Click);
            // 
            // aiLessonPlanningWorkspaceGroup
            // 
            this.aiLessonPlanningWorkspaceGroup.Items.Add(this.GenerateQuestionsBtn);
            this.aiLessonPlanningWorkspaceGroup.Items.Add(this.ChangeQuestionBtn);
            this.aiLessonPlanningWorkspaceGroup.Items.Add(this.AIInteractionsBtn);
            this.aiLessonPlanningWorkspaceGroup.Items.Add(this.PrepAssistantBtn);
            this.aiLessonPlanningWorkspaceGroup.Items.Add(this.AIResourcesBtn);
            resources.ApplyResources(this.aiLessonPlanningWorkspaceGroup, "aiLessonPlanningWorkspaceGroup");
            this.aiLessonPlanningWorkspaceGroup.Name = "aiLessonPlanningWorkspaceGroup";
            // 
            // GenerateQuestionsBtn
            // 
            this.GenerateQuestionsBtn.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            resources.ApplyResources(this.GenerateQuestionsBtn, "GenerateQuestionsBtn");
            this.GenerateQuestionsBtn.Name = "GenerateQuestionsBtn";
            this.GenerateQuestionsBtn.ShowImage = true;
            this.GenerateQuestionsBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.GenerateQuestionsBtn_Click);
            // 
            // ChangeQuestionBtn
            // 
            this.ChangeQuestionBtn.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            resources.ApplyResources(this.ChangeQuestionBtn, "ChangeQuestionBtn");
            this.ChangeQuestionBtn.Name = "ChangeQuestionBtn";
            this.ChangeQuestionBtn.ShowImage = true;
            this.ChangeQuestionBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ChangeQuestionBtn_Click);
            // 
            // AIInteractionsBtn
            // 
            this.AIInteractionsBtn.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            resources.ApplyResources(this.AIInteractionsBtn, "AIInteractionsBtn");
            this.AIInteractionsBtn.Name = "AIInteractionsBtn";
            this.AIInteractionsBtn.ShowImage = true;
            this.AIInteractionsBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.AIInteractionsBtn_Click);
            // 
            // PrepAssistantBtn
            // 
            this.PrepAssistantBtn.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            resources.ApplyResources(this.PrepAssistantBtn, "PrepAssistantBtn");
            this.PrepAssistantBtn.Name = "PrepAssistantBtn";
            this.PrepAssistantBtn.ShowImage = true;
            this.PrepAssistantBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.PrepAssistantBtn_Click);
            // 
            // AIResourcesBtn
            // 
            this.AIResourcesBtn.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            resources.ApplyResources(this.AIResourcesBtn, "AIResourcesBtn");
            this.AIResourcesBtn.Name = "AIResourcesBtn";
            this.AIResourcesBtn.ShowImage = true;
            this.AIResourcesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.AIResourcesBtn_Click);
            // 
            // resourcesGroup
            // 
            this.resourcesGroup.Items.Add(this.newPaper);
            this.resourcesGroup.Items.Add(this.newPreview);
            this.resourcesGroup.Items.Add(this.xtVideoBtn);
            this.resourcesGroup.Items.Add(this.webVideo);
            this.resourcesGroup.Items.Add(this.UploadBtn);
            this.resourcesGroup.Items.Add(this.shareButton);
            this.resourcesGroup.Items.Add(this.RainCourseBtn);
            resources.ApplyResources(this.resourcesGroup, "resourcesGroup");
            this.resourcesGroup.Name = "resourcesGroup";
            // 
            // newPaper
            // 
            this.newPaper.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.newPaper.Items.Add(this.localPaper);
            this.newPaper.Items.Add(this.webPaper);
            resources.ApplyResources(this.newPaper, "newPaper");
            this.newPaper.Name = "newPaper";
            this.newPaper.ShowImage = true;
            // 
            // localPaper
            // 
            resources.ApplyResources(this.localPaper, "localPaper");
            this.localPaper.Name = "localPaper";
            this.localPaper.ShowImage = true;
            this.localPaper.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.newPaper_Click);
            // 
            // webPaper
            // 
            resources.ApplyResources(this.webPaper, "webPaper");
            this.webPaper.Name = "webPaper";
            this.webPaper.ShowImage = true;
            this.webPaper.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.newWebPaper_Click);
            // 
            // newPreview
            // 
            this.newPreview.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            resources.ApplyResources(this.newPreview, "newPreview");
            this.newPreview.Name = "newPreview";
            this.newPreview.ShowImage = true;
            this.newPreview.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.newPreview_Click);
            // 
            // xtVideoBtn
            // 
            this.xtVideoBtn.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            resources.ApplyResources(this.xtVideoBtn, "xtVideoBtn");
            this.xtVideoBtn.Name = "xtVideoBtn";
            this.xtVideoBtn.ShowImage = true;
            this.xtVideoBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.xtVideoBtn_Click);
            // 
            // webVideo
            // 
            this.webVideo.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            resources.ApplyResources(this.webVideo, "webVideo");
            this.webVideo.Name = "webVideo";
            this.webVideo.ShowImage = true;
            this.webVideo.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.webVideo_Click);
            // 
            // UploadBtn
            // 
            this.UploadBtn.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            resources.ApplyResources(this.UploadBtn, "UploadBtn");
            this.UploadBtn.Name = "UploadBtn";
            this.UploadBtn.ShowImage = true;
            this.UploadBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.UploadBtn_Click);
            // 
            // shareButton
            // 
            this.shareButton.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            resources.ApplyResources(this.shareButton, "shareButton");
            this.shareButton.Name = "shareButton";
            this.shareButton.OfficeImageId = "BlogPublish";
            this.shareButton.ShowImage = true;
            this.shareButton.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.shareButton_Click);
            // 
            // RainCourseBtn
            // 
            this.RainCourseBtn.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            resources.ApplyResources(this.RainCourseBtn, "RainCourseBtn");
            this.RainCourseBtn.Name = "RainCourseBtn";
            this.RainCourseBtn.ShowImage = true;
            this.RainCourseBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.RainCourseBtn_Click);
            // 
            // versionGroup
            // 
            this.versionGroup.Items.Add(this.SettingBtn);
            this.versionGroup.Items.Add(this.FuncWizardBtn);
            this.versionGroup.Items.Add(this.HelpBtn);
            this.versionGroup.Items.Add(this.PromptBtn);
            this.versionGroup.Items.Add(this.AboutBtn);
            resources.ApplyResources(this.versionGroup, "versionGroup");
            this.versionGroup.Name = "versionGroup";
            // 
            // SettingBtn
            // 
            this.SettingBtn.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            resources.ApplyResources(this.SettingBtn, "SettingBtn");
            this.SettingBtn.Name = "SettingBtn";
            this.SettingBtn.ShowImage = true;
            this.SettingBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.SettingBtn_Click);
            // 
            // FuncWizardBtn
            // 
            this.FuncWizardBtn.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            resources.ApplyResources(this.FuncWizardBtn, "FuncWizardBtn");
            this.FuncWizardBtn.Name = "FuncWizardBtn";
            this.FuncWizardBtn.ShowImage = true;
            this.FuncWizardBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.FuncWizardBtn_Click);
            // 
            // HelpBtn
            // 
            this.HelpBtn.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            resources.ApplyResources(this.HelpBtn, "HelpBtn");
            this.HelpBtn.Name = "HelpBtn";
            this.HelpBtn.ShowImage = true;
            this.HelpBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.HelpBtn_Click);
            // 
            // PromptBtn
            // 
            this.PromptBtn.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            resources.ApplyResources(this.PromptBtn, "PromptBtn");
            this.PromptBtn.Name = "PromptBtn";
            this.PromptBtn.ShowImage = true;
            this.PromptBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.PromptBtn_Click);
            // 
            // AboutBtn
            // 
            this.AboutBtn.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            resources.ApplyResources(this.AboutBtn, "AboutBtn");
            this.AboutBtn.Name = "AboutBtn";
            this.AboutBtn.ShowImage = true;
            this.AboutBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.AboutBtn_Click);
            // 
            // debugGroup
            // 
            this.debugGroup.Items.Add(this.button_ConvertToRainCourseware);
            this.debugGroup.Items.Add(this.button1);
            resources.ApplyResources(this.debugGroup, "debugGroup");
            this.debugGroup.Name = "debugGroup";
            // 
            // button_ConvertToRainCourseware
            // 
            this.button_ConvertToRainCourseware.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            resources.ApplyResources(this.button_ConvertToRainCourseware, "button_ConvertToRainCourseware");
            this.button_ConvertToRainCourseware.Name = "button_ConvertToRainCourseware";
            this.button_ConvertToRainCourseware.ShowImage = true;
            this.button_ConvertToRainCourseware.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.button_ConvertToRainCourseware_Click);
            // 
            // button1
            // 
            this.button1.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.ShowImage = true;
            this.button1.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.Test01_OnClick);
            // 
            // RainRibbon
            // 
            this.Name = "RainRibbon";
            this.RibbonType = "Microsoft.PowerPoint.Presentation";
            this.Tabs.Add(this.blTab);
            this.Close += new System.EventHandler(this.RainRibbon_Close);
            this.Load += new Microsoft.Office.Tools.Ribbon.RibbonUIEventHandler(this.RainRibbon_Load);
            this.blTab.ResumeLayout(false);
            this.blTab.PerformLayout();
            this.environmentGroup.ResumeLayout(false);
            this.environmentGroup.PerformLayout();
            this.loginLabel.ResumeLayout(false);
            this.loginLabel.PerformLayout();
            this.lessonGroup.ResumeLayout(false);
            this.lessonGroup.PerformLayout();
            this.problemGroup.ResumeLayout(false);
            this.problemGroup.PerformLayout();
            this.aiLessonPlanningWorkspaceGroup.ResumeLayout(false);
            this.aiLessonPlanningWorkspaceGroup.PerformLayout();
            this.resourcesGroup.ResumeLayout(false);
            this.resourcesGroup.PerformLayout();
            this.versionGroup.ResumeLayout(false);
            this.versionGroup.PerformLayout();
            this.debugGroup.ResumeLayout(false);
            this.debugGroup.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
