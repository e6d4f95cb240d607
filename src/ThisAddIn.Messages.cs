using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rain.AIAssistant;
using Rain.Definations;
using Rain.Problem;

namespace Rain
{
    public sealed partial class ThisAddIn
    {
        /// <summary>
        /// The connection to the companion program is up: the launching mask closes (or waits for
        /// the login it was opened for), the requests that waited for the connection go out, and a
        /// signed-in user and running lesson are announced again.
        /// </summary>
        private void RainMessager_Connected()
        {
            CloseStartingRCMsgForm(DialogResult.OK);
            if (ShowLoginRequired && !IsLogin)
            {
                RainMessager.WSSendQ(new { act = "login" }, true);
            }
            int switchTo = SwitchingConfigIndexTo;
            if (switchTo >= 0)
            {
                SendSwitchConfigIndex(switchTo);
            }
            if (IsLogin)
            {
                RainMessager.WSSendQ(new
                {
                    act = "hello",
                    by = "addin",
                    userid = ActiveUser.UserId,
                    auth = ActiveUser.Auth,
                    version = "5.7"
                }, true);
                if (ActiveLesson != null && !string.IsNullOrEmpty(ActiveLesson.Id))
                {
                    LessonResume();
                }
            }
        }

        /// <summary>
        /// A message of the companion program: its "cmd" names the add-in's entry point, which
        /// runs on the add-in's UI thread.
        /// </summary>
        private void RainMessager_MessageReceived(JObject msg)
        {
            string cmd = (string)msg["cmd"];
            Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    OnExeMessage(cmd, msg);
                }
                catch (Exception ex)
                {
                    log("Handle message " + cmd + " Failed. " + ex.ToString(), LogLevel.Error);
                }
            }));
        }

        private void OnExeMessage(string cmd, JObject msg)
        {
            switch (cmd)
            {
                // Sign-in through the companion program.
                case "showlogin":
                    ShowLogin((bool?)msg["switch"] ?? false, (bool?)msg["bluetooth"] ?? false);
                    break;
                case "qrcode":
                    ShowQRCode((string)msg["qrcode"], (string)msg["loginid"], (int?)msg["expire"] ?? 0);
                    break;
                case "loginsuccess":
                    {
                        JToken data = msg["data"];
                        string jcmd = data == null ? null : data.Type == JTokenType.String ? (string)data : data.ToString(Formatting.None);
                        string userId = (string)msg["userid"];
                        if (LoginDialog == null)
                        {
                            ActiveUser.update(jcmd);
                        }
                        if (!string.IsNullOrEmpty(userId))
                        {
                            RainMessager.RainUsers[userId] = ActiveUser;
                        }
                        LoginSuccess(userId, jcmd, (string)msg["loginid"], (bool?)msg["updateversion"] ?? false);
                    }
                    break;
                case "sendcode":
                    LoginSendCode((string)msg["loginid"]);
                    break;
                case "verifycode":
                    LoginVerifyCode((string)msg["loginid"], (bool?)msg["error"] ?? false);
                    break;
                // The sign-out asked by DoLogout, or the account signed in elsewhere.
                case "logout":
                    Globals.Ribbons.RainRibbon.LogoutOps();
                    break;
                case "forcelogout":
                    Globals.Ribbons.RainRibbon.LogoutOps();
                    new Login.ForceLogoutForm().Show();
                    break;
                case "connerror":
                    LoginShowConnError((string)msg["msg"]);
                    break;
                case "showexewnd":
                    ExeHWnd = new IntPtr((long?)msg["hwnd"] ?? 0);
                    ShowExeWnd(ExeHWnd);
                    break;
                case "exewndpos":
                    ExeHWndL = (int?)msg["left"];
                    ExeHWndT = (int?)msg["top"];
                    ExeHWndW = (int?)msg["width"];
                    ExeHWndH = (int?)msg["height"];
                    ExeHWndOX = (int?)msg["offsetx"];
                    ExeHWndOY = (int?)msg["offsety"];
                    break;

                // The lesson.
                case "lessonstarted":
                    {
                        // Read with the bare constructor, the lesson still needs the manager of
                        // its slide changes, which the full constructor makes.
                        Lesson.RainLesson lesson = msg["lesson"].ToObject<Lesson.RainLesson>();
                        lesson.PCM = new Lesson.PresChangeManager();
                        ActiveLesson = lesson;
                    }
                    Globals.Ribbons.RainRibbon.SwitchLessonBtn();
                    if (!string.IsNullOrEmpty((string)msg["filepath"]))
                    {
                        ShowPresentation((string)msg["filepath"]);
                    }
                    break;
                case "lessonended":
                    ClearLessonData(true);
                    Globals.Ribbons.RainRibbon.SwitchLessonBtn();
                    break;
                case "startlesson":
                    StartRainLesson((int?)msg["hwnd"] ?? 0);
                    break;
                case "launchpresentation":
                    LaunchPresentation();
                    break;
                case "showpresentation":
                    ShowPresentation((int?)msg["index"] ?? CurrentSlideIndex);
                    break;
                case "resetwndarea":
                    CalSizePosition(null, (int?)msg["exemsgid"] ?? 0);
                    break;
                case "resetwndpos":
                    ResetAllWndPos();
                    break;
                case "activeslideshow":
                    ActiveSlideShowWnd((int?)msg["hwnd"] ?? 0, (bool?)msg["active"] ?? true);
                    break;
                case "activeslideshowafterexport":
                    ActiveSlideShowWndAfterExport();
                    break;
                case "activentwnd":
                    ActiveNTWnd();
                    break;
                case "padactive":
                    SetRainPadActive((bool?)msg["active"] ?? false);
                    break;
                case "qrcodeshown":
                    ShowQRCode((int?)msg["qrcode"] ?? 0);
                    break;
                case "qrcodezoomed":
                    QRCodeZoomed((int?)msg["qrcode"] ?? 0);
                    break;
                case "speedtest":
                    SpeedTest((string)msg["msgid"], (string)msg["rec"]);
                    break;

                // Messages over the slides.
                case "message":
                    ShowMessage((string)msg["msg"], (string)msg["btn"], (bool?)msg["showok"] ?? true, (int?)msg["countdown"] ?? -1);
                    break;
                case "hidemessage":
                    HideMessage();
                    break;
                case "activemessage":
                    MessageWinActive();
                    break;
                case "msgform":
                    ShowMsgForm((string)msg["msg"], (string)msg["btn"], (string)msg["close"], (int?)msg["seconds"] ?? 0);
                    break;
                case "hidemsgform":
                    HideMsgForm();
                    break;

                // The assistant windows of the companion program beside the presentation.
                case "hwnd":
                    {
                        RainTaskPanes panes = GetRainTaskPanes();
                        IntPtr hwnd = new IntPtr((long?)msg["hwnd"] ?? 0);
                        switch ((int?)msg["type"] ?? 0)
                        {
                            case (int)RainTaskPanes.HwndType.PREPARATION_ASSISTANT:
                                panes.SetPrepAssistantHwnd(hwnd);
                                break;
                            case (int)RainTaskPanes.HwndType.AI_ASSISTANT:
                                panes.SetAIAssistantHwnd(hwnd, (bool?)msg["edit"] ?? false);
                                break;
                            case (int)RainTaskPanes.HwndType.AI_RESOURCE:
                                panes.SetAIResourceHwnd(hwnd);
                                break;
                        }
                    }
                    break;
                case "closewnd":
                    GetRainTaskPanes().HideHwnd((RainTaskPanes.HwndType)((int?)msg["type"] ?? 0), false, true);
                    break;
                case "aiassistantparse":
                    AIAssistantTryParsePres((string)msg["path"], (bool?)msg["rerun"] ?? false);
                    break;
                case "setaiinteraction":
                    SetAIInteraction((string)msg["shapeid"], (int?)msg["interactiontype"] ?? 0, (string)msg["src"], (int?)msg["buttonstyle"] ?? 0,
                        (string)msg["label"], (string)msg["interactionid"], (int?)msg["envid"] ?? 0, (string)msg["agentid"], (ulong?)msg["tagid"] ?? 0UL);
                    break;
                case "addtextbox":
                    AddTextbox2ActiveSlide((string)msg["text"]);
                    break;
                case "addvideorect":
                    {
                        bool slideSpecified, intersectant;
                        AddVideoRect2ActiveSlide((string)msg["envid"], (string)msg["videotype"], (string)msg["videoid"], (string)msg["title"],
                            (string)msg["agentid"], (string)msg["nodeids"], out slideSpecified, out intersectant);
                        RainMessager.WSSendQ(new { act = "addvideorect", slideSpecified, intersectant }, false);
                    }
                    break;
                case "textsofselectedshapes":
                    RainMessager.WSSendQ(new { act = "textsofselectedshapes", text = TextsOfSelectedShapes() }, false);
                    break;

                // What the companion's AI windows hand back to insert: generated questions (an
                // array, each after its slide Index) or the one that changes the selected problem,
                // the assistant's interactions and questions, a question of the AI resources.
                case "insertonekeyproblems":
                    HasForm = true;
                    new InsertOneKeyProblemsForm(msg["questions"].ToString(Formatting.None), msg["questions"].Type == JTokenType.Array, (bool?)msg["change"] ?? false).ShowDialog();
                    HasForm = false;
                    break;
                case "batchinsertinteraction":
                    {
                        List<InsertInteractionItem> items = msg.ToObject<BatchInsertInteractionData>().data;
                        foreach (InsertInteractionItem item in items)
                        {
                            int page;
                            int.TryParse(item.Page, out page);
                            item.PageInt = page;
                        }
                        HasForm = true;
                        new InsertInteractionsForm(Application.ActivePresentation, items, ProblemFrom.AIInteraction_Assistant).ShowDialog();
                        HasForm = false;
                    }
                    break;
                case "airesquestion":
                    {
                        LibQuestion q = msg["question"].ToObject<LibQuestion>();
                        HtmlParseResult htmlRes = null;
                        AIResQue2ProblemSlide_Texts(q, ref htmlRes);
                        AIResQue2ProblemSlide_ProcessResources(htmlRes);
                        AIResQue2ProblemSlide_Create(q, null, htmlRes, (ProblemFrom)((int?)msg["from"] ?? (int)ProblemFrom.AIRes_ProbList));
                        AIResQue2ProblemSlide_ReleaseResources(htmlRes);
                    }
                    break;

                // Debug windows.
                case "debugwin":
                    ShowDebugWin_DanmakuPreview((double?)msg["left"] ?? wLeft, (double?)msg["top"] ?? wTop, (double?)msg["width"] ?? wWidth, (double?)msg["height"] ?? wHeight);
                    break;
                case "previewdanmaku":
                    PreviewDanmaku((string)msg["value"]);
                    break;
                case "closedebugwin":
                    CloseDebugWindow();
                    break;
                default:
                    log("Unknown message from the companion program: " + cmd, LogLevel.Debug);
                    break;
            }
        }
    }
}
