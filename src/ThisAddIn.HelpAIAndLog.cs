/*
 * Groups several ThisAddIn helpers: opening a help presentation, switching the numbered
 * configuration index, AI assistant slide operations, and debug logging. The slide-facing methods
 * check Dispatcher.CheckAccess and, when called from another thread, re-run themselves
 * synchronously through Dispatcher.Invoke, so the COM object model is only touched on the
 * dispatcher thread. AI assistant calls share one InteractionAssistant per presentation, cached in
 * AIAssistantCardsTable by TryGetInteractionAssistant. Logging shares the static logs buffer
 * between log(), which appends under a lock, and a timer callback that drains it into the log
 * form. It also shares the two-slot heartbeat arrays between LogHeartBeat, which fills them, and
 * log(), which flushes them as prefix lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.IO.Packaging;
using System.Windows;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;

using Office = Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;

using static System.Net.Mime.MediaTypeNames;

using System.Reflection;

using Rain.Conf;
using RainUtils;
using Rain.Definations;
using r = RainData.Properties.Resources;
using RainData;
using Rain.Debug;
using System.Runtime.InteropServices.ComTypes;

namespace Rain
{
    public partial class ThisAddIn
    {
        #region lower
        /// <summary>
        /// Reuses the help presentation already held in HelpPres when IsHelpPres accepts it for the
        /// temp path, and only brings its first window forward. Otherwise it copies the file from
        /// the install directory into the temp folder, overwriting any earlier copy, and opens that
        /// copy. The Open arguments ask for a read-write presentation that is not untitled and has
        /// a window.
        /// </summary>
        public void OpenHelpPres()
        {
            // A fixed file name means every call targets the same temp copy, which is also the
            // path IsHelpPres is checked against.
            var presFileName = "V4.4.pptx";
            var presFilePath = Path.Combine(Path.GetTempPath(), presFileName);

            try
            {
                // Any exception from the check is handled like a mismatch: HelpPres is cleared and
                // the file is copied and opened again below.
                if (IsHelpPres(HelpPres, presFilePath))
                {
                    try
                    {
                        // A failed activation is ignored, and the method still returns without
                        // opening a second copy.
                        HelpPres.Windows[1].Activate();
                    }
                    catch { }
                    return;
                }
                else
                {
                    HelpPres = null;
                }
            }
            catch
            {
                HelpPres = null;
            }
            

            // When no install path is found, nothing is opened and HelpPres stays null.
            var installPath = RegistryHelpers.GetInstallPath(null);
            if (!string.IsNullOrEmpty(installPath))
            {
                var tempPath = Path.Combine(installPath, presFileName);
                if (File.Exists(tempPath))
                {
                    try
                    {
                        // A failed copy is swallowed. If a temp copy from an earlier call still
                        // exists, the File.Exists check below opens that older copy.
                        File.Copy(tempPath, presFilePath, true);
                    }catch { }
                    if(File.Exists(presFilePath))
                    {
                        HelpPres = Globals.ThisAddIn.Application.Presentations.Open(presFilePath, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoTrue);
                        // The add-in's ribbon tab is activated only for WPP, or when the numeric
                        // version value is 14 or higher. Other versions keep whatever tab was
                        // showing.
                        if (Globals.ThisAddIn.AppVersion == ApplicationVersion.WPP || (int)Globals.ThisAddIn.AppVersion >= 14)
                        {
                            try
                            {
                                Globals.Ribbons.RainRibbon.blTab.RibbonUI.ActivateTab(Conf.Config_Addin.RIBBON_ID);
                            }
                            catch { }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Requests a switch to another configuration index through the messager without applying
        /// it locally. Only indexes 0 to 17 that differ from the current one are handled; 18, or
        /// the current index, does nothing. If the connection thread is down, the index is parked
        /// in SwitchingConfigIndexTo and a connection is started. If a retry is in progress, the
        /// index is parked and Reconnect is called. In both cases the starting mask is shown.
        /// Otherwise no index is pending and the request is queued at once.
        /// </summary>
        internal void SendSwitchConfigIndex(int newIndex)
        {
            if(newIndex != Config.CONFIG_INDEX && newIndex >= 0 && newIndex <= 17)
            {
                try
                {
                    // With no messager, nothing happens and no pending index is recorded.
                    if(RainMessager!= null)
                    {
                        if (!Globals.ThisAddIn.RainMessager.ConnectionThreadIsAlive)
                        {
                            SwitchingConfigIndexTo = newIndex;
                            Globals.ThisAddIn.RainMessager.initConnection(true);
                            ShowStartingRCMask();
                        }
                        else if (Globals.ThisAddIn.RainMessager.RetryConnExe)
                        {
                            SwitchingConfigIndexTo = newIndex;
                            Globals.ThisAddIn.RainMessager.Reconnect();
                            ShowStartingRCMask();
                        }
                        else
                        {
                            // -1 marks that no switch is waiting for a connection, because this
                            // request goes out directly.
                            SwitchingConfigIndexTo = -1;
                            RainMessager.WSSendQ(new { type = "switchconfigindex", configIndex = newIndex, configIndexes = Conf.ConfigHelper.CurConfigIndexesStr }, false);
                        }
                    }
                }
                catch { }
            }
        }
        /// <summary>
        /// Applies a new configuration index locally in separate stages, each wrapped in its own
        /// try so that a failure in one does not skip the rest. The stages run in this order: log
        /// out, store and announce the index, choose logo resources, refresh the UI. It accepts the
        /// same 0 to 17 range as SendSwitchConfigIndex and ignores the current index. isInit
        /// suppresses the outgoing notification.
        /// </summary>
        internal void SwitchConfigIndex(int newIndex, bool isInit)
        {
            if (newIndex != Config.CONFIG_INDEX && newIndex >= 0 && newIndex <= 17)
            {
                try
                {
                    if (Globals.ThisAddIn.IsLogin)
                    {
                        // Logging out happens before the index changes, so the logout runs under
                        // the configuration that was active at login.
                        Globals.Ribbons.RainRibbon.DoLogout();
                    }
                }
                catch (Exception)
                {

                }

                try
                {
                    // Assigned first because the settings comparison and the log line below read
                    // Config.CONFIG_INDEX rather than newIndex.
                    Config.CONFIG_INDEX = newIndex;
                    
                    if(!isInit && RainMessager != null)
                    {
                        RainMessager.WSSendQ(new { type = "switchconfigindex", configIndex = newIndex, configIndexes = Conf.ConfigHelper.CurConfigIndexesStr }, false);
                    }
                    //更新下用户设置
                    var userIndyStr = Config.CONFIG_INDEX.ToString();
                    // The setting is stored as a string. Comparing string forms skips the Save and
                    // SetUserConfig calls when the stored value already matches, for example when
                    // "3" is stored and the new index is 3.
                    if (!string.Equals(Properties.Settings.Default.CONFIG_INDEX, userIndyStr))
                    {
                        Properties.Settings.Default.CONFIG_INDEX = userIndyStr;
                        Properties.Settings.Default.Save();
                        this.SetUserConfig();
                    }
                    log("ProductID       = " + Config.CONFIG_INDEX.ToString(), LogLevel.High);
                }
                catch
                {
                }

                try
                {
                    // Index 0 uses default resources only while FuncStatus.SwitchRain is set, and
                    // reports CResources.useDefault as the custom flag. Indexes 4 and 10 turn
                    // defaults off and report custom as true. Every other case, including index 0
                    // without SwitchRain, goes through CustomLogo.
                    if (Config.CONFIG_INDEX == 0 && FuncStatus.SwitchRain)
                    {
                        CResources.SetDefault(true);
                        if(RainMessager != null)
                        {
                            Globals.ThisAddIn.RainMessager.WSSend(new { act = "customlogo", custom = CResources.useDefault }, true);
                        }
                    }
                    else if(Config.CONFIG_INDEX == 4 || Config.CONFIG_INDEX == 10)
                    {
                        CResources.SetDefault(false);
                        if (RainMessager != null)
                        {
                            Globals.ThisAddIn.RainMessager.WSSend(new { act = "customlogo", custom = true }, true);
                        }
                    }
                    else
                    {
                        Globals.ThisAddIn.CustomLogo();
                    }
                }
                catch (Exception)
                {

                }

                try
                {   //触发Ribbon
                    // The UI refresh runs last so the ribbon, a visible login dialog and the user
                    // info dialog all read the index that was just applied.
                    if (Globals.Ribbons.RainRibbon != null)
                    { 
                        Globals.Ribbons.RainRibbon.ResetSwitchConfigIndexUI();
                    }
                    //触发登录框背景
                    if (LoginDialog != null && LoginDialog.IsShow)
                    {
                        LoginDialog.ResetSwitchConfigIndexUI();
                        // Only a login dialog that is currently shown gets its background reset
                        // and its connection restarted. A hidden dialog is left alone.
                        LoginDialog.ResetAndConnect(1000);
                    }

                    if(userInfoDialog != null)
                    {
                        userInfoDialog.ResetCurServerName();
                    }
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Returns the text of the shapes recorded as selected for the active presentation, one
        /// AppendLine per text-bearing shape, or null when there is nothing. The selection comes
        /// from selectedShapeRangeTable, not from the live window selection. Exceptions are logged
        /// and also give null.
        /// </summary>
        internal string TextsOfSelectedShapes()
        {
            string textStr = null;
            try
            {
                if (Globals.ThisAddIn.Dispatcher.CheckAccess())
                {
                    
                    Presentation pres = this.Application.ActivePresentation;
                    ShapeRange shapeRange = null;
                    // A presentation not yet in the table is registered with a null range, so this
                    // call returns null for it.
                    if (selectedShapeRangeTable.ContainsKey(pres))
                    {
                        shapeRange = selectedShapeRangeTable[pres];
                    }
                    else
                    {
                        selectedShapeRangeTable[pres] = null;
                    }
                    if(shapeRange != null && shapeRange.Count > 0)
                    {
                        StringBuilder txts = new StringBuilder();
                        // COM ShapeRange indexing is 1-based, so the loop runs from 1 to Count
                        // inclusive.
                        for (int i = 1; i <= shapeRange.Count; i++)
                        {
                            GetTextsOfShape(shapeRange[i], ref txts);
                        }
                        // An empty builder yields null rather than an empty string, so callers
                        // only need a null check.
                        if (txts.Length > 0)
                        { 
                            textStr = txts.ToString();
                        }
                    }
                }
                else
                {
                    // Invoke blocks until the recursive call has run on the dispatcher thread, so
                    // textStr holds its result before the return below.
                    Globals.ThisAddIn.Dispatcher.Invoke(() =>
                    {
                        textStr = TextsOfSelectedShapes();
                    });
                }
            }catch(Exception e)
            {
                log("Get texts of selected Shapes Failed." + Environment.NewLine +
                    e.ToString(), LogLevel.Exception);
            }

            return textStr;
        }
        /// <summary>
        /// Recursively appends shape text to texts. A group with at most GroupItemsLimit items is
        /// walked item by item, and the group adds nothing of its own. A larger group falls through
        /// and is treated as one shape, using its own text frame. Each non-empty text is appended
        /// with a newline. For example, a group of boxes with "A", "B" and no text gives "A" and
        /// "B" on two lines. The ref parameter lets a null builder be replaced with a new one.
        /// </summary>
        static void GetTextsOfShape(Microsoft.Office.Interop.PowerPoint.Shape pShape, ref StringBuilder texts)
        {
            if(texts == null)
            {
                texts = new StringBuilder();
            }

            if(pShape.Type == Office.MsoShapeType.msoGroup && pShape.GroupItems.Count <= GroupItemsLimit)
            {
                for(int i = 1; i <= pShape.GroupItems.Count; i++)
                {
                   GetTextsOfShape(pShape.GroupItems[i], ref texts);
                }
                return;
            }
            
            // The conditions short-circuit, so TextFrame is read only when the shape reports a
            // text frame and TextRange only when that frame has text.
            if(pShape.HasTextFrame == Office.MsoTriState.msoTrue
                && pShape.TextFrame.HasText == Office.MsoTriState.msoTrue
                && !string.IsNullOrEmpty(pShape.TextFrame.TextRange.Text))
            {
                texts.AppendLine(pShape.TextFrame.TextRange.Text);
            }
        }
        /// <summary>
        /// Inserts HTML text as an item on the current slide, sized from the slide layout. It does
        /// this only in normal view and only for non-empty text. A layout of 960 by 540 gives a
        /// width of 960/7*5 = 685.71, a height of 685.71/1.4 = 489.80, and a left of 137.14,
        /// leaving equal side margins. The top is (540-489.80)/2 = 25.10, which centres the box
        /// vertically. Failures are logged rather than thrown.
        /// </summary>
        internal void AddTextbox2ActiveSlide(string text, Dictionary<string, string> shapeTagDict = null)
        {
            if (!string.IsNullOrEmpty(text))
            {
                try { 
                        
                    if (Globals.ThisAddIn.Dispatcher.CheckAccess())
                    {
                        if(Globals.ThisAddIn.Application.ActiveWindow.ViewType == PpViewType.ppViewNormal)
                        { 
                            var slide = GetCurrentSlide();
                            if (slide != null)
                            {
                                var layoutW = slide.CustomLayout.Width;
                                var layoutH = slide.CustomLayout.Height;
                                var shapeX = layoutW / 7;
                                var shapeY = (layoutH - layoutW / 7 * 5 / 1.4f) / 2;
                                var shapeW = layoutW / 7 * 5;
                                var shapeH = layoutW / 7 * 5/ 1.4f;
                                // ChangingSelection stays true only while the item is being added.
                                // The finally block clears it even when AddItemFromHtml throws.
                                this.ChangingSelection = true;
                                try
                                {
                                    PpUtils.AddItemFromHtml(text, slide, shapeX, shapeY, shapeW, shapeH, Color.Black, shapeTagDict);
                                }
                                finally
                                {
                                    this.ChangingSelection = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        Globals.ThisAddIn.Dispatcher.Invoke(() =>
                        {
                            AddTextbox2ActiveSlide(text, shapeTagDict);
                        });
                    }
                }catch(Exception e)
                {
                    log("Add Textbox to active Slide Failed." + Environment.NewLine +
                        e.ToString(), LogLevel.Exception);
                }
            }
        }
        /// <summary>
        /// Writes an AI interaction setting for the current slide. It first switches the window to
        /// normal view and activates pane 2. It continues only when that pane shows a slide. The
        /// slide's existing interactions are parsed into an AIInteractions object and updated
        /// through SetAIInteraction. Every exception is swallowed, so the caller gets no failure
        /// signal.
        /// </summary>
        internal void SetAIInteraction(string shapeId, int interactionType, string src, int buttonStyle,
                string label = null, string interactionid = null, int envid = 0, string agentid = null, ulong tagId = 0UL)
        {
            try
            {
                if (Globals.ThisAddIn.Dispatcher.CheckAccess())
                {
                    try
                    {
                        if (Globals.ThisAddIn.Application.ActiveWindow.ViewType != PpViewType.ppViewNormal)
                        {
                            Globals.ThisAddIn.Application.ActiveWindow.ViewType = PpViewType.ppViewNormal;
                        }
                        Globals.ThisAddIn.Application.ActiveWindow.Panes[2].Activate();
                        if (Globals.ThisAddIn.Application.ActiveWindow.Panes[2].ViewType == PpViewType.ppViewSlide)
                        {

                            Microsoft.Office.Interop.PowerPoint.Slide targetSlide = null;
                            try
                            {
                                // If the view has no slide, the method quits without changing
                                // anything.
                                targetSlide = Globals.ThisAddIn.Application.ActiveWindow.View.Slide as Microsoft.Office.Interop.PowerPoint.Slide;
                            }
                            catch(Exception)
                            {
                                return;
                            }

                            Rain.AIAssistant.AIInteractions aes = null;
                            List<string> log = null;
                            try
                            {
                                aes = ParseAIInteractionsFromSlide(Application.ActivePresentation, targetSlide, ref log);
                            }
                            catch { }

                            // The target shape id must carry the prefix that GetShapeIdPrefix
                            // builds for this presentation and slide. Only the part after the
                            // prefix is passed on. An id without that prefix is handled exactly
                            // like an empty one: null is passed as the shape id.
                            if (string.IsNullOrEmpty(shapeId))
                            {
                                aes.SetAIInteraction(null, interactionType, src, buttonStyle, label, interactionid, envid, agentid, tagId);
                            }
                            else
                            {
                                string PREF = AIAssistant.AIAssistantUtils.GetShapeIdPrefix(Application.ActivePresentation, targetSlide);
                                if (shapeId.StartsWith(PREF))
                                {
                                    shapeId = shapeId.Substring(PREF.Length);
                                    aes.SetAIInteraction(shapeId, interactionType, src, buttonStyle, label, interactionid,envid, agentid, tagId);
                                }
                                else
                                {
                                    aes.SetAIInteraction(null, interactionType, src, buttonStyle, label, interactionid, envid, agentid, tagId);
                                }
                            }

                        }
                    }catch { }

                }
                else
                {
                    Globals.ThisAddIn.Dispatcher.Invoke(() =>
                    {
                        SetAIInteraction(shapeId, interactionType, src,
                            buttonStyle, label, interactionid, envid, agentid, tagId);
                    });
                }
            }catch { }
        }
        /// <summary>
        /// Validates a presentation and starts an AI assistant parse on it. An empty path checks
        /// the active presentation and any other value checks that specific file; both checks also
        /// report pluginEditing and fromDraft. When validation fails, a parse-progress message
        /// carrying state 80 and both flags is queued, and no parse runs. Otherwise the cached or
        /// newly created assistant for the presentation runs its parse.
        /// </summary>
        internal void AIAssistantTryParsePres(string presPath, bool rerun = false)
        {
            Presentation pres = null;
            // callFromBG is always false here, so a failed check always queues the progress
            // message when a messager exists.
            bool callFromBG = false;

            bool pluginEditing;
            bool fromDraft;
            #region 1. 检查文件是否符合规范，并获得Presentation对象
            if (string.IsNullOrEmpty(presPath))
            {
                pres = Globals.ThisAddIn.CheckPresentation(out pluginEditing, out fromDraft, null, callFromBG);
            }
            else
            {
                pres = Globals.ThisAddIn.CheckSpecifiedPresentation(out pluginEditing, out fromDraft, presPath, callFromBG);
            }
            #endregion

            if (pres == null)
            {
                if(!callFromBG)
                { 
                    Globals.ThisAddIn.RainMessager?.WSSendQ(new { msgType = "aiassistantparseprogress", progressState = 80, pluginEditing, fromDraft }, false);
                }
                return;
            }

            //解析
            Rain.AIAssistant.InteractionAssistant ia = TryGetInteractionAssistant(pres);
            if (ia != null)
            {
                if (rerun)
                {
                    ia.RunParse(false, 100, 100);
                }
                else
                {
                    ia.RunParse(false, 100, 100);
                }
            }
        }
        /// <summary>
        /// Forwards the data-completed flag for a whole presentation to its assistant. It does
        /// nothing when no assistant can be obtained.
        /// </summary>
        internal void AIAssistantSetDataCompleted(Microsoft.Office.Interop.PowerPoint.Presentation targetPres, bool dataCompleted)
        {
            Rain.AIAssistant.InteractionAssistant ia = TryGetInteractionAssistant(targetPres);
            if (ia != null)
            {
                ia.SetDataCompleted(dataCompleted);
            }
        }
        /// <summary>
        /// Slide-level form of the overload above, forwarding the flag for a single slide.
        /// </summary>
        internal void AIAssistantSetDataCompleted(Microsoft.Office.Interop.PowerPoint.Presentation targetPres,
            Microsoft.Office.Interop.PowerPoint.Slide targetSlide, bool dataCompleted)
        {
            Rain.AIAssistant.InteractionAssistant ia = TryGetInteractionAssistant(targetPres);
            if (ia != null)
            {
                ia.SetDataCompleted(targetSlide, dataCompleted);
            }
        }
        /// <summary>
        /// Asks the presentation's assistant whether the slide still needs parsing. It returns
        /// false when no assistant can be obtained.
        /// </summary>
        internal bool AIAssistantSlideNeedToBeParsed(Microsoft.Office.Interop.PowerPoint.Presentation targetPres, 
              Microsoft.Office.Interop.PowerPoint.Slide targetSlide)
        {
            bool needToBeParsed = false;

            Rain.AIAssistant.InteractionAssistant ia = TryGetInteractionAssistant(targetPres);
            if (ia != null)
            {
                needToBeParsed = ia.GetSlideNeedToBeParsed(targetSlide);
            }

            return needToBeParsed;
        }
        /// <summary>
        /// Returns the InteractionAssistant for a presentation and creates it on first use. A null
        /// presentation means the active one. The assistant is stored in AIAssistantCardsTable, so
        /// later calls for the same presentation share one instance and its state. An entry holding
        /// null is replaced. Any exception, including one from the constructor, results in null.
        /// </summary>
        internal Rain.AIAssistant.InteractionAssistant TryGetInteractionAssistant(Microsoft.Office.Interop.PowerPoint.Presentation pres)
        {
            Rain.AIAssistant.InteractionAssistant ia = null;

            try
            {
                if (Globals.ThisAddIn.Dispatcher.CheckAccess())
                {
                    if(pres == null)
                    {
                        pres = Globals.ThisAddIn.Application.ActivePresentation;
                    }

                    //是否已解析过
                    if (!Globals.ThisAddIn.AIAssistantCardsTable.TryGetValue(pres, out ia) || ia == null)
                    {
                        ia = new Rain.AIAssistant.InteractionAssistant(pres);
                        Globals.ThisAddIn.AIAssistantCardsTable[pres] = ia;
                    }

                }
                else
                {
                    Globals.ThisAddIn.Dispatcher.Invoke(() =>
                    {
                        ia = TryGetInteractionAssistant(pres);
                    });
                }
            }
            catch { }

            return ia;

        }
        /// <summary>
        /// Adds a placeholder video shape to the current slide and tags it with the environment,
        /// type and id of the AI video. Agent and knowledge node tags are added only when those
        /// values are non-empty. The new shape is selected. slideSpecified is false only when
        /// normal view has no current slide. intersectant reports whether the new shape still
        /// overlaps an existing fake-window shape after it has been offset.
        /// </summary>
        internal void AddVideoRect2ActiveSlide(string envId, string videoType, string videoId, string title,
            string agentId, string nodeIds, out bool slideSpecified, out bool intersectant)
        {
            slideSpecified = true;
            intersectant = false;
            // Out parameters cannot be captured by the lambda used for the cross-thread call, so
            // these locals carry the results back and are copied to the outs at the end.
            bool _slideSpecified = true;
            bool _intersectant = false;

            try
            {
                if (Globals.ThisAddIn.Dispatcher.CheckAccess())
                {
                    if(Globals.ThisAddIn.Application.ActiveWindow.ViewType == PpViewType.ppViewNormal)
                    {
                        var slide = GetCurrentSlide();
                        if(slide == null)
                        {
                            _slideSpecified = false;
                            // The outs are set here because this return skips the copy at the end
                            // of the method.
                            slideSpecified = _slideSpecified;
                            return;
                        }
                        if (slide != null)
                        {
                            try
                            {
                                //获取已存在的假窗口，以便避免新添加的假窗口重叠
                                List<Microsoft.Office.Interop.PowerPoint.Shape> FakeWndShapes = new List<Microsoft.Office.Interop.PowerPoint.Shape>();
                                bool foundExistedSame = false;
                                // Existing fake-window shapes are collected before the new one is
                                // added, so the new shape is never among them.
                                PPTTagUtils.GetFakeWndShapes(slide.Shapes, ref FakeWndShapes, string.Format("rain://resourcevideo/{0}/{1}/{2}", envId, videoType, videoId), ref foundExistedSame);

                                Microsoft.Office.Interop.PowerPoint.Shape shape = null;

                                try
                                {
                                    this.ChangingSelection = true;
                                    shape = Rain.Utils.AddFakeVideoShape(slide, r.String_VIDEO_AIRES_RECTANGLE_TITLE,
                                        string.IsNullOrEmpty(title) ? string.Empty :
                                        string.Format(r.String_VIDEO_GENERAL_RECTANGLE_TEXTFORMAT, title),
                                        r.String_VIDEO_GENERAL_RECTANGLE_TIPS);


                                    if (shape != null)
                                    {
                                        try
                                        {
                                            if (!string.IsNullOrEmpty(agentId))
                                            {
                                                PPTTagUtils.SetShapeTag(shape, PPTTagUtils.AI_AGENT_ID_TAG, agentId);
                                            }
                                        }
                                        catch { }
                                        try
                                        {
                                            if (!string.IsNullOrEmpty(nodeIds))
                                            {
                                                PPTTagUtils.SetShapeTag(shape, PPTTagUtils.KNOWLEDGE_NODE_IDS_TAG, nodeIds);
                                            }
                                        }
                                        catch { }

                                        PPTTagUtils.SetShapeTag(shape, PPTTagUtils.AIRES_VIDEO_ENVID_TAG, envId);
                                        PPTTagUtils.SetShapeTag(shape, PPTTagUtils.AIRES_VIDEO_TYPE_TAG, videoType);
                                        PPTTagUtils.SetShapeTag(shape, PPTTagUtils.AIRES_VIDEO_ID_TAG, videoId);

                                        shape.Select();                                        
                                    }

                                }
                                finally
                                {
                                    this.ChangingSelection = false;
                                }

                                //处理假窗口的重叠情况
                                if (FakeWndShapes.Count > 0)
                                {
                                    // The new shape is stepped from the last collected fake window
                                    // by one tenth of its own width, on both axes. Each step is
                                    // applied only if it keeps the shape's left or top edge within
                                    // the first half of the layout. For example, with the last
                                    // window at left 100 and top 80, a new shape 400 wide, and a
                                    // 960 by 540 layout, the new position is left 140 and top 120.
                                    // With the last window at left 460, the new left would be 500,
                                    // which is over 480, so the left edge stays where it is.
                                    float newLeft = FakeWndShapes[FakeWndShapes.Count - 1].Left + (shape.Width / 10);
                                    if (newLeft <= slide.CustomLayout.Width / 2)
                                    {
                                        shape.Left = newLeft;
                                    }
                                    float newTop = FakeWndShapes[FakeWndShapes.Count - 1].Top + (shape.Width / 10);
                                    if (newTop <= slide.CustomLayout.Height / 2)
                                    {
                                        shape.Top = newTop;
                                    }
                                    try
                                    {
                                        foreach(var fake in FakeWndShapes)
                                        {
                                            // This is an axis-aligned rectangle overlap test with
                                            // strict comparisons. Shapes that only touch at an
                                            // edge do not count as intersecting. The first overlap
                                            // found ends the loop.
                                            if (fake.Left < (shape.Left + shape.Width)
                                                && (fake.Left + fake.Width) > shape.Left
                                                && fake.Top < (shape.Top + shape.Height)
                                                && (fake.Top + fake.Height) > shape.Top)
                                            {
                                                //交叉
                                                _intersectant = true;
                                                break;
                                            }
                                        }
                                    }
                                    catch { }
                                }
                            }catch { }

                            
                        }
                    }
                }
                else
                {
                    // The recursive call runs synchronously on the dispatcher thread and writes
                    // its results into the locals, which the assignments below copy out.
                    Globals.ThisAddIn.Dispatcher.Invoke(() =>
                    {
                        AddVideoRect2ActiveSlide(envId, videoType, videoId, title, agentId, nodeIds, 
                            out  _slideSpecified, out _intersectant);
                    });
                }
            }
            catch (Exception e)
            {
                log("Add Textbox to active Slide Failed." + Environment.NewLine +
                    e.ToString(), LogLevel.Exception);
            }

            slideSpecified = _slideSpecified;
            intersectant = _intersectant;
        }

        //Assist
        internal void AIResQue2ProblemSlide_Texts(Rain.Problem.LibQuestion q, ref HtmlParseResult htmlRes)
        {
            // Delegates to the library-question routine that fills htmlRes with the question's
            // parsed text and resource entries.
            LibQue2ProblemSlide_Texts(q, ref htmlRes);
        }
        /// <summary>
        /// Sets the local path of every image and media entry from its src. A src containing '%' is
        /// percent-decoded first; for example "a%20b.png" becomes "a b.png". Any other src is used
        /// unchanged. Each entry has its own try, so one bad entry does not stop the others. A null
        /// result is ignored.
        /// </summary>
        internal void AIResQue2ProblemSlide_ProcessResources(HtmlParseResult htmlRes)
        {
            try
            {
                if (htmlRes != null)
                {
                    if (htmlRes.ImagePath.Count > 0)
                    {
                        foreach (var kv in htmlRes.ImagePath)
                        {
                            try
                            {
                                if (kv.Value.src.Contains("%"))
                                {
                                    kv.Value.path = Uri.UnescapeDataString(kv.Value.src);
                                }
                                else
                                {
                                    kv.Value.path = kv.Value.src;
                                }
                            }
                            catch { }
                        }
                    }
                    if (htmlRes.MediaPath.Count > 0)
                    {
                        foreach (var kv in htmlRes.MediaPath)
                        {
                            try
                            {
                                if (kv.Value.src.Contains("%"))
                                {
                                    kv.Value.path = Uri.UnescapeDataString(kv.Value.src);
                                }
                                else
                                {
                                    kv.Value.path = kv.Value.src;
                                }
                            }
                            catch { }
                        }
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Releases the resources held by htmlRes through the shared library-question routine.
        /// </summary>
        internal void AIResQue2ProblemSlide_ReleaseResources(HtmlParseResult htmlRes)
        {
            LibQue2ProblemSlide_ReleaseResources(htmlRes);
        }

        /// <summary>
        /// Creates the problem slide after afterSlide through the shared library-question routine
        /// and returns the new slide.
        /// </summary>
        internal Microsoft.Office.Interop.PowerPoint.Slide AIResQue2ProblemSlide_Create(Rain.Problem.LibQuestion q,
            Microsoft.Office.Interop.PowerPoint.Slide afterSlide, HtmlParseResult htmlRes, Rain.Problem.ProblemFrom from)
        {
            return LibQue2ProblemSlide_Create(q, afterSlide, htmlRes, from);
        }
        #endregion

        #region Debugging (专门用于调试的方法和工具)
        #region initialization & Start
        /// <summary>
        /// Shows the log form, creating it again if it was never made or has been disposed. The
        /// drain timer is created stopped: both its due time and its period are Infinite. It only
        /// starts when log() queues text.
        /// </summary>
        private void initDebug()
        {
            if (logForm == null || logForm.IsDisposed)
            {
                logForm = new LogForm();
            }
            logForm.Show();

            _logsTimer = new System.Threading.Timer(LogsTimer_Ticks, null,
                System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
        }

        /// <summary>
        /// Drains the shared logs buffer into the log form. The timer is stopped first so ticks
        /// cannot overlap. _logging keeps log() from restarting the timer while the drain runs. The
        /// loop repeats while the buffer is non-empty, so lines appended during a drain are picked
        /// up in the same tick. The timer stays stopped afterwards until the next log() call.
        /// </summary>
        private void LogsTimer_Ticks(object status) {
            _logsTimer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
            _logging = true;
            try
            {
                while (logs.Length > 0)
                {
                    string logText = null;
                    // When the lock is busy, this thread waits one second and tries again rather
                    // than blocking inside Monitor.Enter.
                    if (Monitor.TryEnter(logs))
                    {
                        try
                        {
                            // The text is copied and the buffer cleared under the lock, so the
                            // slower UI append happens after the lock is released.
                            logText = logs.ToString();
                            logs.Clear();
                        }
                        finally
                        {
                            Monitor.Exit(logs);
                        }
                    }
                    else
                    {
                        //重试，2020.05.05，某特定机型上，横竖切换频繁时有死锁
                        System.Threading.Thread.Sleep(1000);
                        continue;
                    }

                    if (logText != null)
                    {
                        try
                        {
                            if (logForm != null && !logForm.IsDisposed)
                            {
                                // Invoke runs the append on the form's own thread and blocks this
                                // timer thread until it finishes, which keeps batches in order.
                                logForm.Invoke(new MethodInvoker(() =>
                                {
                                    try
                                    {
                                        logForm.appendLogs(logText);
                                    }
                                    catch { }
                                }));
                            }
                        }
                        catch { }

                    }

                
                }
            }
            catch { }
            _logging = false;
        }

        /// <summary>
        /// Creates the debug window on first use, shows it on page 3 and maximizes it. The position
        /// and size arguments are not read.
        /// </summary>
        public void ShowDebugWin_DanmakuPreview(double left, double top, double width, double height)
        {
            if (debugWin == null)
            {
                debugWin = new DebugWin();
                debugWin.SlideShowWnd = null;
            }
            debugWin.ShowWin(3, -1);
            debugWin.WindowState = System.Windows.WindowState.Maximized;

            debugWin.Show();
        }
        public void PreviewDanmaku(string value)
        {
            // Text is sent only while the debug window exists and page 3 is the active page, the
            // page ShowDebugWin_DanmakuPreview opens.
            if (debugWin != null && debugWin.ActivePageIndex == 3)
            {
                debugWin.dc.Shoot(value, true);
            }
        }

        public void CloseDebugWindow()
        {
            if(debugWin != null)
            {
                debugWin.Close();
                // Setting the field to null makes the next show call create a new window rather
                // than reuse a closed one.
                debugWin = null;
            }
        }
        /// <summary>
        /// If the debug window is missing or hidden, it is shown, activated and then, by default,
        /// closed at once, so no debug window remains. If it is already visible, it is only
        /// activated.
        /// </summary>
        public void ShowDebugWin_ExchangeFocus(double left, double top, double width, double height, bool closeWhenUsed = true)
        {
            if (debugWin == null || debugWin.Visibility != System.Windows.Visibility.Visible)
            {
                ShowDebugWin_DanmakuPreview(left, top, width, height);
                debugWin.Activate();
                if (closeWhenUsed)
                {
                    this.CloseDebugWindow();
                }
            }
            else
            {
                debugWin.Activate();
            }
        }
        #endregion



        #region 底层
        /// <summary>
        /// Returns a fixed-width, 12-character label for the host version so log lines stay
        /// aligned. The label is computed once and cached in sm_appVerStr. The blank label is also
        /// cached because it is not an empty string. Unlisted versions whose numeric value is above
        /// 16 get the "2016+" label; others get blanks.
        /// </summary>
        private static string GetAppVersionStr()
        {
            if (string.IsNullOrEmpty(sm_appVerStr))
            {
                var appVersion = Globals.ThisAddIn.AppVersion;
                switch (appVersion)
                {
                    case ApplicationVersion.WPP:
                        sm_appVerStr = "  WPP       ";
                        break;
                    case ApplicationVersion.PPT2007:
                        sm_appVerStr = "  PPT2007   "; break;
                    case ApplicationVersion.PPT2010:
                        sm_appVerStr = "  PPT2010   ";break;
                    case ApplicationVersion.PPT2013:
                        sm_appVerStr = "  PPT2013   "; break;
                    case ApplicationVersion.PPT2016:
                        sm_appVerStr = "  PPT2016   "; break;
                    default:
                        if((int)appVersion > 16)
                        {
                            sm_appVerStr = "  PPT2016+  ";
                        }
                        else
                        {
                            sm_appVerStr = "            ";
                        }
                        break;
                }
            }

            return sm_appVerStr;
        }

        /// <summary>
        /// Shared buffer: log() appends to it under lock(logs), and LogsTimer_Ticks swaps it out
        /// and clears it.
        /// </summary>
        static StringBuilder logs = new StringBuilder();
        /// <summary>
        /// File name used when log() is called without one.
        /// </summary>
        static string logFileName = "client.log";
        /// <summary>
        /// Writes one log line when logLevel is at least Config.LOG_LEVEL. The line has the form
        /// timestamp, version label, ':', level string, text. Pending heartbeat records are flushed
        /// ahead of it: the send line comes first, then the receive line, then the message. In
        /// debug mode the line goes to the in-memory buffer for the log form. It also goes to a
        /// file when file saving is on or no live log form exists.
        /// </summary>
        internal void log(string logText, LogLevel logLevel = LogLevel.Low, string filename = null) 
        {
            if (logLevel >= Config.LOG_LEVEL)
            {
                var logTime = DateTime.Now;
                var timeStr = logTime.ToString("yyyy-MM-dd HH:mm:ss.fff");

                var appVerStr = GetAppVersionStr();

                string hbLog = null;
                // The slot is tested before locking and the lock waits at most 100 ms. If the lock
                // is not obtained, the heartbeat stays pending and the next log() call picks it
                // up.
                if (!string.IsNullOrEmpty(_sendHeartBeat[0]) && Monitor.TryEnter(_sendHeartBeat, 100))
                {
                    try
                    {
                        // Slot 0 holds the first heartbeat since the last flush and slot 1 the
                        // latest one. When both are set they become one "from ... to ..." line.
                        // The heartbeat line is tagged with Config.LOG_LEVEL's string, not the
                        // message's level.
                        if (!string.IsNullOrEmpty(_sendHeartBeat[1]))
                        {
                            hbLog = timeStr + appVerStr 
                                + ":" + Config.LOG_LEVEL.GetLogLevelStr()
                                + "Send HeartBeat from " + _sendHeartBeat[0]
                                + " to " + _sendHeartBeat[1];
                        }
                        else
                        {
                            hbLog = timeStr + appVerStr 
                                + ":" + Config.LOG_LEVEL.GetLogLevelStr()
                                + "Send " + _sendHeartBeat[0];
                        }
                        // Clearing both slots and _heartBeat0At starts a new range with the next
                        // recorded heartbeat.
                        _sendHeartBeat[0] = null;
                        _sendHeartBeat[1] = null;
                        _heartBeat0At = DateTime.MinValue;
                    }
                    catch { }
                    Monitor.Exit(_sendHeartBeat);
                }                
                string hb2Log = null;
                if (!string.IsNullOrEmpty(_receiveHeartBeat[0]) && Monitor.TryEnter(_receiveHeartBeat, 100))
                {
                    try
                    {
                        if (!string.IsNullOrEmpty(_receiveHeartBeat[1]))
                        {
                            hb2Log = timeStr + appVerStr 
                                + ":" + Config.LOG_LEVEL.GetLogLevelStr()
                                + "Receive HeartBeat from " + _receiveHeartBeat[0]
                                + " to " + _receiveHeartBeat[1];
                        }
                        else
                        {
                            hb2Log = timeStr + appVerStr 
                                + ":" + Config.LOG_LEVEL.GetLogLevelStr()
                                + "Receive " + _receiveHeartBeat[0];
                        }
                        _receiveHeartBeat[0] = null;
                        _receiveHeartBeat[1] = null;
                    }
                    catch { }
                    Monitor.Exit(_receiveHeartBeat);
                }

                if (logText == null)
                {
                    // A null message is replaced with a marker so the line, and any heartbeat
                    // prefix, is still written.
                    logText = "#### null string ####";
                }

                logText = timeStr + appVerStr + ":" + logLevel.GetLogLevelStr() + logText;

                if (!string.IsNullOrEmpty(hb2Log))
                {
                    logText = hb2Log + Environment.NewLine + logText;
                }
                if (!string.IsNullOrEmpty(hbLog))
                {
                    logText = hbLog + Environment.NewLine + logText;
                }

                if (Config.IS_DEBUG)
                {
                    // The same lock the drain uses. The timer is started with due time 0 and a
                    // one-second period, unless a drain is already running, since that drain will
                    // pick up this line.
                    lock (logs)
                    {
                        logs.AppendLine(logText);
                        if (_logsTimer != null && !_logging)
                        {
                            _logsTimer.Change(0, 1000);
                        }
                    }
                }

                // The file is only appended to when it already exists; log() never creates it.
                // Write errors are swallowed.
                if (Config.SAVEFILEFORDEBUGLOG || logForm == null || logForm.IsDisposed)
                {
                    if (string.IsNullOrEmpty(filename))
                    {
                        filename = logFileName;
                    }
                    var logFile = RainUtils.Utils.GetLogFilePath(filename);
                    try
                    {
                        if (File.Exists(logFile))
                        {
                            File.AppendAllText(logFile, logText + Environment.NewLine);
                        }
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Records a heartbeat. When im is false and Config.LOG_LEVEL is above Low, the heartbeat
        /// is not written at once. It goes into the send slots when mode is "send" and into the
        /// receive slots for any other mode. The first heartbeat since the last flush fills slot 0
        /// and later ones overwrite slot 1. For example, sends A, B and C between two log() calls
        /// produce "Send HeartBeat from A to C", and B is dropped. Otherwise "mode ( json )" is
        /// logged immediately.
        /// </summary>
        internal void LogHeartBeat(string mode, string json,LogLevel logLevel = LogLevel.Normal, bool im = false)
        {
            if (logLevel >= Config.LOG_LEVEL)
            {
                if (!im && Config.LOG_LEVEL > LogLevel.Low)
                {
                    var hbAt = DateTime.Now;
                    var text = string.Format("HeartBeat({0}) at {1}"
                                   , json, hbAt.ToString("yyyy-MM-dd HH:mm:ss.fff"));
                    if(mode == "send")
                    {
                        // On the send path, TryLogHeartBeatOnly4Period runs before the slots are
                        // updated. On the receive path it runs after.
                        TryLogHeartBeatOnly4Period(hbAt, logLevel);
                                                
                        bool gotLock = false;
                        try
                        {
                            // Monitor.Enter with the ref flag sets gotLock only once the lock is
                            // held, so the finally block releases only a lock that was actually
                            // taken.
                            Monitor.Enter(_sendHeartBeat, ref gotLock);
                            if (_sendHeartBeat[0] == null)
                            {
                                _sendHeartBeat[0] = text;
                                // Only the send path records the time of its first heartbeat;
                                // log() resets that time when it flushes the slots.
                                _heartBeat0At = hbAt;
                            }
                            else
                            {
                                _sendHeartBeat[1] = text;
                            }
                        }
                        finally
                        {
                            if (gotLock)
                            {
                                Monitor.Exit(_sendHeartBeat);
                            }
                        }
                        

                    }else
                    {
                        bool gotLock = false;
                        try
                        {
                            Monitor.Enter(_receiveHeartBeat, ref gotLock);
                            if (_receiveHeartBeat[0] == null)
                            {
                                _receiveHeartBeat[0] = text;
                            }
                            else
                            {
                                _receiveHeartBeat[1] = text;
                            }
                        }
                        finally
                        {
                            if (gotLock)
                            {
                                Monitor.Exit(_receiveHeartBeat);
                            }
                        }

                        TryLogHeartBeatOnly4Period(hbAt, logLevel);
                    }
                }
                else
                {
                    log(string.Format("{0} ( {1} )", mode, json), logLevel);
                }
            }
        }



        #endregion

        #endregion
    }
}
