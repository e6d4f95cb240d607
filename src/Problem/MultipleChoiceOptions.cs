using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Shape = Microsoft.Office.Interop.PowerPoint.Shape;

namespace Rain.Problem
{
    /// <summary>
    /// The two choice editors are hosted in groupPanel, a scrolling viewport inside panel_Options,
    /// and the polling, short answer and fill-blank editors in mainPanel. Each child editor is
    /// created once in the constructor and reused for every later problem; only its Problem
    /// changes.
    /// </summary>
    public class MultipleChoiceOptions : UserControl
    {
        #region Private Fields
        /// <summary>
        /// Backing field for Problem, null until the first assignment. UpdatePanelControls,
        /// UpdatePanel and the change handlers read its TypeTag, Score and remark members directly,
        /// so they assume a problem has been bound.
        /// </summary>
        private RainProblem _problem;

        /// <summary>
        /// These child instances, their fonts and their event subscriptions last for the life of
        /// this control; rebinding only hands them a new problem.
        /// </summary>
        private MultiChoiceSPanel singleAnswerPanel;
        private MultiChoiceMPanel multiAnswerPanel;
        private PollingOptions pollingOptionsControl;
        private SubjectiveQuestionControl subjectiveQuestionControl;
        private FillBlankControl fillBlankControl;

        // 承载 MC 选项面板容器
        private System.Windows.Forms.Panel singleAnswerPanelContainer;
        /// <summary>
        /// Each container is an AutoSize GrowAndShrink panel holding one child at (0,0), so it
        /// takes that child's size; the SizeChanged handlers below also copy the child's size onto
        /// it directly.
        /// </summary>
        private System.Windows.Forms.Panel multiAnswerPanelContainer;
        // 承载 Polling 选项面板的容器
        private System.Windows.Forms.Panel pollingOptionsControlContainer;
        // 承载 SQ 控件的容器
        private System.Windows.Forms.Panel subjectiveQuestionControlContainer;
        // 承载 FillBlank 控件的容器
        private System.Windows.Forms.Panel fillBlankControlContainer;
        #endregion

        #region Internal Fields
        /// <summary>
        /// 题目设置面板始终产生变化的间距
        /// </summary>
        internal const int RADIO_LEFT = 3;
        internal const int RADIO_GAP = 40;
        internal const int RADIO_TOP = 3;
        internal const int RADIO_WIDTH = 34;
        internal const int RADIO_HEIGHT = 21;
        internal const int INTERVAL = 4;
        /// <summary>
        /// Base options viewport size at a height scale of 1; ResizeChildren multiplies both by the
        /// scale and truncates, so at 1.5 the viewport is 300 by 187.
        /// </summary>
        internal const int OPTIONSPANEL_WIDTH = 200;
        internal const int OPTIONSPANEL_HEIGHT = 125;
        internal const int REMARKPANEL_HEIGHT = 110;
        /// <summary>
        /// Room kept beside the choice editor for groupPanel's vertical scroll bar, scaled the same
        /// way: at 1.25 it reserves 25 pixels.
        /// </summary>
        internal const int SCROLL_WIDTH = 20;
        /// <summary>
        /// ComboBox_ScoreMode 控件项目编号 - 严格评分
        /// </summary>
        private const int SCOREMODEINDEX_STRICT = 0;
        /// <summary>
        /// ComboBox_ScoreMode 控件项目编号 - 允许半选对
        /// </summary>
        private const int SCOREMODEINDEX_HALFALLOWED = 1;
        /// <summary>
        /// ComboBox_SwitchProblemType 控件项目编号 - 单选题
        /// </summary>
        private const int MCTYPEINDEX_SA = 0;
        /// <summary>
        /// ComboBox_SwitchProblemType 控件项目编号 - 多选题
        /// </summary>
        private const int MCTYPEINDEX_MA = 1;
        /// <summary>
        /// ComboBox_SwitchProblemType 控件项目编号 - 投票题
        /// </summary>
        private const int MCTYPEINDEX_POLL = 2;
        #endregion

