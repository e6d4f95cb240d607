/*
 * Decides which floating helper UI to show for the current PowerPoint selection, and turns
 * question data into problem slides. The video strips and interaction strips are cached per
 * presentation in RainVideoButtonStripTable and InteractionButtonStripTable. A cached strip is
 * reused while CanWork holds and is otherwise rebuilt on the active window. The presentation-level
 * overloads read the selection recorded in selectedShapeTable or selectedShapeRangeTable, and hide
 * the UI when nothing is recorded. Library questions go through LibQue2ProblemSlide_Texts (strip
 * HTML, collect resources), LibQue2ProblemSlide_ProcessResources (write those resources to temp
 * files) and LibQue2ProblemSlide_Create (build the slide on the dispatcher thread and register it
 * in ProblemTable), and LibQue2ProblemSlide_ReleaseResources deletes the files again.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Interop;
using Application = Microsoft.Office.Interop.PowerPoint.Application;
using Shape = Microsoft.Office.Interop.PowerPoint.Shape;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Tools;
using System.IO;
using System.Collections.Generic;
using Rain.PaperGenerateTool;
using Point = System.Drawing.Point;
using Rain.AIAssistant;
using System.Text.RegularExpressions;
using System.Windows.Media;
using Rain.Definations;
using System.ComponentModel;
using System.Diagnostics;
using Rain.CardsAI;
using Rain.Problem;
using System.Media;
using System.Linq;
using System.Windows;
using RainData;
using RainData.Properties;
using System.Runtime.CompilerServices;
using Rain.Video;

namespace Rain
{
    [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    public sealed partial class ThisAddIn
    {
        /// <summary>
        /// 根据所选形状是否为视频决定是否显示视频按钮。
        /// </summary>
        private bool TryShowRainVideoButtons(Microsoft.Office.Interop.PowerPoint.Shape selectedShape, Microsoft.Office.Interop.PowerPoint.Presentation pres = null)
        {
            if (selectedShape != null)
            {
                string videoID = MOOCVideoPPTHelper.GetMOOCVideoID(selectedShape);
                if (!string.IsNullOrEmpty(videoID))
                {
                    // The MOOC file type is read only in this branch and is passed unchanged to
                    // ShowWindow together with the ID and the shape.
                    int type = MOOCVideoPPTHelper.GetMOOCFileType(selectedShape);
                    Globals.ThisAddIn.log($"MOOC Video {videoID}", LogLevel.Verbose);
                    // When the caller gave no presentation, the active one is used instead. If
                    // PowerPoint has no active presentation, the property access throws, the
                    // exception is swallowed and pres stays null.
                    if (pres == null)
                    {
                        try
                        {
                            pres = Application.ActivePresentation;
                        }
                        catch { }
                    }

                    // The strip starts as null, so a null pres leaves it null and sends control to
                    // the preview-pane branch below.
                    Video.MOOCVideoButtons rainVideoButtonStrip = null;
                    try
                    {
                        if (pres != null)
                        {
                            // The cached value is cast with as, so an entry of another type is
                            // treated like a missing one and gets replaced.
                            if (RainVideoButtonStripTable.ContainsKey(pres))
                            {
                                rainVideoButtonStrip = RainVideoButtonStripTable[pres] as Video.MOOCVideoButtons;
                            }

                            // A missing strip, or one whose CanWork is false, is replaced by a new
                            // strip bound to the current active window. The cache entry is
                            // overwritten so that later selections in the same presentation reuse
                            // the new strip.
                            if (rainVideoButtonStrip == null || !rainVideoButtonStrip.CanWork)
                            {
                                rainVideoButtonStrip = new Video.MOOCVideoButtons(Globals.ThisAddIn.Application.ActiveWindow);
                                RainVideoButtonStripTable[pres] = rainVideoButtonStrip;
                            }
                        }

                        // CanWork is checked again because a freshly built strip may still be
                        // unable to work; in that case the preview pane is used instead.
                        if (rainVideoButtonStrip != null && rainVideoButtonStrip.CanWork)
                        {
                            Globals.ThisAddIn.log($"Show MOOC video buttons", LogLevel.Verbose);
                            rainVideoButtonStrip.ShowWindow(videoID, type, selectedShape);
                            RainTaskPanes rainTaskPanes = GetRainTaskPanes();
                            // The preview pane is only refreshed when it is already visible.
                            // Showing the button strip never opens the pane by itself.
                            if (rainTaskPanes.GetPaneVisible(RainTaskPanes.PaneType.VIDEO_PREVIEW))
                            {
                                rainTaskPanes.GetVideoPreview().TrySetMOOCVideo(videoID, selectedShape);
                            }
                        }
                        else
                        {
                            // Fallback without a usable strip: the video is loaded into the
                            // preview pane first, and only then is ShowVideoPreview(false) called.
                            Globals.ThisAddIn.log($"Show MOOC video preview", LogLevel.Verbose);
                            GetRainTaskPanes().GetVideoPreview().TrySetMOOCVideo(videoID, selectedShape);
                            ShowVideoPreview(false);
                        }

                        // True is returned whether the strip or the preview pane took the video.
                        // Only an exception inside this block reaches the empty catch and falls
                        // through to the final false.
                        return true;
                    }
                    catch
                    {

                    }
                }
                else
                {
                    // With no MOOC ID, the shape may still carry AI resource tags. Only the
                    // resource ID tag decides this branch; the type tag and the environment tag
                    // read below may be empty.
                    string resourceId = PPTTagUtils.GetShapeTag(selectedShape, PPTTagUtils.AIRES_VIDEO_ID_TAG);
                    if (!string.IsNullOrEmpty(resourceId))
                    {
                        string mediaType = PPTTagUtils.GetShapeTag(selectedShape, PPTTagUtils.AIRES_VIDEO_TYPE_TAG);
                        string environmentId = PPTTagUtils.GetShapeTag(selectedShape, PPTTagUtils.AIRES_VIDEO_ENVID_TAG);
                        // All three tag values are logged in environment/type/resource order, the
                        // same order in which they are passed to ShowWindow.
                        Globals.ThisAddIn.log($"AI Resource Video {environmentId}/{mediaType}/{resourceId}", LogLevel.Verbose);
                        if (pres == null)
                        {
                            try
                            {
                                pres = Application.ActivePresentation;
                            }
                            catch { }
                        }

                        // This uses the same cache-or-rebuild rule as the MOOC branch, sharing the
                        // same per-presentation table and the same strip type.
                        Video.MOOCVideoButtons rainVideoButtonStrip = null;
                        try
                        {
                            if (pres != null)
                            {
                                if (RainVideoButtonStripTable.ContainsKey(pres))
                                {
                                    rainVideoButtonStrip = RainVideoButtonStripTable[pres] as Video.MOOCVideoButtons;
                                }

                                if (rainVideoButtonStrip == null || !rainVideoButtonStrip.CanWork)
                                {
                                    rainVideoButtonStrip = new Video.MOOCVideoButtons(Globals.ThisAddIn.Application.ActiveWindow);
                                    RainVideoButtonStripTable[pres] = rainVideoButtonStrip;
                                }
                            }

                            // Unlike the MOOC branch, there is no preview-pane fallback here. An
                            // unusable strip means nothing is shown for this shape.
                            if (rainVideoButtonStrip != null && rainVideoButtonStrip.CanWork)
                            {
                                Globals.ThisAddIn.log($"Show AI Resource video buttons", LogLevel.Verbose);
                                rainVideoButtonStrip.ShowWindow(environmentId, mediaType, resourceId, selectedShape);
                            }

                            // True is returned even when no strip was shown, for example when pres
                            // stayed null.
                            return true;
                        }
                        catch
                        {

                        }
                    }
                    else
                    {
                        string rain_url_media = PPTTagUtils.GetRainShapeURL_Media(selectedShape);
                        if (!string.IsNullOrEmpty(rain_url_media) && (rain_url_media.StartsWith("rain://xtvideo/id/") || rain_url_media.StartsWith("rain://xtaudio/id/") || rain_url_media.StartsWith("rain://resourcevideo/")))
                        {
                            Globals.ThisAddIn.log($"Video {rain_url_media}", LogLevel.Verbose);
                            if (pres == null)
                            {
                                try
                                {
                                    pres = Application.ActivePresentation;
                                }
                                catch { }
                            }

                            // This uses the same per-presentation cache-or-rebuild rule as the two
                            // branches above.
                            Video.MOOCVideoButtons rainVideoButtonStrip = null;
                            try
                            {
                                if (pres != null)
                                {
                                    if (RainVideoButtonStripTable.ContainsKey(pres))
                                    {
                                        rainVideoButtonStrip = RainVideoButtonStripTable[pres] as Video.MOOCVideoButtons;
                                    }

                                    if (rainVideoButtonStrip == null || !rainVideoButtonStrip.CanWork)
                                    {
                                        rainVideoButtonStrip = new Video.MOOCVideoButtons(Globals.ThisAddIn.Application.ActiveWindow);
                                        RainVideoButtonStripTable[pres] = rainVideoButtonStrip;
                                    }
                                }

                                if (rainVideoButtonStrip != null && rainVideoButtonStrip.CanWork)
                                {
                                    Globals.ThisAddIn.log($"Show video buttons", LogLevel.Verbose);
                                    // ShowWindow is called with a null video ID and type 1, so the
                                    // shape is the only thing that identifies the media here.
                                    rainVideoButtonStrip.ShowWindow(null, 1, selectedShape);
                                }

                                return true;
                            }
                            catch
                            {

                            }
                        }
                    }
                }
            }

            // Reached for a null shape, for a shape without any of the three markers, and whenever
            // a branch threw inside its try block.
            return false;
        }

        /// <summary>
        /// This overload works from the presentation: it looks up the shape last recorded for pres
        /// in selectedShapeTable. It then either shows the matching video UI or hides the video
        /// buttons. Any exception, including one raised by the lookup, leaves the result false.
        /// </summary>
        internal bool TryShowRainVideoButtons(PowerPoint.Presentation pres)
        {
            if (pres == null)
            {
                try
                {
                    pres = Application.ActivePresentation;
                }
                catch { }
            }

            bool isVisible = false;
            try
            {
                PowerPoint.Shape selectedShape = null;
                if (this.selectedShapeTable.ContainsKey(pres))
                {
                    selectedShape = selectedShapeTable[pres];
                }

                if (selectedShape != null)
                {
                    // The shape overload is called without pres, so it resolves the active
                    // presentation itself and caches its strip under that key.
                    isVisible = TryShowRainVideoButtons(selectedShape);
                }
                else
                {
                    // 不显示视频按钮。
                    HideRainVedioButtons(pres);

                    // When nothing is selected, the buttons are hidden and the method reports
                    // false.
                    isVisible = false;
                }
            }
            catch
            {

            }

            return isVisible;
        }

        /// <summary>
        /// 折叠形状的AI小框
        /// </summary>
        internal void HideShapesAISideBox(Microsoft.Office.Interop.PowerPoint.Presentation pres)
        {
            // A null pres is resolved to the active presentation when one exists; otherwise it
            // stays null and is still handed to the helper.
            if (pres == null)
            {
                try
                {
                    pres = Application.ActivePresentation;
                }
                catch { }
            }

            // Hiding is delegated entirely to ShapesAISideBoxHelper.Hide. Per the summary, the box
            // is collapsed here, while DestroyShapesAISideBox below also destroys it.
            ShapesAISideBoxHelper.Hide(pres);
        }

        /// <summary>
        /// 折叠并销毁形状的AI小框
        /// </summary>
        internal void DestroyShapesAISideBox(Microsoft.Office.Interop.PowerPoint.Presentation pres)
        {
            if (pres == null)
            {
                try
                {
                    pres = Application.ActivePresentation;
                }
                catch { }
            }

            // Destroying is delegated entirely to ShapesAISideBoxHelper.Destroy, with the same
            // rule for resolving pres as the hide method.
            ShapesAISideBoxHelper.Destroy(pres);
        }

        /// <summary>
        /// The side box is shown only when the selected shapes hold some text. GetTextsOfShape
        /// collects the text of every shape in the range into one builder. If the builder stays
        /// empty, the method returns false without touching the box.
        /// </summary>
        private bool TryShowShapesAISideBox(PowerPoint.ShapeRange pShapeRange, Microsoft.Office.Interop.PowerPoint.Presentation pres = null)
        {
            if (pShapeRange != null && pShapeRange.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                // PowerPoint ranges are 1-based, so i runs from 1 to Count inclusive.
                for (int i = 1; i <= pShapeRange.Count; i++)
                {
                    GetTextsOfShape(pShapeRange[i], ref sb);
                }

                // For example, a selection of two pictures with no text leaves sb.Length at 0, and
                // the box is not shown.
                if (sb.Length > 0)
                {
                    if (pres == null)
                    {
                        try
                        {
                            pres = Application.ActivePresentation;
                        }
                        catch { }
                    }

                    // The whole range is passed to the helper, including any shapes that
                    // contributed no text. The collected text itself is only used for the
                    // emptiness test.
                    ShapesAISideBoxHelper.Show(pShapeRange, pres);

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// This overload works from the presentation: it uses the range recorded in
        /// selectedShapeRangeTable, shows the side box for it, or hides the box when there is no
        /// range. Exceptions leave the result false.
        /// </summary>
        internal bool TryShowShapesAISideBox(Microsoft.Office.Interop.PowerPoint.Presentation pres)
        {
            if (pres == null)
            {
                try
                {
                    pres = Application.ActivePresentation;
                }
                catch { }
            }

            bool isVisible = false;
            try
            {
                PowerPoint.ShapeRange selectedShapeRange = null;
                if (this.selectedShapeRangeTable.ContainsKey(pres))
                {
                    selectedShapeRange = selectedShapeRangeTable[pres];
                }

                if (selectedShapeRange != null)
                {
                    // The range overload is called without pres, so it resolves the active
                    // presentation again on its own.
                    isVisible = TryShowShapesAISideBox(selectedShapeRange);
                }
                else
                {
                    // 不显示形状小框。
                    HideShapesAISideBox(pres);

                    isVisible = false;
                }
            }
            catch
            {

            }

            return isVisible;
        }

        /// <summary>
        /// 折叠互动按钮。
        /// </summary>
        internal void HideInteractionButtons(Microsoft.Office.Interop.PowerPoint.Presentation pres)
        {
            // Collapses the presentation's interaction strip but keeps it in
            // InteractionButtonStripTable, so the next show can reuse it.
            // DestroyInteractionButtons, by contrast, removes it.
            if (pres == null)
            {
                try
                {
                    pres = Application.ActivePresentation;
                }
                catch { }
            }

            AIAssistant.InteractionButtons interactionStrip = null;
            try
            {
                if (this.InteractionButtonStripTable.ContainsKey(pres))
                {
                    interactionStrip = InteractionButtonStripTable[pres];
                }

                // Only a strip that is currently Visible is collapsed. A missing strip, or one
                // already hidden or collapsed, is left as it is.
                if (interactionStrip != null && interactionStrip.Visibility == System.Windows.Visibility.Visible)
                {
                    interactionStrip.CollapseWindow();
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// 折叠并销毁互动按钮。
        /// </summary>
        internal void DestroyInteractionButtons(Microsoft.Office.Interop.PowerPoint.Presentation pres)
        {
            // Resolves pres the same way as the hide method, then removes the strip from the cache
            // and closes it.
            if (pres == null)
            {
                try
                {
                    pres = Application.ActivePresentation;
                }
                catch { }
            }

            AIAssistant.InteractionButtons interactionStrip = null;
            try
            {
                if (this.InteractionButtonStripTable.ContainsKey(pres))
                {
                    interactionStrip = InteractionButtonStripTable[pres];

                    // The entry is removed before Close. If Close throws, the table still no
                    // longer holds the strip, and the next show builds a new one.
                    InteractionButtonStripTable.Remove(pres);

                    if (interactionStrip != null)
                    {
                        interactionStrip.Close();
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// 根据是否符合互动编辑要求决定互动编辑是显示还是折叠。
        /// </summary>
        private bool TryShowInteractionButtons(Microsoft.Office.Interop.PowerPoint.Shape selectedShape, Microsoft.Office.Interop.PowerPoint.Presentation pres = null)
        {
            // The interaction type read from the shape decides the outcome. DANMU, SUBMISSION,
            // ROLLCALL and QUICKANSWER are only logged. GROUPDISCUSS, AGENT, REPORT, AGENTSTUDENT,
            // PAPER, STUDENTTOOLKIT and TOOLKIT get the button strip or the assistant editor.
            // Every other value is logged as not an interaction. Only the second group can return
            // true.
            if (selectedShape != null)
            {
                InteractionType interType = AIAssistantUtils.GetInteractionType(selectedShape);
                switch (interType)
                {
                    case InteractionType.DANMU:
                    case InteractionType.SUBMISSION:
                    case InteractionType.ROLLCALL:
                    case InteractionType.QUICKANSWER:
                        // The four common types get no strip. After this log, the switch breaks
                        // and the method returns false.
                        Globals.ThisAddIn.log($"Shape for Common Interaction {(int)interType} is processed.", LogLevel.Debug);
                        break;
                    case InteractionType.GROUPDISCUSS:
                    case InteractionType.AGENT:
                    case InteractionType.REPORT:
                    case InteractionType.AGENTSTUDENT:
                    case InteractionType.PAPER:
                    case InteractionType.STUDENTTOOLKIT:
                    case InteractionType.TOOLKIT:
                        if (pres == null)
                        {
                            try
                            {
                                pres = Application.ActivePresentation;
                            }
                            catch { }
                        }

                        AIAssistant.InteractionButtons interactionStrip = null;
                        try
                        {
                            // With no presentation, the strip stays null, so control goes to the
                            // editor branch with a null pres.
                            if (pres != null)
                            {
                                if (this.InteractionButtonStripTable.ContainsKey(pres))
                                {
                                    interactionStrip = InteractionButtonStripTable[pres];
                                }

                                // A missing strip, or one whose CanWork is false, is rebuilt on
                                // the active window and stored back under pres.
                                if (interactionStrip == null || !interactionStrip.CanWork)
                                {
                                    interactionStrip = new InteractionButtons(Globals.ThisAddIn.Application.ActiveWindow);
                                    InteractionButtonStripTable[pres] = interactionStrip;
                                }
                            }

                            // The task panes are fetched before the branch because the strip
                            // branch checks the AI assistant window state after showing the
                            // buttons.
                            RainTaskPanes rainTaskPanes = GetRainTaskPanes();
                            if (interactionStrip != null && interactionStrip.CanWork)
                            {
                                Globals.ThisAddIn.log($"Show Interaction buttons", LogLevel.Debug);
                                interactionStrip.ShowWindow(interType, selectedShape, pres);
                                // Only when the AI assistant window is both shown and in editing
                                // state is the shape's interaction pushed into it. This keeps the
                                // editor following the selection without opening it.
                                if (rainTaskPanes.GetHwndShown(RainTaskPanes.HwndType.AI_ASSISTANT) &&
                                    rainTaskPanes.GetHwndEditing(RainTaskPanes.HwndType.AI_ASSISTANT))
                                {
                                    Slide slide = GetCurrentSlide(selectedShape);
                                    var interaction = AIAssistantUtils.GetInteractionFromShape(pres, slide, selectedShape);
                                    Globals.ThisAddIn.TrySetInteraction(interaction);

                                    // The document window is activated again after the assistant
                                    // is updated.
                                    Globals.ThisAddIn.Application.ActiveWindow.Activate();
                                }
                            }
                            else
                            {
                                // Without a usable strip, the AI assistant editor is opened
                                // directly with the interaction read from the selected shape.
                                Globals.ThisAddIn.log($"Show AI Assistant Editor", LogLevel.Verbose);
                                Slide slide = GetCurrentSlide(selectedShape);
                                var interaction = AIAssistantUtils.GetInteractionFromShape(pres, slide, selectedShape);
                                Globals.ThisAddIn.ShowAIAssistantCtrlWithSelectedShape(pres, false, interaction);

                                Globals.ThisAddIn.Application.ActiveWindow.Activate();
                            }

                            // True is returned for both the strip path and the editor path.
                            return true;
                        }
                        catch
                        {

                        }
                        // Reached only after an exception in the block above; the method then
                        // returns false.
                        break;
                    default:
                        // Types outside both lists are logged at Verbose level and produce false.
                        Globals.ThisAddIn.log($"Shape NOT for Interaction {(int)interType} is processed.", LogLevel.Verbose);
                        break;
                }
            }

            return false;
        }

        /// <summary>
        /// This overload works from the presentation: it shows the interaction UI for the shape
        /// recorded in selectedShapeTable, or collapses the strip when nothing is selected.
        /// Exceptions leave the result false.
        /// </summary>
        internal bool TryShowInteractionButtons(Microsoft.Office.Interop.PowerPoint.Presentation pres)
        {
            if (pres == null)
            {
                try
                {
                    pres = Application.ActivePresentation;
                }
                catch { }
            }

            bool isVisible = false;
            try
            {
                PowerPoint.Shape selectedShape = null;
                if (this.selectedShapeTable.ContainsKey(pres))
                {
                    selectedShape = selectedShapeTable[pres];
                }

                if (selectedShape != null)
                {
                    // The shape overload is called without pres and resolves the active
                    // presentation itself.
                    isVisible = TryShowInteractionButtons(selectedShape);
                }
                else
                {
                    // 不显示互动按钮。
                    HideInteractionButtons(pres);

                    isVisible = false;
                }
            }
            catch
            {

            }

            return isVisible;
        }

        /// <summary>
        /// 解析习题中的HTML文本，并收集其中的图片和媒体资源。
        /// </summary>
        internal void LibQue2ProblemSlide_Texts(Problem.LibQuestion q, ref HtmlParseResult htmlRes)
        {
            // Rewrites the question's HTML fields in place as parsed content. Images and media
            // found in every field are collected into one shared htmlRes. A null htmlRes is
            // replaced by a new object, and the ref parameter hands that object back to the
            // caller.
            if (htmlRes == null)
            {
                htmlRes = new HtmlParseResult();
            }

            if (q != null)
            {
                // Every field passes the same htmlRes by ref, so the body, options, blank answers,
                // answers and remark all add to one resource collection.
                q.Body = HtmlParser.GetContentFromHtml(q.Body, ref htmlRes);
                if (q.Options != null && q.Options.Count > 0)
                {
                    for (int i = 0; i < q.Options.Count;i++)
                    {
                        // Each option's content is replaced in place; option titles are not
                        // parsed.
                        q.Options[i].content = HtmlParser.GetContentFromHtml(q.Options[i].content, ref htmlRes);
                    }
                }

                if (q.Blanks != null && q.Blanks.Count > 0)
                {
                    List<string> descriptions = null;
                    for (int i = 0; i < q.Blanks.Count; i++)
                    {
                        // Each blank's Answers list is rewritten element by element, so the blank
                        // afterwards holds the converted strings.
                        descriptions = q.Blanks[i].Answers;
                        for (int j = 0; j < descriptions.Count; j++)
                        {
                            descriptions[j] = HtmlParser.GetContentFromHtml(descriptions[j], ref htmlRes);
                        }
                    }
                }

                if (q.Answer != null && q.Answer.Count > 0)
                {
                    for (int i = 0; i < q.Answer.Count; i++)
                    {
                        // Answer entries are replaced in place, which matters because slide
                        // creation later compares option titles against q.Answer.
                        q.Answer[i] = HtmlParser.GetContentFromHtml(q.Answer[i], ref htmlRes);
                    }
                }

                // The remark is only converted when HasRemark is set and the text is non-empty.
                if (q.HasRemark && !String.IsNullOrEmpty(q.Remark))
                {
                    q.Remark = HtmlParser.GetContentFromHtml(q.Remark, ref htmlRes);
                }
            }
        }

        /// <summary>
        /// Turns each collected image or media entry into a local temp file and records its
        /// location in ImageInfo.path. Every step sits in its own catch, so a failed entry keeps
        /// its previous path and the loop moves on. Errors never reach the caller.
        /// </summary>
        internal void LibQue2ProblemSlide_ProcessResources(HtmlParseResult htmlRes)
        {
            try
            {
                if (htmlRes != null)
                {
                    // ImagePath is read without a null check; the outer catch ends the method if
                    // it throws.
                    if (htmlRes.ImagePath.Count > 0)
                    {
                        Dictionary<int, ImageInfo> lst_img = htmlRes.ImagePath;
                        byte[] bt_data = null;

                        // Each entry has its own try, so one bad download or decode does not stop
                        // the remaining entries.
                        foreach (KeyValuePair<int, ImageInfo> kp in lst_img)
                        {
                            try
                            {
                                // 尝试检查是否为base64格式的图片数据
                                string img_src = kp.Value.src;
                                // The pattern matches the data-URL form that follows "image/",
                                // capturing the format name and the base64 payload. For example,
                                // "data:image/gif;base64,<data>" yields image_format "gif" and
                                // everything after the comma as base64_data.
                                Regex reg = new Regex(@"(?<=image\/)(?<image_format>[a-zA-Z0-9_-]+);base64,(?<base64_data>.+)");
                                Match match = reg.Match(img_src);
                                if (match.Success)
                                {
                                    try
                                    {
                                        string img_data_type = match.Groups["image_format"].Value;
                                        byte[] binaryData = Convert.FromBase64String(match.Groups["base64_data"].Value);
                                        // The captured format becomes the extension:
                                        // ChangeExtension turns the temp name's ".tmp" into, for
                                        // example, ".gif".
                                        string path = Path.ChangeExtension(Path.GetTempFileName(), "." + img_data_type);
                                        File.WriteAllBytes(path, binaryData);
                                        kp.Value.path = path;
                                    }
                                    catch { }

                                    // Data URLs are never downloaded, even when decoding failed;
                                    // in that case path stays unset.
                                    continue;
                                }

                                // 普通图片url
                                bt_data = Utils.DownloadData(kp.Value.src);
                                // An empty or failed download writes nothing and leaves path
                                // unset.
                                if (bt_data != null && bt_data.Length > 0)
                                {
                                    // 根据文件头解析媒体文件类型
                                    string ftype = ".png";
                                    // The extension defaults to ".png" and stays so when the data
                                    // is shorter than 4 bytes or the header matches none of the
                                    // signatures below. The checks run in order and the first
                                    // match wins.
                                    try
                                    {
                                        if (bt_data.Length >= 4)
                                        {
                                            if (bt_data[0] == 0x47 && bt_data[1] == 0x49 && bt_data[2] == 0x46 && bt_data[3] == 0x38)
                                            {
                                                // gif image
                                                ftype = ".gif";
                                            }
                                            else if (bt_data[0] == 0xff && bt_data[1] == 0xd8)
                                            {
                                                // jpeg
                                                ftype = ".jpg";
                                            }
                                            else if (bt_data[0] == 137 && bt_data[1] == 80 && bt_data[2] == 78 && bt_data[3] == 71)
                                            {
                                                // png
                                                ftype = ".png";
                                            }
                                            else if (bt_data[0] == 0x42 && bt_data[1] == 0x4D)
                                            {
                                                // bmp
                                                ftype = ".bmp";
                                            }
                                            else if (bt_data[0] == 0x3C && bt_data[1] == 0x73 && bt_data[2] == 0x76 && bt_data[3] == 0x67)
                                            {
                                                // svg
                                                ftype = ".svg";
                                            }
                                        }
                                    }
                                    catch { }

                                    // The downloaded bytes are wrapped in a stream only so they
                                    // can be copied into the file stream below.
                                    using (MemoryStream ms = new MemoryStream(bt_data))
                                    {
                                        try
                                        {
                                            // 创建临时文件
                                            string file_path = Path.GetTempFileName();
                                            // GetTempFileName creates an empty file. That file is
                                            // deleted before its name is reused with the new
                                            // extension. For example, a temp name ending
                                            // "A1B2.tmp" becomes "A1B2.gif" for a GIF header.
                                            try
                                            {
                                                if (!string.IsNullOrEmpty(file_path) && File.Exists(file_path))
                                                {
                                                    File.Delete(file_path);
                                                }
                                            }
                                            catch { }

                                            // 修改文件扩展名
                                            file_path = Path.ChangeExtension(file_path, ftype);

                                            // 写入文件
                                            using (var fileStream = new FileStream(file_path, FileMode.OpenOrCreate, FileAccess.ReadWrite))
                                            {
                                                // OpenOrCreate does not truncate, so SetLength(0)
                                                // clears any existing file at the new name before
                                                // the bytes are copied.
                                                fileStream.SetLength(0);
                                                ms.CopyTo(fileStream);

                                                // 记录路径
                                                kp.Value.path = file_path;
                                            }
                                        }
                                        catch { }
                                    }
                                }
                            }
                            catch
                            {

                            }

                            // The buffer is reset after each entry so the next iteration never
                            // sees the previous download.
                            bt_data = null;
                        }
                    }

                    // Media entries are always treated as URLs: there is no data-URL branch and no
                    // header sniffing, and the type comes from the URL instead.
                    if (htmlRes.MediaPath.Count > 0)
                    {
                        Dictionary<int, ImageInfo> lst_media = htmlRes.MediaPath;
                        byte[] bt_data = null;

                        foreach (KeyValuePair<int, ImageInfo> kp in lst_media)
                        {
                            try
                            {
                                // 媒体资源由专门的媒体集合收集，全部当成普通的媒体资源url处理
                                bt_data = Utils.DownloadData(kp.Value.src);
                                // The extension is taken from the URL with its query and fragment
                                // cut off. For example, "clip.mp4?x=1#t" is split at '?' and '#',
                                // leaving "clip.mp4", so ftype is ".mp4".
                                if (bt_data != null && bt_data.Length > 0)
                                {
                                    // 根据url后缀区分媒体文件类型
                                    string ftype = Path.GetExtension(kp.Value.src.Split('?', '#')[0]);
                                    using (MemoryStream ms = new MemoryStream(bt_data))
                                    {
                                        try
                                        {
                                            // 创建临时文件
                                            string file_path = Path.GetTempFileName();
                                            // As with images, the empty file created by
                                            // GetTempFileName is removed before its name is reused
                                            // with the media extension.
                                            try
                                            {
                                                if (!string.IsNullOrEmpty(file_path) && File.Exists(file_path))
                                                {
                                                    File.Delete(file_path);
                                                }
                                            }
                                            catch { }

                                            // 修改文件扩展名
                                            file_path = Path.ChangeExtension(file_path, ftype);

                                            // 写入文件
                                            using (var fileStream = new FileStream(file_path, FileMode.OpenOrCreate, FileAccess.ReadWrite))
                                            {
                                                // The file is truncated first because OpenOrCreate
                                                // keeps existing content.
                                                fileStream.SetLength(0);
                                                ms.CopyTo(fileStream);

                                                // 记录路径
                                                kp.Value.path = file_path;
                                            }
                                        }
                                        catch
                                        {

                                        }
                                    }
                                }
                            }
                            catch
                            {

                            }

                            // The buffer is cleared per entry, just as in the image loop.
                            bt_data = null;
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Deletes every temp file recorded in ImagePath and MediaPath, nulls each path, and then
        /// clears both dictionaries. Entries without a path are skipped during deletion but are
        /// still removed by Clear. All errors are swallowed.
        /// </summary>
        internal void LibQue2ProblemSlide_ReleaseResources(HtmlParseResult htmlRes)
        {
            try
            {
                if (htmlRes != null)
                {
                    if (htmlRes.ImagePath != null && htmlRes.ImagePath.Count > 0)
                    {
                        try
                        {
                            foreach (KeyValuePair<int, ImageInfo> kp in htmlRes.ImagePath)
                            {
                                // Only entries with a recorded path point at a file; entries left
                                // unset by ProcessResources are skipped.
                                if (kp.Value != null && !string.IsNullOrEmpty(kp.Value.path))
                                {
                                    try
                                    {
                                        if (File.Exists(kp.Value.path))
                                        {
                                            File.Delete(kp.Value.path);
                                        }

                                        // The path is only nulled when the delete succeeded or the
                                        // file was already gone; a failed delete jumps to the
                                        // catch and keeps the path.
                                        kp.Value.path = null;
                                    }
                                    catch
                                    {

                                    }
                                }
                            }

                            // Clear runs after the loop because changing the dictionary while
                            // enumerating it would throw. Setting path inside the loop only
                            // changes the value object, not the dictionary.
                            htmlRes.ImagePath.Clear();
                        }
                        catch
                        {

                        }
                    }

                    // Media files are released with the same rules as the image files above.
                    if (htmlRes.MediaPath != null && htmlRes.MediaPath.Count > 0)
                    {
                        try
                        {
                            foreach (KeyValuePair<int, ImageInfo> kp in htmlRes.MediaPath)
                            {
                                if (kp.Value != null && !string.IsNullOrEmpty(kp.Value.path))
                                {
                                    try
                                    {
                                        if (File.Exists(kp.Value.path))
                                        {
                                            File.Delete(kp.Value.path);
                                        }

                                        kp.Value.path = null;
                                    }
                                    catch
                                    {

                                    }
                                }
                            }

                            // Clear runs after enumeration for the same reason as with ImagePath.
                            htmlRes.MediaPath.Clear();
                        }
                        catch
                        {

                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Builds a problem slide for a library question after afterSlide (or after the current
        /// slide when afterSlide is null). The problem class is chosen by ProblemType, and the new
        /// slide is registered in ProblemTable, selected and returned. The result is null for INFO
        /// questions, for unlisted types and when creation fails before the slide is assigned.
        /// </summary>
        internal Microsoft.Office.Interop.PowerPoint.Slide LibQue2ProblemSlide_Create(Problem.LibQuestion q,
            global::Microsoft.Office.Interop.PowerPoint.Slide afterSlide, HtmlParseResult htmlRes, ProblemFrom from)
        {
            Microsoft.Office.Interop.PowerPoint.Slide newSlide = null;

            try
            {
                // Off the dispatcher thread, the method re-enters itself through a synchronous
                // Dispatcher.Invoke, so the caller still receives the created slide.
                if (Globals.ThisAddIn.Dispatcher.CheckAccess())
                {
                    try
                    {
                        // A failure to read the current slide is ignored, and afterSlide stays
                        // null for the constructors.
                        if (afterSlide == null)
                        {
                            try
                            {
                                afterSlide = Globals.ThisAddIn.GetCurrentSlide();
                            }
                            catch { }
                        }

                        RainProblem problem = null;
                        switch ((ProblemType)q.ProblemType)
                        {
                            // True/false questions become single-answer multiple choice. With no
                            // options, the two resource strings are added as options "A" and "B";
                            // otherwise existing options are retitled by position.
                            case ProblemType.TrueFalseSA:
                                // 若无选项时创建“对”、“错” 
                                if (q.Options.Count == 0)
                                {
                                    q.Options.Add(new QueOption("A", Resources.String_RAINPROBLEM_MULTIPULCHOICEADJUSTMENT_YES));
                                    q.Options.Add(new QueOption("B", Resources.String_RAINPROBLEM_MULTIPULCHOICEADJUSTMENT_NO));
                                }
                                else
                                {
                                    // 标准化选项的标题（一般为A/B/...，具体可能有其他变化）为A、B等
                                    for (int i = 0; i < q.Options.Count; i++)
                                    {
                                        // Only options whose title is empty or longer than one
                                        // character are retitled, using 65 + i. Example: options
                                        // titled "True" and "False" with empty content, and answer
                                        // "true": the content becomes "True", the answer matches
                                        // "True" case-insensitively and becomes "A", and the
                                        // titles become "A" and "B".
                                        if (string.IsNullOrEmpty(q.Options[i].title) || q.Options[i].title.Length > 1)
                                        {
                                            // The old title is kept as the content when the
                                            // content is empty, so the option text is not lost by
                                            // retitling.
                                            if (string.IsNullOrEmpty(q.Options[i].content) && !string.IsNullOrEmpty(q.Options[i].title))
                                            {
                                                q.Options[i].content = q.Options[i].title;
                                            }

                                            char c = (char)(65 + i);

                                            // 正确答案也要同步替换
                                            if (q.Answer != null && q.Answer.Count > 0)
                                            {
                                                // Only the first answer is compared. The comparison
                                                // uses the old title, so it must run before the
                                                // title is overwritten on the next statement.
                                                if (String.Equals(q.Options[i].title, q.Answer[0], StringComparison.OrdinalIgnoreCase))
                                                {
                                                    q.Answer[0] = c.ToString();
                                                }
                                            }

                                            q.Options[i].title = c.ToString();
                                        }
                                    }
                                }

                                // The constructors get htmlRes, which by now holds the temp-file
                                // paths written by ProcessResources.
                                problem = new MultipleChoiceSA(afterSlide, q, htmlRes);

                                break;
                            case ProblemType.MultipulChoiceSA:
                                problem = new MultipleChoiceSA(afterSlide, q, htmlRes);

                                break;
                            // MultipulhoiceMA maps to the multiple-answer class, while
                            // MultipulChoiceSA above maps to the single-answer class.
                            case ProblemType.MultipulhoiceMA:
                                problem = new MultipleChoiceMA(afterSlide, q, htmlRes);

                                break;
                            // Both pool types produce the same Polling problem.
                            case ProblemType.MultipulChoicePool:
                            case ProblemType.MultipulhoicePollingLib:
                                problem = new Problem.Polling(afterSlide, q, htmlRes);

                                break;
                            case ProblemType.SubjectiveQuestion:
                                problem = new SubjectiveQuestion(afterSlide, q, htmlRes);

                                break;
                            case ProblemType.FillBlank:
                                problem = new FillBlank(afterSlide, q, htmlRes);
                                break;
                            case ProblemType.INFO:
                                // An INFO slide is only created when the body is not blank. Its
                                // object is not kept, so problem stays null, nothing is registered
                                // and the method returns null.
                                if (!string.IsNullOrEmpty(q.Body.Trim()))
                                {
                                    new InfoSlide(afterSlide, q, htmlRes);
                                }
                                break;
                        }

                        if (problem != null)
                        {
                            // The origin enum is stored as its integer value.
                            problem.From = (int)from;

                            // ProblemSlide is cast with as and used as the ProblemTable key,
                            // replacing any problem stored earlier for that slide.
                            newSlide = problem.ProblemSlide as Microsoft.Office.Interop.PowerPoint.Slide;
                            // 记录当前幻灯片为习题页
                            Globals.ThisAddIn.ProblemTable[newSlide] = problem;

                            try
                            {
                                // A failed Select is ignored; the slide is still returned.
                                newSlide.Select();
                            }
                            catch { }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors are logged and not rethrown, and whatever newSlide holds at that
                        // point is returned.
                        Globals.ThisAddIn.log($"Make Problem Slide Failed. {ex.ToString()}", LogLevel.Error);
                    }
                }
                else
                {
                    // 在主线程中创建习题页
                    Globals.ThisAddIn.Dispatcher.Invoke(() =>
                    {
                        // The re-entered call runs on the dispatcher thread, where CheckAccess is
                        // true, so it takes the direct branch and does not recurse further.
                        newSlide = this.LibQue2ProblemSlide_Create(q, afterSlide, htmlRes, from);
                    });
                }
            }
            catch (Exception ex)
            {
                // Failures around the dispatcher call are logged as import failures, and the
                // method returns null.
                Globals.ThisAddIn.log($"Import Question Failed. {ex.ToString()}", LogLevel.Error);
            }

            return newSlide;
        }

        /// <summary>
        /// Builds a problem slide from an AI-generated question. Unlike the library path, it has no
        /// HTML resources, no fallback for a null afterSlide and no title normalization. It does
        /// copy the question's group, rethrow errors and return nothing.
        /// </summary>
        internal void AIQue2ProblemSlide(CardsAI.Question q, global::Microsoft.Office.Interop.PowerPoint.Slide afterSlide,
            ProblemFrom from = ProblemFrom.MCQ_GEN)
        {
            if (Globals.ThisAddIn.Dispatcher.CheckAccess())
            {
                try
                {
                    RainProblem problem = null;
                    switch ((ProblemType)q.ProblemType)
                    {
                        // True/false questions get the default two options only when they have
                        // none; existing option titles are used unchanged.
                        case ProblemType.TrueFalseSA:
                            // 若无选项时创建“对”、“错” 
                            if (q.Options.Count == 0)
                            {
                                q.Options.Add(new QueOption("A", Resources.String_RAINPROBLEM_MULTIPULCHOICEADJUSTMENT_YES));
                                q.Options.Add(new QueOption("B", Resources.String_RAINPROBLEM_MULTIPULCHOICEADJUSTMENT_NO));
                            }

                            problem = new MultipleChoiceSA(afterSlide, q);
                            break;
                        case ProblemType.MultipulChoiceSA:
                            problem = new MultipleChoiceSA(afterSlide, q);
                            break;
                        case ProblemType.MultipulhoiceMA:
                            problem = new MultipleChoiceMA(afterSlide, q);
                            break;
                        case ProblemType.MultipulChoicePool:
                            problem = new Problem.Polling(afterSlide, q);
                            break;
                        case ProblemType.SubjectiveQuestion:
                            problem = new SubjectiveQuestion(afterSlide, q);
                            break;
                        case ProblemType.FillBlank:
                            problem = new FillBlank(afterSlide, q);
                            break;
                        case ProblemType.INFO:
                            // For INFO questions, the Title is checked instead of a body. When it
                            // is non-blank, an info slide is created and AddExportExceptionShape
                            // is called with afterSlide.
                            if (!string.IsNullOrEmpty(q.Title.Trim()))
                            {
                                new InfoSlide(afterSlide, q);
                                PPTProblem.AddExportExceptionShape(afterSlide);
                            }
                            break;
                    }

                    if (problem != null)
                    {
                        // The origin defaults to MCQ_GEN when the caller gives none.
                        problem.From = (int)from;

                        // 组信息
                        if (q.Group.HasValue)
                        {
                            // The group is only copied when present and non-negative. For example,
                            // null or -1 leaves problem.Group as the constructor set it, while 2
                            // sets it to 2.
                            if (q.Group.Value >= 0)
                            {
                                problem.Group = q.Group.Value;
                            }
                        }

                        // 记录当前幻灯片为习题页
                        Globals.ThisAddIn.ProblemTable[problem.ProblemSlide as Microsoft.Office.Interop.PowerPoint.Slide] = problem;

                        // A failed Select of the new slide is ignored after registration.
                        try
                        {
                            (problem.ProblemSlide as Microsoft.Office.Interop.PowerPoint.Slide).Select();
                        }
                        catch { }
                    }
                }
                catch (Exception ex)
                {
                    Globals.ThisAddIn.log($"Make Problem Slide Failed. {ex.ToString()}", LogLevel.Error);
                    // Unlike LibQue2ProblemSlide_Create, the exception is rethrown after logging,
                    // so callers see the failure.
                    throw;
                }
            }
            else
            {
                // Marshalled to the dispatcher synchronously. Exceptions raised there are logged
                // inside the re-entered call and passed on to the caller.
                Globals.ThisAddIn.Dispatcher.Invoke(() =>
                {
                    // The call goes through Globals.ThisAddIn. On the dispatcher thread,
                    // CheckAccess is true, so it runs the direct branch once.
                    Globals.ThisAddIn.AIQue2ProblemSlide(q, afterSlide, from);
                });
            }
        }
    }
}