        #region Internal Properties
        /// <summary>
        /// 获取/设置绑定的题目对象
        /// </summary>
        public RainProblem Problem
        {
            get => _problem;
            // Assigning runs the whole refresh, so it is also how the rest of the class forces a
            // relayout: ResizePanel and ApplyResources assign the current problem again. The value
            // must not be null, because UpdatePanelControls and the switch below read its TypeTag
            // at once.
            set
            {
                // 若 switchType 为 false 则说明切换的题目类型相同，在切换题目时不必
                // 再次移除容器中的所有控件
                bool switchType = true;
                // 若是在题目间切换，且两个题型相同则
                // 判断是否需要更新该控件样式
                if (_problem != null && value != null
                    && _problem.TypeTag == value.TypeTag)
                {
                    // Same TypeTag, e.g. moving from one single-answer slide to another: the
                    // single-answer container stays in groupPanel, and only the child's Problem,
                    // the sizes and the values are refreshed.
                    switchType = false;
                }
                _problem = value;
                UpdatePanelControls(switchType);
                // One scale is read here and passed to every resize helper below, so all nested
                // panels are measured with the same factor.
                double heightScale = Utils.GetHeightScale_Real();
                // 切换 Panel，并更新控件的大小
                switch (_problem.TypeTag)
                {
                    // 单选题 
                    case "MultipleChoice":
                        singleAnswerPanel.Problem = this._problem as MultipleChoiceSA;
                        // Setting SelectedIndex raises
                        // comboBox_SwitchProblemType_SelectedIndexChanged. That handler returns
                        // without converting anything, because the bound problem's TypeTag already
                        // matches the chosen entry.
                        if (comboBox_SwitchProblemType.SelectedIndex != MCTYPEINDEX_SA)
                        {
                            comboBox_SwitchProblemType.SelectedIndex = MCTYPEINDEX_SA;
                        }
                        // False collapses the half-score pane of the score area; only the
                        // multiple-answer branch below passes true.
                        ResizeChildren(heightScale, false, singleAnswerPanel);
                        // True keeps the type-switch strip visible, because single answer,
                        // multiple answer and polling are the three entries of the type combo box.
                        ResizeContainer(true);
                        break;
                    // 多选题
                    case "MultipleChoiceMA":
                        multiAnswerPanel.Problem = this._problem as MultipleChoiceMA;
                        if (comboBox_SwitchProblemType.SelectedIndex != MCTYPEINDEX_MA)
                        {
                            comboBox_SwitchProblemType.SelectedIndex = MCTYPEINDEX_MA;
                        }
                        ResizeChildren(heightScale, true, multiAnswerPanel);
                        ResizeContainer(true);
                        break;
                    // 投票题
                    case "Polling":
                        // Polling shows no score, options or remark area, so the child is sized
                        // first and mainPanel, then panel_ProblemSettings, take its measured width
                        // and height.
                        pollingOptionsControl.ResizeChildren(heightScale);
                        if (mainPanel.Height != pollingOptionsControl.Height)
                        {
                            mainPanel.Height = pollingOptionsControl.Height;
                        }
                        if (mainPanel.Width != pollingOptionsControl.Width)
                        {
                            mainPanel.Width = pollingOptionsControl.Width;
                        }
                        pollingOptionsControl.Problem = this._problem as Polling;
                        if (comboBox_SwitchProblemType.SelectedIndex != MCTYPEINDEX_POLL)
                        {
                            comboBox_SwitchProblemType.SelectedIndex = MCTYPEINDEX_POLL;
                        }
                        if (panel_ProblemSettings.Width != mainPanel.Width)
                        {
                            panel_ProblemSettings.Width = mainPanel.Width;
                        }
                        if (panel_ProblemSettings.Height != mainPanel.Height)
                        {
                            panel_ProblemSettings.Height = mainPanel.Height;
                        }
                        ResizeContainer(true);
                        break;
                    // 主观题
                    case "ShortAnswer":
                        {
                            // Short answer collapses the half-score pane. The settings width is
                            // the widest of the score area, the child and the remark panel: 120,
                            // 260 and 200 give 260.
                            ResizeScoreContainer(heightScale, false);
                            int scoreContainerWidth = splitContainer_Score.Width;
                            // The child reports two values through out parameters, and they are
                            // passed on to ResizeRemarkPanel as its top and its maxHeight, in that
                            // order.
                            subjectiveQuestionControl.ResizeChildren(
                                heightScale,
                                out int remarkContainerWidth,
                                out int remarkContainerTop);
                            if (mainPanel.Height != subjectiveQuestionControl.Height)
                            {
                                mainPanel.Height = subjectiveQuestionControl.Height;
                            }
                            if (mainPanel.Width != subjectiveQuestionControl.Width)
                            {
                                mainPanel.Width = subjectiveQuestionControl.Width;
                            }
                            if (mainPanel.Width > scoreContainerWidth)
                            {
                                scoreContainerWidth = mainPanel.Width;
                            }
                            ResizeRemarkPanel(heightScale, remarkContainerWidth, remarkContainerTop);
                            if (AddRemarkPanel.Width > scoreContainerWidth)
                            {
                                scoreContainerWidth = AddRemarkPanel.Width;
                            }
                            // Here the problem is bound after the sizes are measured, while the
                            // fill-blank branch binds before measuring.
                            subjectiveQuestionControl.Problem = this._problem as SubjectiveQuestion;
                            if (panel_ProblemSettings.Width != scoreContainerWidth)
                            {
                                panel_ProblemSettings.Width = scoreContainerWidth;
                            }
                            if (panel_ProblemSettings.Height != mainPanel.Height)
                            {
                                // Here the settings height follows mainPanel, while the choice and
                                // fill-blank paths use the bottom of the remark panel.
                                panel_ProblemSettings.Height = mainPanel.Height;
                            }
                            // False collapses the type-switch strip, since short answer and fill
                            // blank are not entries of the type combo box.
                            ResizeContainer(false);
                            break;
                        }
                    case "FillBlank":
                        {
                            // The fill-blank child gets its problem before ResizeChildren, so the
                            // size it reports is taken with the new problem bound.
                            fillBlankControl.Problem = this._problem as FillBlank;
                            // UpdatePanelControls hides the score area for fill blank, but its
                            // width still seeds the running maximum below.
                            ResizeScoreContainer(heightScale, false);
                            int scoreContainerWidth = splitContainer_Score.Width;
                            fillBlankControl.ResizeChildren(
                                heightScale,
                                out int remarkContainerWidth,
                                out int remarkContainerTop);
                            if (mainPanel.Height != fillBlankControl.Height)
                            {
                                mainPanel.Height = fillBlankControl.Height;
                            }
                            if (mainPanel.Width != fillBlankControl.Width)
                            {
                                mainPanel.Width = fillBlankControl.Width;
                            }
                            if (mainPanel.Width > scoreContainerWidth)
                            {
                                scoreContainerWidth = mainPanel.Width;
                            }
                            // Only the top is given, so maxHeight keeps its default of -1 and the
                            // remark panel's height is not capped.
                            ResizeRemarkPanel(heightScale, remarkContainerWidth);
                            if (AddRemarkPanel.Width > scoreContainerWidth)
                            {
                                scoreContainerWidth = AddRemarkPanel.Width;
                            }
                            if (panel_ProblemSettings.Width != scoreContainerWidth)
                            {
                                panel_ProblemSettings.Width = scoreContainerWidth;
                            }
                            if (panel_ProblemSettings.Height != AddRemarkPanel.Bottom)
                            {
                                panel_ProblemSettings.Height = AddRemarkPanel.Bottom;
                            }
                            ResizeContainer(false);
                            break;
                        }
                }

                // Values are copied last, after UpdatePanelControls has set which sections are
                // visible, because UpdatePanel only fills the score and remark controls that are
                // visible.
                UpdatePanel();
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Creates the five child editors and their containers but binds no problem. The score mode
        /// is set to strict without raising its handler, and the type combo box receives its three
        /// entries.
        /// </summary>
        public MultipleChoiceOptions()
        {
            InitializeComponent();
            // The initial choice editor size scales with the screen: at a scale of 1.25, basesize
            // is 200 and each choice panel starts at 200 by 150.
            int basesize = (int)(160.0 * Utils.GetHeightScale_Real());
            // 单选选项的交互面板
            singleAnswerPanel = new MultiChoiceSPanel();
            singleAnswerPanel.Font = this.Font;
            singleAnswerPanel.Size = new System.Drawing.Size(basesize, basesize * 3 / 4);
            singleAnswerPanel.Location = new System.Drawing.Point(0, 0);
            // The choice editors call back into DoAfterChildUpgraded when their options and button
            // move. That method repositions label_DeleteOpt under the options and can scroll the
            // viewport to the last option.
            singleAnswerPanel.AfterOptionsAndButtonMoved += DoAfterChildUpgraded;
            singleAnswerPanelContainer = new System.Windows.Forms.Panel();
            singleAnswerPanelContainer.Location = new System.Drawing.Point(0, 0);
            singleAnswerPanelContainer.AutoScroll = false;
            singleAnswerPanelContainer.AutoSize = true;
            singleAnswerPanelContainer.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            singleAnswerPanelContainer.Controls.Add(singleAnswerPanel);
            // 多选选项的交互面板
            multiAnswerPanel = new MultiChoiceMPanel();
            multiAnswerPanel.Font = this.Font;
            multiAnswerPanel.Size = new System.Drawing.Size(basesize, basesize * 3 / 4);
            multiAnswerPanel.Location = new System.Drawing.Point(0, 0);
            multiAnswerPanel.AfterOptionsAndButtonMoved += DoAfterChildUpgraded;
            multiAnswerPanelContainer = new System.Windows.Forms.Panel();
            multiAnswerPanelContainer.Location = new System.Drawing.Point(0, 0);
            multiAnswerPanelContainer.AutoScroll = false;
            multiAnswerPanelContainer.AutoSize = true;
            multiAnswerPanelContainer.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            multiAnswerPanelContainer.Controls.Add(multiAnswerPanel);
            // 投票选项的交互面板
            pollingOptionsControl = new PollingOptions();
            pollingOptionsControl.Location = new System.Drawing.Point(0, 0);
            pollingOptionsControlContainer = new System.Windows.Forms.Panel();
            pollingOptionsControlContainer.Location = new System.Drawing.Point(0, 0);
            pollingOptionsControlContainer.AutoScroll = false;
            pollingOptionsControlContainer.AutoSize = true;
            pollingOptionsControlContainer.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            pollingOptionsControlContainer.Controls.Add(pollingOptionsControl);
            // 主观题的交互面板
            subjectiveQuestionControl = new SubjectiveQuestionControl();
            subjectiveQuestionControl.Location = new System.Drawing.Point(0, 0);
            subjectiveQuestionControlContainer = new System.Windows.Forms.Panel();
            subjectiveQuestionControlContainer.Location = new System.Drawing.Point(0, 0);
            subjectiveQuestionControlContainer.AutoScroll = false;
            subjectiveQuestionControlContainer.AutoSize = true;
            subjectiveQuestionControlContainer.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            subjectiveQuestionControlContainer.Controls.Add(subjectiveQuestionControl);
            // 填空题的交互面板
            fillBlankControl = new FillBlankControl();
            fillBlankControl.Location = new System.Drawing.Point(0, 0);
            fillBlankControl.SetParent(this);
            fillBlankControlContainer = new System.Windows.Forms.Panel();
            fillBlankControlContainer.Location = new System.Drawing.Point(0, 0);
            fillBlankControlContainer.AutoScroll = false;
            fillBlankControlContainer.AutoSize = true;
            fillBlankControlContainer.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            fillBlankControlContainer.Controls.Add(fillBlankControl);

            // Wheel input over the score boxes and the type combo box is swallowed, so scrolling
            // the pane does not change a score or start a type conversion.
            numericUpDown_Score.MouseWheel += DisableMouseWheel;
            numericUpDown_HalfScore.MouseWheel += DisableMouseWheel;
            // 阻止在 comboBox 上滚动以及键盘输入
            comboBox_SwitchProblemType.MouseWheel += DisableMouseWheel;
            // Arrow keys on the type combo box would change the selection and so trigger a
            // conversion, so every key press on it is marked handled.
            comboBox_SwitchProblemType.KeyDown += DisableKeyDown;

            // 初始化评分模式
            comboBox_ScoreMode.SelectedIndexChanged -= comboBox_ScoreMode_SelectedIndexChanged;
            // Strict mode is chosen so that SetHalfScoreUI takes the branch that hides the
            // half-score controls and does not read Problem, which is still null at this point.
            comboBox_ScoreMode.SelectedIndex = SCOREMODEINDEX_STRICT;
            SetHalfScoreUI();
            // The handler is attached again only after the mode is set. The three type entries
            // added next must stay in the order of MCTYPEINDEX_SA, MCTYPEINDEX_MA and
            // MCTYPEINDEX_POLL, because the selected index alone decides the conversion target.
            comboBox_ScoreMode.SelectedIndexChanged += comboBox_ScoreMode_SelectedIndexChanged;
            // 初始换切换选项的控件
            comboBox_SwitchProblemType.Items.Add(RainData.Properties.Resources.String_RAINPROBLEM_TYPE_MULTIPLECHOICESA_TEXT);
            comboBox_SwitchProblemType.Items.Add(RainData.Properties.Resources.String_RAINPROBLEM_TYPE_MULTIPLECHOICEMA_TEXT);
            comboBox_SwitchProblemType.Items.Add(RainData.Properties.Resources.String_RAINPROBLEM_TYPE_POLLING);
        }

        /// <summary>
        /// Each of these five handlers copies a child editor's size onto its wrapping container.
        /// </summary>
        private void FillBlankControl_SizeChanged(object sender, EventArgs e)
        {
            fillBlankControlContainer.Size = fillBlankControl.Size;
        }

        private void SubjectiveQuestionControl_SizeChanged(object sender, EventArgs e)
        {
            subjectiveQuestionControlContainer.Size = subjectiveQuestionControl.Size;
        }
        private void PollingOptionsControl_SizeChanged(object sender, EventArgs e)
        {
            pollingOptionsControlContainer.Size = pollingOptionsControl.Size;
        }
        private void MultiAnswerPanel_SizeChanged(object sender, EventArgs e)
        {
            multiAnswerPanelContainer.Size = multiAnswerPanel.Size;
        }
        private void SingleAnswerPanel_SizeChanged(object sender, EventArgs e)
        {
            singleAnswerPanelContainer.Size = singleAnswerPanel.Size;
        }

        /// <summary>
        /// Re-applies the current culture's resources to every designer control while keeping
        /// runtime state. For each control it saves Visible, Checked, collapse flags, Value,
        /// Maximum or SelectedIndex, applies the resources (which reset those to designer values),
        /// and restores what changed. Layout of all nested panels is suspended first and resumed at
        /// the end, so the controls are laid out once.
        /// </summary>
        internal void ApplyResources()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MultipleChoiceOptions));
            System.Globalization.CultureInfo cultureInfo = Rain.ResourcesManager.CurrentResourcesCulture;
            groupPanel.SuspendLayout();
            mainPanel.SuspendLayout();
            panel_ProblemSettings.SuspendLayout();
            AddRemarkPanel.SuspendLayout();
            Remark_panel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(splitContainer_Score)).BeginInit();
            splitContainer_Score.Panel1.SuspendLayout();
            splitContainer_Score.Panel2.SuspendLayout();
            splitContainer_Score.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(numericUpDown_Score)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(numericUpDown_HalfScore)).BeginInit();
            panel_Options.SuspendLayout();
            panel_ProblemType.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(splitContainer)).BeginInit();
            splitContainer.Panel1.SuspendLayout();
            splitContainer.Panel2.SuspendLayout();
            splitContainer.SuspendLayout();
            SuspendLayout();
            // Child editors are re-localized only once they report Loaded.
            if (pollingOptionsControl != null && pollingOptionsControl.Loaded)
            {
                pollingOptionsControl.ApplyResources();
            }
            if (subjectiveQuestionControl != null && subjectiveQuestionControl.Loaded)
            {
                subjectiveQuestionControl.ApplyResources();
            }
            if (fillBlankControl != null && fillBlankControl.Loaded)
            {
                fillBlankControl.ApplyResources();
            }
            resources.ApplyResources(panel_ProblemSettings, "panel_ProblemSettings", cultureInfo);
            // Visibility here is set at run time per problem type, so it is captured before the
            // resource values overwrite it and written back afterwards.
            bool value = AddRemarkPanel.Visible;
            resources.ApplyResources(AddRemarkPanel, "AddRemarkPanel", cultureInfo);
            if (AddRemarkPanel.Visible != value) AddRemarkPanel.Visible = value;
            value = RemarkTip_label.Visible;
            resources.ApplyResources(RemarkTip_label, "RemarkTip_label", cultureInfo);
            if (RemarkTip_label.Visible != value) RemarkTip_label.Visible = value;
            value = Remark_panel.Visible;
            resources.ApplyResources(Remark_panel, "Remark_panel", cultureInfo);
            if (Remark_panel.Visible != value) Remark_panel.Visible = value;
            value = RemarkTextBox.Visible;
            resources.ApplyResources(RemarkTextBox, "RemarkTextBox", cultureInfo);
            if (RemarkTextBox.Visible != value) RemarkTextBox.Visible = value;
            value = Remark_checkBox.Visible;
            bool value_checked = Remark_checkBox.Checked;
            resources.ApplyResources(Remark_checkBox, "Remark_checkBox", cultureInfo);
            if (Remark_checkBox.Visible != value) Remark_checkBox.Visible = value;
            if (Remark_checkBox.Checked != value_checked) Remark_checkBox.Checked = value_checked;
            value = splitContainer_Score.Visible;
            bool value_panel2collapsed = splitContainer_Score.Panel2Collapsed;
            resources.ApplyResources(splitContainer_Score, "splitContainer_Score", cultureInfo);
            if (splitContainer_Score.Visible != value) splitContainer_Score.Visible = value;
            if (splitContainer_Score.Panel2Collapsed != value_panel2collapsed) splitContainer_Score.Panel2Collapsed = value_panel2collapsed;
            value = panel_Options.Visible;
            resources.ApplyResources(panel_Options, "panel_Options", cultureInfo);
            if (panel_Options.Visible = value)
            {
                panel_Options.Visible = value;
            }
            resources.ApplyResources(label_DeleteOpt, "label_DeleteOpt", cultureInfo);
            // The hosted containers are copied to a list, the panel's resources are applied, and
            // then the panel is cleared and the same children are added back in their saved order.
            System.Collections.Generic.List<Control> list = new System.Collections.Generic.List<Control>();
            if (groupPanel.Controls.Count > 0)
            {
                foreach (Control element in groupPanel.Controls)
                {
                    list.Add(element);
                }
            }
            resources.ApplyResources(groupPanel, "groupPanel", cultureInfo);
            if (list.Count > 0)
            {
                groupPanel.Controls.Clear();
                foreach (Control element in list)
                {
                    groupPanel.Controls.Add(element);
                }
            }
            resources.ApplyResources(problemLabel, "problemLabel", cultureInfo);
            list.Clear();
            if (mainPanel.Controls.Count > 0)
            {
                foreach (Control element in mainPanel.Controls)
                {
                    list.Add(element);
                }
            }
            resources.ApplyResources(mainPanel, "mainPanel", cultureInfo);
            if (list.Count > 0)
            {
                mainPanel.Controls.Clear();
                foreach (Control element in list)
                {
                    mainPanel.Controls.Add(element);
                }
            }
            resources.ApplyResources(panel_ProblemType, "panel_ProblemType", cultureInfo);
            // The selected index is saved first. When three items exist, their texts are replaced
            // in place, so the indices keep matching the MCTYPEINDEX constants. The handler is
            // detached so that restoring the selection cannot start a conversion.
            int value_switchpType = comboBox_SwitchProblemType.SelectedIndex;
            resources.ApplyResources(comboBox_SwitchProblemType, "comboBox_SwitchProblemType", cultureInfo);
            comboBox_SwitchProblemType.SelectedIndexChanged -= new System.EventHandler(comboBox_SwitchProblemType_SelectedIndexChanged);
            if (comboBox_SwitchProblemType.Items.Count > 2)
            {
                comboBox_SwitchProblemType.Items[0] = RainData.Properties.Resources.String_RAINPROBLEM_TYPE_MULTIPLECHOICESA_TEXT;
                comboBox_SwitchProblemType.Items[1] = RainData.Properties.Resources.String_RAINPROBLEM_TYPE_MULTIPLECHOICEMA_TEXT;
                comboBox_SwitchProblemType.Items[2] = RainData.Properties.Resources.String_RAINPROBLEM_TYPE_POLLING;
            }
            else
            {
                comboBox_SwitchProblemType.Items.Clear();
                comboBox_SwitchProblemType.Items.Add(RainData.Properties.Resources.String_RAINPROBLEM_TYPE_MULTIPLECHOICESA_TEXT);
                comboBox_SwitchProblemType.Items.Add(RainData.Properties.Resources.String_RAINPROBLEM_TYPE_MULTIPLECHOICEMA_TEXT);
                comboBox_SwitchProblemType.Items.Add(RainData.Properties.Resources.String_RAINPROBLEM_TYPE_POLLING);
            }
            if (comboBox_SwitchProblemType.SelectedIndex != value_switchpType) comboBox_SwitchProblemType.SelectedIndex = value_switchpType;
            comboBox_SwitchProblemType.SelectedIndexChanged += new System.EventHandler(comboBox_SwitchProblemType_SelectedIndexChanged);
            resources.ApplyResources(label_SwitchProblemType, "label_SwitchProblemType", cultureInfo);
            value_panel2collapsed = splitContainer.Panel1Collapsed;
            resources.ApplyResources(splitContainer, "splitContainer", cultureInfo);
            if (splitContainer.Panel1Collapsed != value_panel2collapsed) splitContainer.Panel1Collapsed = value_panel2collapsed;
            // The score is restored with its handler detached, so re-localizing never writes back
            // into Problem.Score or refreshes the tip.
            decimal value_numeric = numericUpDown_Score.Value;
            resources.ApplyResources(numericUpDown_Score, "numericUpDown_Score", cultureInfo);
            if (numericUpDown_Score.Value != value_numeric)
            {
                numericUpDown_Score.ValueChanged -= new System.EventHandler(numericUpDown_Score_ValueChanged);
                numericUpDown_Score.Value = value_numeric;
                numericUpDown_Score.ValueChanged += new System.EventHandler(numericUpDown_Score_ValueChanged);
            }
            resources.ApplyResources(scoreLabel, "scoreLabel", cultureInfo);
            value = numericUpDown_HalfScore.Visible;
            value_numeric = numericUpDown_HalfScore.Value;
            // Maximum is captured and restored before Value, because NumericUpDown throws when
            // Value is set above the current Maximum.
            decimal value_numeric_max = numericUpDown_HalfScore.Maximum;
            resources.ApplyResources(numericUpDown_HalfScore, "numericUpDown_HalfScore", cultureInfo);
            if (numericUpDown_HalfScore.Visible != value) numericUpDown_HalfScore.Visible = value;
            if (numericUpDown_HalfScore.Value != value_numeric || numericUpDown_HalfScore.Maximum != value_numeric_max)
            {
                numericUpDown_HalfScore.ValueChanged -= new System.EventHandler(numericUpDown_HalfScore_ValueChanged);
                numericUpDown_HalfScore.Maximum = value_numeric_max;
                numericUpDown_HalfScore.Value = value_numeric;
                numericUpDown_HalfScore.ValueChanged += new System.EventHandler(numericUpDown_HalfScore_ValueChanged);
            }
            value = label_HalfScore_Unit.Visible;
            resources.ApplyResources(label_HalfScore_Unit, "label_HalfScore_Unit", cultureInfo);
            if (label_HalfScore_Unit.Visible != value) label_HalfScore_Unit.Visible = value;
            value = label_HalfScore.Visible;
            resources.ApplyResources(label_HalfScore, "label_HalfScore", cultureInfo);
            if (label_HalfScore.Visible != value) label_HalfScore.Visible = value;
            // The score mode index is saved in the reused local. With the handler detached,
            // restoring it cannot show the first-time confirmation dialog.
            value_switchpType = comboBox_ScoreMode.SelectedIndex;
            resources.ApplyResources(comboBox_ScoreMode, "comboBox_ScoreMode", cultureInfo);
            comboBox_ScoreMode.SelectedIndexChanged -= new System.EventHandler(comboBox_ScoreMode_SelectedIndexChanged);
            if (comboBox_ScoreMode.Items.Count == 2)
            {
                comboBox_ScoreMode.Items[0] = resources.GetString("comboBox_ScoreMode.Items", cultureInfo);
                comboBox_ScoreMode.Items[1] = resources.GetString("comboBox_ScoreMode.Items1", cultureInfo);
            }
            else
            {
                comboBox_ScoreMode.Items.Clear();
                comboBox_ScoreMode.Items.Add(resources.GetString("comboBox_ScoreMode.Items", cultureInfo));
                comboBox_ScoreMode.Items.Add(resources.GetString("comboBox_ScoreMode.Items1", cultureInfo));
            }
            if (comboBox_ScoreMode.SelectedIndex != value_switchpType) comboBox_ScoreMode.SelectedIndex = value_switchpType;
            comboBox_ScoreMode.SelectedIndexChanged += new System.EventHandler(comboBox_ScoreMode_SelectedIndexChanged);
            resources.ApplyResources(label_ScoreModeTip, "label_ScoreModeTip", cultureInfo);
            resources.ApplyResources(label_ScoreMode, "label_ScoreMode", cultureInfo);
            resources.ApplyResources(ScrollRemarkLabel, "ScrollRemarkLabel", cultureInfo);
            resources.ApplyResources(this, "$this", cultureInfo);
            // The choice editors take this control's font again, since the resources for $this may
            // have changed it.
            singleAnswerPanel.Font = this.Font;
            multiAnswerPanel.Font = this.Font;
            groupPanel.ResumeLayout(false);
            groupPanel.PerformLayout();
            mainPanel.ResumeLayout(false);
            mainPanel.PerformLayout();
            panel_ProblemSettings.ResumeLayout(false);
            AddRemarkPanel.ResumeLayout(false);
            AddRemarkPanel.PerformLayout();
            Remark_panel.ResumeLayout(false);
            Remark_panel.PerformLayout();
            splitContainer_Score.Panel1.ResumeLayout(false);
            splitContainer_Score.Panel1.PerformLayout();
            splitContainer_Score.Panel2.ResumeLayout(false);
            splitContainer_Score.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(splitContainer_Score)).EndInit();
            splitContainer_Score.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(numericUpDown_Score)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(numericUpDown_HalfScore)).EndInit();
            panel_Options.ResumeLayout(false);
            panel_Options.PerformLayout();
            panel_ProblemType.ResumeLayout(false);
            panel_ProblemType.PerformLayout();
            splitContainer.Panel1.ResumeLayout(false);
            splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(splitContainer)).EndInit();
            splitContainer.ResumeLayout(false);
            ResumeLayout(false);
            // Drop-down widths are recomputed because the item texts may have changed length.
            ResetComboBoxDropDownWidth();
            // Reassigning the bound problem reruns the whole layout with the new texts and sizes;
            // while no problem is bound there is nothing to lay out.
            if (_problem != null)
            {
                Problem = _problem;
            }
        }
        /// <summary>
        /// 阻止控件响应键盘输入
        /// </summary>
        private void DisableKeyDown(object sender, KeyEventArgs e)
        {
            // Marks every key press handled, so the combo box changes only through its drop-down
            // list; a null argument is ignored.
            try
            {
                if (e != null)
                {
                    e.Handled = true;
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// WinForms delivers wheel events as HandledMouseEventArgs, and setting Handled suppresses
        /// the control's own wheel behaviour. Other argument types are left alone.
        /// </summary>
        private void DisableMouseWheel(object sender, MouseEventArgs e)
        {
            try
            {
                if (e is HandledMouseEventArgs mouseArgs)
                {
                    mouseArgs.Handled = true;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// A null problem leaves the control unbound, because the Problem setter is not run with
        /// null.
        /// </summary>
        public MultipleChoiceOptions(RainProblem problem) : this()
        {
            if (problem != null)
            {
                Problem = problem;
            }
        }
        #endregion


        #region Methods - Events Handling
        /// <summary>
        /// Resources are applied on Load, after the designer setup, and ApplyResources ends by
        /// reassigning any bound problem.
        /// </summary>
        private void MultipleChoiceOptions_Load(object sender, EventArgs e)
        {
            ApplyResources();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Widens each drop-down list to fit its items through RainForms.Utils. When a list is
        /// empty or the measurement throws, the drop-down is made as wide as the combo box itself.
        /// </summary>
        private void ResetComboBoxDropDownWidth()
        {
            // 重置 comboBox_SwitchProblemType 控件的下拉菜单宽度
            if (comboBox_SwitchProblemType.Items.Count > 0)
            {
                try
                {
                    RainForms.Utils.ResetComboBoxDropDownWidth(comboBox_SwitchProblemType, CreateGraphics());
                }
                catch
                {
                    comboBox_SwitchProblemType.DropDownWidth = comboBox_SwitchProblemType.Width;
                }
            }
            else
            {
                comboBox_SwitchProblemType.DropDownWidth = comboBox_SwitchProblemType.Width;
            }
            // 重置 comboBox_ScoreMode控件的下拉菜单宽度
            if (comboBox_ScoreMode.Items.Count > 0)
            {
                try
                {
                    RainForms.Utils.ResetComboBoxDropDownWidth(comboBox_ScoreMode, CreateGraphics());
                }
                catch
                {
                    comboBox_ScoreMode.DropDownWidth = comboBox_ScoreMode.Width;
                }
            }
            else
            {
                comboBox_ScoreMode.DropDownWidth = comboBox_ScoreMode.Width;
            }
        }
        /// <summary>
        /// Arranges the outer split container. With typeConvertible, Panel1 (the type strip) is
        /// shown and the splitter is moved to 15 below the combo box bottom if it sits above that
        /// bottom: bottom 30 and distance 20 give 45, and a settings height of 300 then makes the
        /// container 345 tall. Without typeConvertible, Panel1 collapses and the height equals the
        /// settings height. The width is set to match panel_ProblemSettings in both cases.
        /// </summary>
        private void ResizeContainer(bool typeConvertible)
        {
            if (typeConvertible)
            {
                if (splitContainer.Panel1Collapsed)
                {
                    splitContainer.Panel1Collapsed = false;
                }
                // 可以切换题型的情况下为保证Panel1的UI美观性，修改分割条的位置
                // 15为补充Panel1中Controls和margin的值
                if (splitContainer.SplitterDistance < comboBox_SwitchProblemType.Bottom)
                {
                    splitContainer.SplitterDistance = comboBox_SwitchProblemType.Bottom + 15;
                }
                if (splitContainer.Height != panel_ProblemSettings.Height + splitContainer.SplitterDistance)
                {
                    splitContainer.Height = panel_ProblemSettings.Height + splitContainer.SplitterDistance;
                }
            }
            else
            {
                if (!splitContainer.Panel1Collapsed)
                {
                    splitContainer.Panel1Collapsed = true;
                }
                if (splitContainer.Height != panel_ProblemSettings.Height)
                {
                    splitContainer.Height = panel_ProblemSettings.Height;
                }
            }
            if (splitContainer.Width != panel_ProblemSettings.Width)
            {
                splitContainer.Width = panel_ProblemSettings.Width;
            }
        }
        /// <summary>
        /// 设置组合控件的大小
        /// </summary>
        /// <param name="scale">比例</param>
        /// <param name="halfScoreAllowed">半对是否可用</param>
        /// <param name="groupControl">受控制面板的大小影响题目设置面板的控件大小</param>
        private void ResizeChildren(
            double scale, bool halfScoreAllowed, System.Windows.Forms.Panel groupControl)
        {
            // The score area is sized first because panel_Options is placed directly under its
            // bottom. The options viewport comes next, then the remark panel under the options.
            // panel_ProblemSettings then takes the widest of the three and the remark panel's
            // bottom as its height.
            ResizeScoreContainer(scale, halfScoreAllowed);
            int scoreContainerWidth = splitContainer_Score.Width;
            // Panel_options
            if (panel_Options.Top != splitContainer_Score.Bottom)
            {
                panel_Options.Top = splitContainer_Score.Bottom;
            }
            if (groupControl != null)
            {
                #region 设置并更新子面板控件的大小
                // 调整 options 面板的容器(groupPanel)大小，适应 options 控件
                int height_OptionsPanel = (int)(OPTIONSPANEL_HEIGHT * scale);
                // The viewport keeps the 200:125 ratio. If the child plus the scroll bar is wider,
                // the viewport widens and its height follows: scale 1, child 230 and bar 20 give
                // width 250 and height 125 * 250 / 200 = 156 in integer division.
                int width_OptionsPanel = (int)(OPTIONSPANEL_WIDTH * scale);
                int width_scrollBar = (int)(SCROLL_WIDTH * scale);
                if (width_OptionsPanel < groupControl.Width + width_scrollBar)
                {
                    width_OptionsPanel = groupControl.Width + width_scrollBar;
                    height_OptionsPanel = OPTIONSPANEL_HEIGHT * width_OptionsPanel / OPTIONSPANEL_WIDTH;
                }
                if (groupPanel.Width != width_OptionsPanel)
                {
                    groupPanel.Width = width_OptionsPanel;
                }
                if (groupPanel.Height != height_OptionsPanel)
                {
                    groupPanel.Height = height_OptionsPanel;
                }
                // 更新选项的 Label 和 Button 位置
                DoAfterChildUpgraded(scale, groupControl.Height, false);

                // The DoAfterChildUpgraded call above passes showBottom false, so label_DeleteOpt
                // moves without the viewport scrolling. The panel height is the viewport bottom
                // plus a gap of ceil(10 * scale) plus the delete tip label; at scale 1.5 the gap
                // is 15.
                int height_Panel_Options = groupPanel.Bottom + (int)Math.Ceiling(10 * scale) + label_DeleteOpt.Height;
                if (panel_Options.Height != height_Panel_Options)
                {
                    panel_Options.Height = height_Panel_Options;
                }
                int width_Panel_Options = groupPanel.Right > label_DeleteOpt.Right ? groupPanel.Right : label_DeleteOpt.Right;
                if (panel_Options.Width != width_Panel_Options)
                {
                    panel_Options.Width = width_Panel_Options;
                }
                #endregion
            }

            if (panel_Options.Width > scoreContainerWidth)
            {
                scoreContainerWidth = panel_Options.Width;
            }
            // No maxHeight is passed, so the remark panel's height is not capped here.
            ResizeRemarkPanel(scale, panel_Options.Bottom);
            if (AddRemarkPanel.Width > scoreContainerWidth)
            {
                scoreContainerWidth = AddRemarkPanel.Width;
            }
            if (panel_ProblemSettings.Width != scoreContainerWidth)
            {
                panel_ProblemSettings.Width = scoreContainerWidth;
            }
            if (panel_ProblemSettings.Height != AddRemarkPanel.Bottom)
            {
                panel_ProblemSettings.Height = AddRemarkPanel.Bottom;
            }
        }
        /// <summary>
        /// 设置控件组合控件评分面板的大小
        /// </summary>
        private void ResizeScoreContainer(double scale, bool halfScoreAllowed)
        {
            // The splitter is kept at least 5 pixels below the score box, so Panel1 is tall enough
            // to show the whole box.
            if (splitContainer_Score.SplitterDistance < numericUpDown_Score.Bottom + 5)
            {
                splitContainer_Score.SplitterDistance = numericUpDown_Score.Bottom + 5;
            }
            if (halfScoreAllowed)
            {
                // panel2
                if (splitContainer_Score.Panel2Collapsed)
                {
                    splitContainer_Score.Panel2Collapsed = false;
                }
                // With the half-score pane open, this only grows the height, to splitter plus tip
                // label bottom plus ceil(10 * scale); it does not shrink it here.
                if (splitContainer_Score.Height < splitContainer_Score.SplitterDistance + label_ScoreModeTip.Bottom)
                {
                    splitContainer_Score.Height =
                        splitContainer_Score.SplitterDistance + label_ScoreModeTip.Bottom + (int)Math.Ceiling(10 * scale);
                }
            }
            else
            {
                if (!splitContainer_Score.Panel2Collapsed)
                {
                    splitContainer_Score.Panel2Collapsed = true;
                }
                // When collapsed, the container is exactly as tall as Panel1.
                if (splitContainer_Score.Height != splitContainer_Score.SplitterDistance)
                {
                    splitContainer_Score.Height = splitContainer_Score.SplitterDistance;
                }
            }
            // The width is the score box's right edge, or the half-score unit label's if that is
            // farther and visible, plus a margin: 90 and 150 at scale 1.25 give 150 + 13 = 163.
            int width_Panel_Score = numericUpDown_Score.Right;
            if (!splitContainer_Score.Panel2Collapsed && numericUpDown_HalfScore.Visible)
            {
                width_Panel_Score = numericUpDown_Score.Right > label_HalfScore_Unit.Right ?
                    numericUpDown_Score.Right : label_HalfScore_Unit.Right;
            }
            width_Panel_Score += (int)Math.Ceiling(10 * scale);
            if (splitContainer_Score.Width != width_Panel_Score)
            {
                splitContainer_Score.Width = width_Panel_Score;
            }
        }
        /// <summary>
        /// Public entry for a relayout. Reassigning the same problem keeps the hosted containers,
        /// because TypeTag is unchanged, and recomputes sizes and values. It needs a bound problem.
        /// </summary>
        public void ResizePanel()
        {
            Problem = _problem;
        }
        /// <summary>
        /// 设置备注面板的尺寸
        /// </summary>
        private void ResizeRemarkPanel(double scale, int top, int maxHeight = -1)
        {
            // Places the remark panel at top. Height is the tip label bottom plus ceil(23 *
            // scale), capped by maxHeight only when maxHeight is positive: bottom 60 at scale 1
            // gives 83, and a maxHeight of 70 cuts it to 70. Width reaches the farther right edge
            // of the tip label and the scroll-to-remark link.
            if (AddRemarkPanel.Top != top)
            {
                AddRemarkPanel.Top = top;
            }
            int height_Panel_Remark = RemarkTip_label.Bottom + (int)Math.Ceiling(23 * scale);
            if (maxHeight > 0 && height_Panel_Remark > maxHeight) //不可超过高度
            {
                height_Panel_Remark = maxHeight;
            }
            if (AddRemarkPanel.Height != height_Panel_Remark)
            {
                AddRemarkPanel.Height = height_Panel_Remark;
            }
            int width_Panel_Remark = RemarkTip_label.Right > ScrollRemarkLabel.Right ?
                RemarkTip_label.Right : ScrollRemarkLabel.Right;
            if (AddRemarkPanel.Width != width_Panel_Remark)
            {
                AddRemarkPanel.Width = width_Panel_Remark;
            }
        }
        /// <summary>
        /// 设置完组合控件后需要执行的方法
        /// </summary>
        private void DoAfterChildUpgraded(double scale, int childHeight, bool showBottom)
        {
            // panel_Options的高度由 options 面板 或者 label_DeleteOpt 位置
            int panel_Options_Height = groupPanel.Height <= childHeight ?
                groupPanel.Bottom : childHeight + groupPanel.Top;
            // label_DeleteOpt sits under whichever ends first, the viewport or the child. Viewport
            // top 20 and height 125 with a child 90 tall give 20 + 90 = 110, plus ceil(3 * scale);
            // a child 200 tall uses the viewport bottom, 145, instead.
            panel_Options_Height += (int)Math.Ceiling(3 * scale);
            if (label_DeleteOpt.Top != panel_Options_Height)
            {
                label_DeleteOpt.Top = panel_Options_Height;
            }
            if (showBottom)
            {
                // With showBottom, the viewport scrolls to its last rows: a child 200 tall in a
                // viewport 125 tall scrolls to 75. A child that fits causes no scroll.
                int value = childHeight - groupPanel.Height;
                if (value > 0)
                {
                    groupPanel.VerticalScroll.Value = value;
                }
            }
        }
        /// <summary>
        /// Puts the right child container into its host and sets section visibility for the bound
        /// problem's type. The hosts are emptied only when the type changed, with layout suspended
        /// so the swap is laid out once at the end. Otherwise the existing containers stay and only
        /// visibility is reset.
        /// </summary>
        private void UpdatePanelControls(bool needClear)
        {
            // 当需要切换面板时，首先移除 groupPanel 和 mainPanel 中的所有控件
            // 然后根据题目类型再将相应控件添加到控件容器中，这样避免了同时
            // 处理多项控件的情形，且逻辑更加明确
            if (needClear)
            {
                groupPanel.SuspendLayout();
                mainPanel.SuspendLayout();
                SuspendLayout();
                groupPanel.Controls.Clear();
                mainPanel.Controls.Clear();
            }
            // 页面刷新后最小得分应为 0.5
            numericUpDown_Score.ValueChanged -= new System.EventHandler(numericUpDown_Score_ValueChanged);
            // The ShortAnswer case lowers the minimum to zero, so every refresh first puts back
            // the same minimum the designer sets. The handler is detached so a value clamped by
            // the new minimum is not written into Problem.Score.
            numericUpDown_Score.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            numericUpDown_Score.ValueChanged += new System.EventHandler(numericUpDown_Score_ValueChanged);
            // 设置面板布局，添加相应的控件
            switch (_problem.TypeTag)
            {
                // 单选题 
                case "MultipleChoice":
                    // Choice types show the score, options and remark areas and hide mainPanel.
                    SetScoreVisible(true);
                    // Scroll offsets are reset before the container is placed at (0,0), because in
                    // an AutoScroll panel a child's Location is measured from the scrolled origin.
                    if (!groupPanel.Controls.Contains(singleAnswerPanelContainer))
                    {
                        groupPanel.Controls.Add(singleAnswerPanelContainer);
                        groupPanel.AutoScroll = true;
                        // 防止添加控件后，选项和回车键的位置异常
                        groupPanel.HorizontalScroll.Value = 0;
                        groupPanel.VerticalScroll.Value = 0;
                        singleAnswerPanelContainer.Location = new System.Drawing.Point(0, 0);
                    }
                    // The other choice container is hidden rather than removed; after a type
                    // change, both were already cleared from groupPanel.
                    singleAnswerPanelContainer.Visible = true;
                    multiAnswerPanelContainer.Visible = false;
                    break;
                // 多选题
                case "MultipleChoiceMA":
                    SetScoreVisible(true);
                    if (!groupPanel.Controls.Contains(multiAnswerPanelContainer))
                    {
                        groupPanel.Controls.Add(multiAnswerPanelContainer);
                        groupPanel.AutoScroll = true;
                        // 防止添加控件后，选项和回车键的位置异常
                        groupPanel.HorizontalScroll.Value = 0;
                        groupPanel.VerticalScroll.Value = 0;
                        multiAnswerPanelContainer.Location = new System.Drawing.Point(0, 0);
                    }
                    multiAnswerPanelContainer.Visible = true;
                    singleAnswerPanelContainer.Visible = false;
                    break;
                // 投票题
                case "Polling":
                    SetScoreVisible(false);
                    if (!mainPanel.Controls.Contains(pollingOptionsControlContainer))
                    {
                        mainPanel.Controls.Add(pollingOptionsControlContainer);
                    }
                    pollingOptionsControlContainer.Visible = true;
                    subjectiveQuestionControlContainer.Visible = false;
                    fillBlankControlContainer.Visible = false;
                    break;
                // 主观题
                case "ShortAnswer":
                    // Short answer starts from the hidden score layout, then shows the score area
                    // and the remark panel again alongside mainPanel, and its minimum score drops
                    // to zero.
                    SetScoreVisible(false);
                    splitContainer_Score.Visible = true;
                    // 设置最低分
                    numericUpDown_Score.ValueChanged -= new System.EventHandler(numericUpDown_Score_ValueChanged);
                    numericUpDown_Score.Minimum = 0;
                    numericUpDown_Score.ValueChanged += new System.EventHandler(numericUpDown_Score_ValueChanged);
                    AddRemarkPanel.Visible = true;
                    if (!mainPanel.Controls.Contains(subjectiveQuestionControlContainer))
                    {
                        mainPanel.Controls.Add(subjectiveQuestionControlContainer);
                    }
                    subjectiveQuestionControlContainer.Visible = true;
                    pollingOptionsControlContainer.Visible = false;
                    fillBlankControlContainer.Visible = false;
                    break;
                case "FillBlank":
                    // Fill blank shows mainPanel and the remark panel, and the score area stays
                    // hidden.
                    SetScoreVisible(false);
                    splitContainer_Score.Visible = false;
                    AddRemarkPanel.Visible = true;

                    if (!mainPanel.Controls.Contains(fillBlankControlContainer))
                    {
                        mainPanel.Controls.Add(fillBlankControlContainer);
                    }
                    fillBlankControlContainer.Visible = true;
                    pollingOptionsControlContainer.Visible = false;
                    subjectiveQuestionControlContainer.Visible = false;
                    break;
            }
            if (needClear)
            {
                groupPanel.ResumeLayout(false);
                groupPanel.PerformLayout();

                mainPanel.ResumeLayout(false);
                mainPanel.PerformLayout();

                ResumeLayout(false);
            }
        }
        /// <summary>
        /// Copies the bound problem's values into the visible sections only. A score the box cannot
        /// hold, such as one below its minimum, makes setting Value throw; the problem's score is
        /// then reset and that value is shown instead.
        /// </summary>
        private void UpdatePanel()
        {
            // 更新 题目分值
            if (splitContainer_Score.Visible)
            {
                numericUpDown_Score.ValueChanged -= new System.EventHandler(numericUpDown_Score_ValueChanged);
                try
                {
                    if (numericUpDown_Score.Value != (decimal)Problem.Score)
                    {
                        numericUpDown_Score.Value = (decimal)Problem.Score;
                    }
                }
                catch
                {
                    Problem.ResetScore();
                    numericUpDown_Score.Value = (decimal)Problem.Score;
                }
                numericUpDown_Score.ValueChanged += new System.EventHandler(numericUpDown_Score_ValueChanged);
                UpdateScoreModeUI();
            }
            // 更新 备注信息
            if (AddRemarkPanel.Visible)
            {
                // The checkbox is synced without its handler, so HasRemark is not written back.
                // UpdateRemarkUI(false) then adds or hides the remark on the slide without
                // scrolling the view.
                if (Remark_checkBox.Checked != Problem.HasRemark)
                {
                    Remark_checkBox.CheckedChanged -= new System.EventHandler(Remark_CheckedChanged);
                    Remark_checkBox.Checked = Problem.HasRemark;
                    Remark_checkBox.CheckedChanged += new System.EventHandler(Remark_CheckedChanged);
                    UpdateRemarkUI(false);
                }
                if (RemarkTextBox.Visible && RemarkTextBox.Text != Problem.Remark)
                {
                    // Remark text is copied only when the box is visible and the text differs,
                    // with TextChanged detached so the text is not trimmed and stored again.
                    RemarkTextBox.TextChanged -= new System.EventHandler(RemarkTextChanged);
                    RemarkTextBox.Text = Problem.Remark;
                    RemarkTextBox.TextChanged += new System.EventHandler(RemarkTextChanged);
                }
                if (Problem.HasRemark)
                {
                    ScrollRemarkLabel.Visible = true;
                }
                else
                {
                    ScrollRemarkLabel.Visible = false;
                }
            }
        }
        /// <summary>
        /// 更新题目评分方式的控件状态
        /// </summary>
        private void UpdateScoreModeUI()
        {
            // Handles only a multiple-answer problem with the half-score pane open. A positive
            // HalfScore selects half-allowed mode, lowers the box's Maximum to Score - 0.1 and
            // shows the half score: score 2 gives a maximum of 1.9, and a half score of 1 shows as
            // 1. Zero selects strict mode, and a negative HalfScore is set to 0 on the problem.
            if (!splitContainer_Score.Panel2Collapsed && _problem is MultipleChoiceMA problemMA)
            {
                float halfscore = problemMA.HalfScore;
                comboBox_ScoreMode.SelectedIndexChanged -= new System.EventHandler(comboBox_ScoreMode_SelectedIndexChanged);
                try
                {
                    if (halfscore > 0)
                    {
                        comboBox_ScoreMode.SelectedIndex = SCOREMODEINDEX_HALFALLOWED;
                        numericUpDown_HalfScore.ValueChanged -= new System.EventHandler(numericUpDown_HalfScore_ValueChanged);
                        try
                        {
                            // 调整 numericUpDown_HalfScore 的最大值
                            float maxvalue = Problem.Score - 0.1f;
                            // A shown value above the new ceiling is cleared to 0 before Maximum
                            // is lowered.
                            if (numericUpDown_HalfScore.Value > (decimal)maxvalue)
                            {
                                numericUpDown_HalfScore.Value = (decimal)0;
                            }
                            if (numericUpDown_HalfScore.Maximum != (decimal)maxvalue)
                            {
                                numericUpDown_HalfScore.Maximum = (decimal)maxvalue;
                            }
                        }
                        catch
                        {
                        }
                        try
                        {
                            // Setting a half score above Maximum throws. The exception is
                            // swallowed, and the box keeps the value it had.
                            if (numericUpDown_HalfScore.Value != (decimal)halfscore)
                            {
                                numericUpDown_HalfScore.Value = (decimal)halfscore;
                            }
                        }
                        catch
                        {
                        }
                        numericUpDown_HalfScore.ValueChanged += new System.EventHandler(numericUpDown_HalfScore_ValueChanged);
                    }
                    else
                    {
                        comboBox_ScoreMode.SelectedIndex = SCOREMODEINDEX_STRICT;
                        if (halfscore < 0)
                        {
                            problemMA.HalfScore = 0;
                        }
                    }
                    // The combo box was set with its handler detached, so SetHalfScoreUI is called
                    // directly to show or hide the half-score controls. In strict mode it sets the
                    // half-score box to 0, and that box's attached handler stores the value on the
                    // problem.
                    SetHalfScoreUI();
                }
                catch { }
                comboBox_ScoreMode.SelectedIndexChanged += new System.EventHandler(comboBox_ScoreMode_SelectedIndexChanged);
            }
        }

        /// <summary>
        /// The choice layout and the main-panel layout exclude each other: true shows score,
        /// options and remark and hides mainPanel, and false does the reverse. Callers then re-show
        /// whatever else they need.
        /// </summary>
        private void SetScoreVisible(bool state)
        {
            splitContainer_Score.Visible = state;
            panel_Options.Visible = state;
            AddRemarkPanel.Visible = state;
            mainPanel.Visible = !state;
        }
        /// <summary>
        /// 用户调整 numericUpDown_Score 数字改变事件
        /// </summary>
        private void numericUpDown_Score_ValueChanged(object sender, EventArgs e)
        {
            // Stores the new score on the problem. If the problem keeps a different value, the box
            // shows that value instead, with the handler detached so this does not recurse.
            float value = (float)numericUpDown_Score.Value;
            Problem.Score = value;
            if (Problem.Score != value)
            {
                numericUpDown_Score.ValueChanged -= new System.EventHandler(numericUpDown_Score_ValueChanged);
                try
                {
                    numericUpDown_Score.Value = new decimal(Problem.Score);
                }
                catch { }
                numericUpDown_Score.ValueChanged += new System.EventHandler(numericUpDown_Score_ValueChanged);
            }
            // 分值发生变化后，调整文本框内容(投票题没有文本框)
            if (!(Problem is Polling))
            {
                Problem.SetTip(Problem.TipShapeText);
            }
            // While the half-score pane is open, the half score is held below the score. Lowering
            // the score from 3 to 1 with a half score of 1.5 cuts it to 0.9, and the box's Maximum
            // becomes 0.9.
            if (!splitContainer_Score.Panel2Collapsed)
            {
                float minvalue = Problem.Score - 0.1f;
                if (Problem is MultipleChoiceMA && (Problem as MultipleChoiceMA).HalfScore > minvalue)
                {
                    (Problem as MultipleChoiceMA).HalfScore = minvalue;
                }
                numericUpDown_HalfScore.ValueChanged -= new System.EventHandler(numericUpDown_HalfScore_ValueChanged);
                try
                {
                    if ((decimal)(Problem as MultipleChoiceMA).HalfScore != numericUpDown_HalfScore.Value)
                    {
                        numericUpDown_HalfScore.Value = (decimal)(Problem as MultipleChoiceMA).HalfScore;
                    }
                    numericUpDown_HalfScore.Maximum = new decimal(minvalue);
                }
                catch { }
                numericUpDown_HalfScore.ValueChanged += new System.EventHandler(numericUpDown_HalfScore_ValueChanged);
            }
        }
        /// <summary>
        /// 调整 numericUpDown_HalfScore 半对分数的数字改变事件
        /// </summary>
        private void numericUpDown_HalfScore_ValueChanged(object sender, System.EventArgs e)
        {
            // Caps the typed half score at Score - 0.1 and lowers the box's Maximum to match:
            // score 2 with 2.5 typed stores 1.9. If the problem then keeps a different value, the
            // box shows that value.
            if (Problem is MultipleChoiceMA)
            {
                MultipleChoiceMA problem = Problem as MultipleChoiceMA;
                float value = (float)numericUpDown_HalfScore.Value;
                if (value > Problem.Score - 0.1f)
                {
                    value = Problem.Score - 0.1f;
                    numericUpDown_HalfScore.ValueChanged -= new System.EventHandler(numericUpDown_HalfScore_ValueChanged);
                    numericUpDown_HalfScore.Value = new decimal(value);
                    numericUpDown_HalfScore.Maximum = new decimal(value);
                    numericUpDown_HalfScore.ValueChanged += new System.EventHandler(numericUpDown_HalfScore_ValueChanged);
                }
                problem.HalfScore = value;
                if (problem.HalfScore != value)
                {
                    numericUpDown_HalfScore.ValueChanged -= new System.EventHandler(numericUpDown_HalfScore_ValueChanged);
                    numericUpDown_HalfScore.Value = new decimal(problem.HalfScore);
                    numericUpDown_HalfScore.ValueChanged += new System.EventHandler(numericUpDown_HalfScore_ValueChanged);
                }
            }
        }
        /// <summary>
        /// 题目评分方式改变事件
        /// </summary>
        private void comboBox_ScoreMode_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Runs only while the half-score pane is open. The first change ever shows a
            // confirmation dialog. The flag is saved as confirmed before the dialog appears, so
            // the dialog is shown once whether the user accepts or not. Cancel makes
            // UpdateScoreModeUI restore the combo box from the problem's HalfScore.
            if (!splitContainer_Score.Panel2Collapsed)
            {
                bool value_firsttimeconfirmed = false;
                // A missing or unparsable setting counts as not yet confirmed.
                if (!bool.TryParse(Rain.Properties.Settings.Default.FUNCCONFIRMED_GRADINGSTANDARD_MCMA, out value_firsttimeconfirmed))
                {
                    value_firsttimeconfirmed = false;
                }
                if (value_firsttimeconfirmed)
                {
                    SetScoreMode();
                }
                else
                {
                    value_firsttimeconfirmed = true;
                    try
                    {
                        Rain.Properties.Settings.Default.FUNCCONFIRMED_GRADINGSTANDARD_MCMA = value_firsttimeconfirmed.ToString();
                        Rain.Properties.Settings.Default.Save();
                    }
                    catch { }

                    if (Rain.MessageRainForm.ShowDialog(
                        RainData.Properties.Resources.String_RAINPROBLEM_WARNING_FIRSTTIMECHANGEGRADINGSTANDARD_MSG,
                        RainData.Properties.Resources.String_RAINPROBLEM_WARNING_FIRSTTIMECHANGEGRADINGSTANDARD_TIPS,
                        true, true) == System.Windows.Forms.DialogResult.OK)
                    {
                        SetScoreMode();
                    }
                    else
                    {
                        UpdateScoreModeUI();
                    }
                }
            }
        }
        /// <summary>
        /// 设置题目的评分方式
        /// </summary>
        private void SetScoreMode()
        {
            // 更新用户设置
            string val = Utils.GetUserSettingsValue("PROBLEMSCOREMODE");
            // The chosen mode is written to the user settings only when it differs from the stored
            // one; SetHalfScoreUI then applies it to the controls.
            if (comboBox_ScoreMode.SelectedIndex == SCOREMODEINDEX_STRICT && val != "SCOREMODE_ALLANSWERREQUIRED")
            {
                Utils.UpdateUserSettings(
                    "PROBLEMSCOREMODE",
                    "SCOREMODE_ALLANSWERREQUIRED");
            }
            else if (comboBox_ScoreMode.SelectedIndex == SCOREMODEINDEX_HALFALLOWED && val != "SCOREMODE_HALFALLOWED")
            {
                Utils.UpdateUserSettings(
                    "PROBLEMSCOREMODE",
                    "SCOREMODE_HALFALLOWED");
            }
            SetHalfScoreUI();
        }
        /// <summary>
        /// 通过选择的评分模式调整控件的 UI
        /// </summary>
        private void SetHalfScoreUI()
        {
            // Strict mode sets the half-score box to 0 and hides its controls. Half-allowed mode
            // shows them and, if the box is 0, proposes half the score, e.g. 1.5 for a score of 3.
            // These Value writes pass through numericUpDown_HalfScore_ValueChanged whenever it is
            // attached, and that handler stores the half score on the problem.
            switch (comboBox_ScoreMode.SelectedIndex)
            {
                // 多选选项要求全对场合
                case SCOREMODEINDEX_STRICT:
                    numericUpDown_HalfScore.Value = (decimal)0;
                    if (numericUpDown_HalfScore.Visible == true)
                    {
                        label_HalfScore.Visible = false;
                        numericUpDown_HalfScore.Visible = false;
                        label_HalfScore_Unit.Visible = false;
                    }
                    break;
                // 允许半选对的情形
                case SCOREMODEINDEX_HALFALLOWED:
                    if (numericUpDown_HalfScore.Visible == false)
                    {
                        label_HalfScore.Visible = true;
                        numericUpDown_HalfScore.Visible = true;
                        label_HalfScore_Unit.Visible = true;
                    }
                    if (numericUpDown_HalfScore.Value == (decimal)0)
                    {
                        numericUpDown_HalfScore.Value = (decimal)(Problem.Score / 2);
                    }
                    break;
            }
            // This method resizes the score area with the half-score pane expanded, only widens
            // panel_ProblemSettings and never narrows it, and keeps the type strip visible.
            double heightscale = Rain.Utils.GetHeightScale_Real();
            ResizeScoreContainer(heightscale, true);
            if (panel_ProblemSettings.Width < splitContainer_Score.Width)
            {
                panel_ProblemSettings.Width = splitContainer_Score.Width;
            }
            ResizeContainer(true);
        }
        /// <summary>
        /// 备注开关改变事件
        /// </summary>
        private void Remark_CheckedChanged(object sender, System.EventArgs e)
        {
            // Stores the flag on the problem, then updates the slide and scrolls to or away from
            // the remark.
            Problem.HasRemark = Remark_checkBox.Checked;
            UpdateRemarkUI();
        }
        /// <summary>
        /// 更新备注控件 UI
        /// </summary>
        /// <param name="focuson">是否聚焦到备注控件之上</param>
        private void UpdateRemarkUI(bool focuson = true)
        {
            // Checked adds the remark to the problem and, with focuson, scrolls to it. Unchecked
            // hides the remarks and, with focuson, scrolls back. UpdatePanel passes false, so
            // rebinding a problem does not move the view.
            if (Remark_checkBox.Checked)
            {
                Problem.AddRemark();
                if (focuson) Problem.ScrolltoRemark();
                ScrollRemarkLabel.Visible = true;
            }
            else
            {
                Problem.HideRemarks();
                if (focuson) Problem.ScrollBack();
                ScrollRemarkLabel.Visible = false;
            }
        }
        /// <summary>
        /// 备注内容修改后的事件
        /// </summary>
        private void RemarkTextChanged(object sender, System.EventArgs e)
        {
            // The stored remark is trimmed but the box is not. Typing "abc " stores "abc", and the
            // next UpdatePanel rewrites the box to match.
            Problem.Remark = RemarkTextBox.Text.Trim();
        }
        /// <summary>
        /// 二次确认是否切换题目类型
        /// </summary>
        private bool ConfirmToChangeType()
        {
            // A problem not yet sent converts without asking; a sent one converts only if the user
            // answers OK.
            return !_problem.IsSend || MessageRainForm.ShowDialog(
                RainData.Properties.Resources.String_RAINPROBLEM_WARNING_CHANGETYPEOFSENTPROBLEM_MSG,
                RainData.Properties.Resources.String_RAINPROBLEM_WARNING_CHANGETYPEOFSENTPROBLEM_TIPS,
                true, true) == System.Windows.Forms.DialogResult.OK;
        }
        /// <summary>
        /// 切换回原有选项
        /// </summary>
        private void SwitchProblemTypeComboBox(string problemType)
        {
            // Puts the combo box back on the entry for problemType without running the conversion
            // handler. Other tags leave the selection unchanged.
            comboBox_SwitchProblemType.SelectedIndexChanged -= new System.EventHandler(comboBox_SwitchProblemType_SelectedIndexChanged);
            switch (problemType)
            {
                // 单选
                case "MultipleChoice":
                    if (comboBox_SwitchProblemType.SelectedIndex != MCTYPEINDEX_SA)
                    {
                        comboBox_SwitchProblemType.SelectedIndex = MCTYPEINDEX_SA;
                    }
                    break;
                // 多选
                case "MultipleChoiceMA":
                    if (comboBox_SwitchProblemType.SelectedIndex != MCTYPEINDEX_MA)
                    {
                        comboBox_SwitchProblemType.SelectedIndex = MCTYPEINDEX_MA;
                    }
                    break;
                // 投票
                case "Polling":
                    if (comboBox_SwitchProblemType.SelectedIndex != MCTYPEINDEX_POLL)
                    {
                        comboBox_SwitchProblemType.SelectedIndex = MCTYPEINDEX_POLL;
                    }
                    break;
            }
            comboBox_SwitchProblemType.SelectedIndexChanged += new System.EventHandler(comboBox_SwitchProblemType_SelectedIndexChanged);
        }
        /// <summary>
        /// ComboBox_SwitchProblemType 控件的 SelectedIndexChanged 事件
        /// <para>
        /// 若是在选择投票，单选，多选之间切换时需要谨慎对待记录的投票选项信息
        /// 以及题型标签信息，这样才能保证题目类型的正确。
        /// 为此，若切换的题目类型相同，则不修改题型标签
        /// </para>
        /// </summary>
        private void comboBox_SwitchProblemType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Converts the bound problem to the chosen type. An unchanged type, or an index
            // outside the three entries such as -1, returns without touching the slide. Otherwise,
            // after confirmation, both slide tags and every shape's type tag are rewritten. The
            // old problem entry, tip shape and warning shape are then dropped, and the add-in
            // rebuilds the problem from the retagged slide.
            switch (comboBox_SwitchProblemType.SelectedIndex)
            {
                default:
                    return;
                case MCTYPEINDEX_SA:
                    if (_problem != null && _problem.TypeTag != "MultipleChoice")
                    {
                        // Declining restores the previous entry, so the combo box keeps showing
                        // the problem's actual type.
                        if (!ConfirmToChangeType())
                        {
                            SwitchProblemTypeComboBox(_problem.TypeTag);
                            return;
                        }
                        //恢复选项在设置中的设定
                        PPTTagUtils.SetSlideTag(_problem.ProblemSlide as Slide,
                            PPTTagUtils.PROBLEM_TYPE_TAG,
                            "MultipleChoice",
                            _problem.IsRainCourseware);
                        //转换题目类型
                        PPTTagUtils.SetSlideTag(_problem.ProblemSlide as Slide,
                            PPTTagUtils.PROBLEM_TAG,
                            "MultipleChoice",
                            _problem.IsRainCourseware);
                        // Every shape on the slide is retagged, and groups are handled recursively
                        // by ChangeTypeTag.
                        foreach (Shape item in (_problem.ProblemSlide as Slide).Shapes)
                        {
                            ChangeTypeTag(item,
                                "MultipleChoice",
                                RainData.Properties.Resources.String_RAINPROBLEM_TYPE_MULTIPLECHOICESA_TEXT);
                        }
                    }
                    else
                    {
                        return;
                    }
                    break;
                case MCTYPEINDEX_MA:
                    if (_problem != null && _problem.TypeTag != "MultipleChoiceMA")
                    {
                        if (!ConfirmToChangeType())
                        {
                            SwitchProblemTypeComboBox(_problem.TypeTag);
                            return;
                        }
                        //恢复选项在设置中的设定
                        PPTTagUtils.SetSlideTag(_problem.ProblemSlide as Slide,
                            PPTTagUtils.PROBLEM_TYPE_TAG,
                            "MultipleChoiceMA",
                            _problem.IsRainCourseware);
                        //转换题目类型
                        PPTTagUtils.SetSlideTag(_problem.ProblemSlide as Slide,
                            PPTTagUtils.PROBLEM_TAG,
                            "MultipleChoiceMA",
                            _problem.IsRainCourseware);
                        foreach (Shape item in (_problem.ProblemSlide as Slide).Shapes)
                        {
                            ChangeTypeTag(item,
                                "MultipleChoiceMA",
                                RainData.Properties.Resources.String_RAINPROBLEM_TYPE_MULTIPLECHOICEMA_TEXT);
                        }
                    }
                    else
                    {
                        return;
                    }
                    break;
                case MCTYPEINDEX_POLL:
                    if (_problem != null && _problem.TypeTag != "Polling")
                    {
                        if (!ConfirmToChangeType())
                        {
                            SwitchProblemTypeComboBox(_problem.TypeTag);
                            return;
                        }
                        //恢复选项在设置中的设定
                        PPTTagUtils.SetSlideTag(_problem.ProblemSlide as Slide,
                            PPTTagUtils.PROBLEM_TYPE_TAG,
                            "Polling",
                            _problem.IsRainCourseware);
                        //转换题目类型
                        PPTTagUtils.SetSlideTag(_problem.ProblemSlide as Slide,
                            PPTTagUtils.PROBLEM_TAG,
                            "Polling",
                            _problem.IsRainCourseware);
                        foreach (Shape item in (_problem.ProblemSlide as Slide).Shapes)
                        {
                            ChangeTypeTag(item,
                                "Polling",
                                RainData.Properties.Resources.String_RAINPROBLEM_TYPE_POLLING);
                        }
                    }
                    else
                    {
                        return;
                    }
                    break;
            }
            //更新题目所属幻灯片记录信息
            if (Globals.ThisAddIn.ProblemTable.ContainsKey(_problem.ProblemSlide as Slide))
            {
                // The slide's entry is removed, so ProcessSlideProblem no longer finds the old
                // problem object for it.
                Globals.ThisAddIn.ProblemTable.Remove(_problem.ProblemSlide as Slide);
            }
            //删除旧的提示形状
            Globals.ThisAddIn.SkipProcessingSelection = true;
            // SkipProcessingSelection is raised only around the deletion and reset in finally,
            // even when the deletion throws.
            try
            {
                _problem.DeleteTipShape();
            }
            catch
            {

            }
            finally
            {
                Globals.ThisAddIn.SkipProcessingSelection = false;
            }
            // Only a MultipleChoice problem with a warning shape has one to delete, and the
            // reference is cleared after deletion.
            if (_problem is MultipleChoice problemMC && problemMC.WarningTipShape != null)
            {
                //删除旧的警告形状
                Globals.ThisAddIn.SkipProcessingSelection = true;
                try
                {
                    problemMC.WarningTipShape.Delete();
                    problemMC.WarningTipShape = null;
                }
                catch
                {

                }
                finally
                {
                    Globals.ThisAddIn.SkipProcessingSelection = false;
                }
            }
            //重建题目
            Globals.ThisAddIn.ChangingSelection = true;
            // ProcessSlideProblem runs with the active window's selection while ChangingSelection
            // is raised. Any failure is swallowed, and the flag is reset in finally.
            try
            {
                Globals.ThisAddIn.ProcessSlideProblem(_problem.ProblemSlide as Slide,
                    Globals.ThisAddIn.Application.ActiveWindow.Selection, true);
            }
            catch { }
            finally
            {
                Globals.ThisAddIn.ChangingSelection = false;
            }
        }
        /// <summary>
        /// TypeTag是针对选项的,TypeText随选项不同而变化
        /// </summary>
        /// <param name="shape">形状</param>
        /// <param name="problemType">问题类型</param>
        /// <param name="typeMarkerText">问题类型标题</param>
        private void ChangeTypeTag(
            Shape shape,
            string problemType,
            string typeMarkerText)
        {
            // Groups of up to 50 items are walked recursively, and a larger group is treated as
            // one shape. A shape with no type tag is left alone. A tagged shape marked
            // ProblemTypeMarker only gets new text, and only if it has a text frame and is named
            // TypeText; any other tagged shape gets problemType as its tag. A failure on one shape
            // is swallowed, so the loop over the slide goes on.
            try
            {
                // 如果有组合UI, 则统一标签 (有性能风险)
                if (shape.Type == MsoShapeType.msoGroup && shape.GroupItems.Count <= 50)
                {
                    foreach (Shape item in shape.GroupItems)
                    {
                        ChangeTypeTag(item, problemType, typeMarkerText);
                    }
                }
                else
                {
                    // 避免非Rain的UI形状(无法正常设置Rain标记)
                    try
                    {
                        string shapetag = PPTTagUtils.GetShapeTag(shape, PPTTagUtils.PROBLEM_TYPE_TAG);
                        if (!string.IsNullOrEmpty(shapetag))
                        {
                            if (shapetag == "ProblemTypeMarker")
                            {// 文本框为题目类型标记框
                                if (shape.HasTextFrame==MsoTriState.msoTrue
                                    && shape.Name == "TypeText")
                                {
                                    shape.TextFrame.TextRange.Text = typeMarkerText;
                                }
                            }
                            else
                            {
                                PPTTagUtils.SetShapeTag(shape,
                                    PPTTagUtils.PROBLEM_TYPE_TAG,
                                    problemType,
                                    _problem.IsRainCourseware);
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
                //属于装饰性,不影响主功能,尽量不干扰用户
            }
        }
        /// <summary>
        /// Key presses in the remark box are handed to WinFormUtils.MultilineTextBoxKeyPress
        /// together with the box itself.
        /// </summary>
        private void RemarkTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            WinFormUtils.MultilineTextBoxKeyPress(RemarkTextBox, ref e);
        }
        /// <summary>
        /// Clicking the remark link scrolls the slide view to the problem's remark.
        /// </summary>
        private void ScrolltoRemark_Click(object sender, EventArgs e)
        {
            ((PPTProblem)Problem).ScrolltoRemark();
        }
        #endregion

        #region Designer
        /// <summary>
        /// Delegate type with the same signature as DoAfterChildUpgraded: scale, child height, and
        /// whether to scroll to the bottom.
        /// </summary>
        public delegate void AfterChildUpgraded(double scale, int childHeight, bool showBottom);

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panel_ProblemSettings;
        private System.Windows.Forms.NumericUpDown numericUpDown_Score;
        private System.Windows.Forms.Label scoreLabel;
        private System.Windows.Forms.Panel groupPanel;
        private System.Windows.Forms.Label problemLabel;
        private System.Windows.Forms.Panel AddRemarkPanel;
        private System.Windows.Forms.Label RemarkTip_label;
        private System.Windows.Forms.Panel Remark_panel;
        private System.Windows.Forms.CheckBox Remark_checkBox;
        private System.Windows.Forms.TextBox RemarkTextBox;
        private System.Windows.Forms.Label label_DeleteOpt;
        private System.Windows.Forms.Panel mainPanel;
        private System.Windows.Forms.Panel panel_ProblemType;
        private System.Windows.Forms.Label label_SwitchProblemType;
        private System.Windows.Forms.SplitContainer splitContainer;
        private System.Windows.Forms.Label label_ScoreModeTip;
        private System.Windows.Forms.ComboBox comboBox_ScoreMode;
        private System.Windows.Forms.Label label_ScoreMode;
        private System.Windows.Forms.ComboBox comboBox_SwitchProblemType;
        private System.Windows.Forms.SplitContainer splitContainer_Score;
        private System.Windows.Forms.Label label_HalfScore;
        private System.Windows.Forms.Label label_HalfScore_Unit;
        private System.Windows.Forms.NumericUpDown numericUpDown_HalfScore;
        private System.Windows.Forms.Panel panel_Options;
        private System.Windows.Forms.Label ScrollRemarkLabel;

        /// <summary>
        /// When disposing is true, the designer component container is disposed before the base
        /// control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the designer tree. splitContainer holds the type strip in Panel1 and
        /// panel_ProblemSettings in Panel2, and panel_ProblemSettings holds the remark panel, the
        /// score split container, the options panel and mainPanel. The score container's Panel1
        /// keeps the score box, and its Panel2 holds the half-score and score mode controls. Most
        /// sizes and texts come from resources, and Load is wired to MultipleChoiceOptions_Load.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MultipleChoiceOptions));
            this.panel_ProblemSettings = new System.Windows.Forms.Panel();
            this.AddRemarkPanel = new System.Windows.Forms.Panel();
            this.ScrollRemarkLabel = new System.Windows.Forms.Label();
            this.RemarkTip_label = new System.Windows.Forms.Label();
            this.Remark_panel = new System.Windows.Forms.Panel();
            this.RemarkTextBox = new System.Windows.Forms.TextBox();
            this.Remark_checkBox = new System.Windows.Forms.CheckBox();
            this.splitContainer_Score = new System.Windows.Forms.SplitContainer();
            this.numericUpDown_Score = new System.Windows.Forms.NumericUpDown();
            this.scoreLabel = new System.Windows.Forms.Label();
            this.numericUpDown_HalfScore = new System.Windows.Forms.NumericUpDown();
            this.label_HalfScore_Unit = new System.Windows.Forms.Label();
            this.label_HalfScore = new System.Windows.Forms.Label();
            this.comboBox_ScoreMode = new System.Windows.Forms.ComboBox();
            this.label_ScoreModeTip = new System.Windows.Forms.Label();
            this.label_ScoreMode = new System.Windows.Forms.Label();
            this.panel_Options = new System.Windows.Forms.Panel();
            this.label_DeleteOpt = new System.Windows.Forms.Label();
            this.groupPanel = new System.Windows.Forms.Panel();
            this.problemLabel = new System.Windows.Forms.Label();
            this.mainPanel = new System.Windows.Forms.Panel();
            this.panel_ProblemType = new System.Windows.Forms.Panel();
            this.comboBox_SwitchProblemType = new System.Windows.Forms.ComboBox();
            this.label_SwitchProblemType = new System.Windows.Forms.Label();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.panel_ProblemSettings.SuspendLayout();
            this.AddRemarkPanel.SuspendLayout();
            this.Remark_panel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer_Score)).BeginInit();
            this.splitContainer_Score.Panel1.SuspendLayout();
            this.splitContainer_Score.Panel2.SuspendLayout();
            this.splitContainer_Score.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_Score)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_HalfScore)).BeginInit();
            this.panel_Options.SuspendLayout();
            this.panel_ProblemType.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel_ProblemSettings
            // 
            this.panel_ProblemSettings.Controls.Add(this.AddRemarkPanel);
            this.panel_ProblemSettings.Controls.Add(this.splitContainer_Score);
            this.panel_ProblemSettings.Controls.Add(this.panel_Options);
            this.panel_ProblemSettings.Controls.Add(this.mainPanel);
            resources.ApplyResources(this.panel_ProblemSettings, "panel_ProblemSettings");
            this.panel_ProblemSettings.Name = "panel_ProblemSettings";
            // 
            // AddRemarkPanel
            // 
            this.AddRemarkPanel.Controls.Add(this.ScrollRemarkLabel);
            this.AddRemarkPanel.Controls.Add(this.RemarkTip_label);
            this.AddRemarkPanel.Controls.Add(this.Remark_panel);
            this.AddRemarkPanel.Controls.Add(this.Remark_checkBox);
            resources.ApplyResources(this.AddRemarkPanel, "AddRemarkPanel");
            this.AddRemarkPanel.Name = "AddRemarkPanel";
            // 
            // ScrollRemarkLabel
            // 
            resources.ApplyResources(this.ScrollRemarkLabel, "ScrollRemarkLabel");
            this.ScrollRemarkLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ScrollRemarkLabel.ForeColor = System.Drawing.Color.FromArgb(80, 150, 245);
            this.ScrollRemarkLabel.Name = "ScrollRemarkLabel";
            this.ScrollRemarkLabel.Click += new System.EventHandler(this.ScrolltoRemark_Click);
            // 
            // RemarkTip_label
            // 
            resources.ApplyResources(this.RemarkTip_label, "RemarkTip_label");
            this.RemarkTip_label.ForeColor = System.Drawing.Color.FromArgb(117, 117, 117);
            this.RemarkTip_label.Name = "RemarkTip_label";
            // 
            // Remark_panel
            // 
            resources.ApplyResources(this.Remark_panel, "Remark_panel");
            this.Remark_panel.BackColor = System.Drawing.Color.FromArgb(155, 155, 155);
            this.Remark_panel.Controls.Add(this.RemarkTextBox);
            this.Remark_panel.Name = "Remark_panel";
            // 
            // RemarkTextBox
            // 
            resources.ApplyResources(this.RemarkTextBox, "RemarkTextBox");
            this.RemarkTextBox.BackColor = System.Drawing.Color.FromArgb(246, 248, 250);
            this.RemarkTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.RemarkTextBox.Name = "RemarkTextBox";
            this.RemarkTextBox.TextChanged += new System.EventHandler(this.RemarkTextChanged);
            this.RemarkTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.RemarkTextBox_KeyPress);
            // 
            // Remark_checkBox
            // 
            resources.ApplyResources(this.Remark_checkBox, "Remark_checkBox");
            this.Remark_checkBox.Name = "Remark_checkBox";
            this.Remark_checkBox.UseVisualStyleBackColor = true;
            this.Remark_checkBox.CheckedChanged += new System.EventHandler(this.Remark_CheckedChanged);
            // 
            // splitContainer_Score
            // 
            this.splitContainer_Score.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            resources.ApplyResources(this.splitContainer_Score, "splitContainer_Score");
            this.splitContainer_Score.Name = "splitContainer_Score";
            this.splitContainer_Score.Panel1.Controls.Add(this.numericUpDown_Score);
            this.splitContainer_Score.Panel1.Controls.Add(this.scoreLabel);
            this.splitContainer_Score.Panel2.Controls.Add(this.numericUpDown_HalfScore);
            this.splitContainer_Score.Panel2.Controls.Add(this.label_HalfScore_Unit);
            this.splitContainer_Score.Panel2.Controls.Add(this.label_HalfScore);
            this.splitContainer_Score.Panel2.Controls.Add(this.comboBox_ScoreMode);
            this.splitContainer_Score.Panel2.Controls.Add(this.label_ScoreModeTip);
            this.splitContainer_Score.Panel2.Controls.Add(this.label_ScoreMode);
            // 
            // numericUpDown_Score
            // 
            this.numericUpDown_Score.DecimalPlaces = 1;
            resources.ApplyResources(this.numericUpDown_Score, "numericUpDown_Score");
            this.numericUpDown_Score.Increment = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this.numericUpDown_Score.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this.numericUpDown_Score.Name = "numericUpDown_Score";
            this.numericUpDown_Score.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDown_Score.ValueChanged += new System.EventHandler(this.numericUpDown_Score_ValueChanged);
            // 
            // scoreLabel
            // 
            resources.ApplyResources(this.scoreLabel, "scoreLabel");
            this.scoreLabel.Name = "scoreLabel";
            // 
            // numericUpDown_HalfScore
            // 
            this.numericUpDown_HalfScore.DecimalPlaces = 1;
            resources.ApplyResources(this.numericUpDown_HalfScore, "numericUpDown_HalfScore");
            this.numericUpDown_HalfScore.Increment = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this.numericUpDown_HalfScore.Name = "numericUpDown_HalfScore";
            this.numericUpDown_HalfScore.ValueChanged += new System.EventHandler(this.numericUpDown_HalfScore_ValueChanged);
            // 
            // label_HalfScore_Unit
            // 
            resources.ApplyResources(this.label_HalfScore_Unit, "label_HalfScore_Unit");
            this.label_HalfScore_Unit.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label_HalfScore_Unit.Name = "label_HalfScore_Unit";
            // 
            // label_HalfScore
            // 
            resources.ApplyResources(this.label_HalfScore, "label_HalfScore");
            this.label_HalfScore.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label_HalfScore.Name = "label_HalfScore";
            // 
            // comboBox_ScoreMode
            // 
            this.comboBox_ScoreMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBox_ScoreMode, "comboBox_ScoreMode");
            this.comboBox_ScoreMode.FormattingEnabled = true;
            this.comboBox_ScoreMode.Items.AddRange(new object[] {
            resources.GetString("comboBox_ScoreMode.Items"),
            resources.GetString("comboBox_ScoreMode.Items1")});
            this.comboBox_ScoreMode.Name = "comboBox_ScoreMode";
            this.comboBox_ScoreMode.SelectedIndexChanged += new System.EventHandler(this.comboBox_ScoreMode_SelectedIndexChanged);
            // 
            // label_ScoreModeTip
            // 
            resources.ApplyResources(this.label_ScoreModeTip, "label_ScoreModeTip");
            this.label_ScoreModeTip.ForeColor = System.Drawing.Color.FromArgb(117, 117, 117);
            this.label_ScoreModeTip.Name = "label_ScoreModeTip";
            // 
            // label_ScoreMode
            // 
            resources.ApplyResources(this.label_ScoreMode, "label_ScoreMode");
            this.label_ScoreMode.Name = "label_ScoreMode";
            // 
            // panel_Options
            // 
            this.panel_Options.Controls.Add(this.label_DeleteOpt);
            this.panel_Options.Controls.Add(this.groupPanel);
            this.panel_Options.Controls.Add(this.problemLabel);
            resources.ApplyResources(this.panel_Options, "panel_Options");
            this.panel_Options.Name = "panel_Options";
            // 
            // label_DeleteOpt
            // 
            resources.ApplyResources(this.label_DeleteOpt, "label_DeleteOpt");
            this.label_DeleteOpt.ForeColor = System.Drawing.Color.FromArgb(117, 117, 117);
            this.label_DeleteOpt.Name = "label_DeleteOpt";
            // 
            // groupPanel
            // 
            resources.ApplyResources(this.groupPanel, "groupPanel");
            this.groupPanel.Name = "groupPanel";
            // 
            // problemLabel
            // 
            resources.ApplyResources(this.problemLabel, "problemLabel");
            this.problemLabel.Name = "problemLabel";
            // 
            // mainPanel
            // 
            resources.ApplyResources(this.mainPanel, "mainPanel");
            this.mainPanel.Name = "mainPanel";
            // 
            // panel_ProblemType
            // 
            this.panel_ProblemType.Controls.Add(this.comboBox_SwitchProblemType);
            this.panel_ProblemType.Controls.Add(this.label_SwitchProblemType);
            resources.ApplyResources(this.panel_ProblemType, "panel_ProblemType");
            this.panel_ProblemType.Name = "panel_ProblemType";
            // 
            // comboBox_SwitchProblemType
            // 
            this.comboBox_SwitchProblemType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBox_SwitchProblemType, "comboBox_SwitchProblemType");
            this.comboBox_SwitchProblemType.FormattingEnabled = true;
            this.comboBox_SwitchProblemType.Name = "comboBox_SwitchProblemType";
            this.comboBox_SwitchProblemType.SelectedIndexChanged += new System.EventHandler(this.comboBox_SwitchProblemType_SelectedIndexChanged);
            // 
            // label_SwitchProblemType
            // 
            resources.ApplyResources(this.label_SwitchProblemType, "label_SwitchProblemType");
            this.label_SwitchProblemType.Name = "label_SwitchProblemType";
            // 
            // splitContainer
            // 
            this.splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            resources.ApplyResources(this.splitContainer, "splitContainer");
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Panel1.Controls.Add(this.panel_ProblemType);
            this.splitContainer.Panel2.Controls.Add(this.panel_ProblemSettings);
            this.splitContainer.TabStop = false;
            // 
            // MultipleChoiceOptions
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.splitContainer);
            this.Name = "MultipleChoiceOptions";
            this.Load += new System.EventHandler(this.MultipleChoiceOptions_Load);
            this.panel_ProblemSettings.ResumeLayout(false);
            this.AddRemarkPanel.ResumeLayout(false);
            this.AddRemarkPanel.PerformLayout();
            this.Remark_panel.ResumeLayout(false);
            this.Remark_panel.PerformLayout();
            this.splitContainer_Score.Panel1.ResumeLayout(false);
            this.splitContainer_Score.Panel1.PerformLayout();
            this.splitContainer_Score.Panel2.ResumeLayout(false);
            this.splitContainer_Score.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer_Score)).EndInit();
            this.splitContainer_Score.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_Score)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_HalfScore)).EndInit();
            this.panel_Options.ResumeLayout(false);
            this.panel_Options.PerformLayout();
            this.panel_ProblemType.ResumeLayout(false);
            this.panel_ProblemType.PerformLayout();
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
