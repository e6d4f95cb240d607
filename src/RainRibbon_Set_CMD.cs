/*
 * Handles ribbon clicks and server requests for lessons and the user's avatar. Button clicks and
 * the task's applied-resources event go straight to the ribbon's own reset, toggle and resource
 * methods. NewLesson queues a "newlesson" request on the add-in's messager only when the
 * connection is up, no lesson with an id is active and the presentation has slides.
 * ForeAvatarRefresh downloads the avatar on a background task, then does all image, file and UI
 * work through the add-in's dispatcher and reports the saved path with "updateavatar".
 */
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Tools.Ribbon;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Resources;
using System.Security.Policy;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Markup;

namespace Rain
{
    public partial class RainRibbon
    {
        void task_AppliedResources(object sender, EventArgs e)
        {
            ApplyResources();
        }

        void btnNextKnowledgeIndex_Click(object sender, RibbonControlEventArgs e)
        {
            ResetSwitchConfigIndexBtns();
        }

        void btnPrevKnowledgeIndex_Click(object sender, RibbonControlEventArgs e)
        {
            ResetSwitchConfigIndexUI();
        }

        void btnUserLogin_Click(object sender, RibbonControlEventArgs e)
        {
            SwitchLoginBtn();
        }

        void btnLessonState_Click(object sender, RibbonControlEventArgs e)
        {
            SwitchLessonBtn();
        }

        void NewLesson(Presentation pres)
        {
            // Returns without a message while the connection thread is down or a reconnect is
            // running, so no request is queued until the link is up.
            if (!Globals.ThisAddIn.RainMessager.ConnectionThreadIsAlive || Globals.ThisAddIn.RainMessager.RetryConnExe)
            {
                return;
            }
            // An active lesson whose Id is non-empty means a lesson is already running, so a
            // second "newlesson" request is not sent.
            if (Globals.ThisAddIn.ActiveLesson != null && !string.IsNullOrEmpty(Globals.ThisAddIn.ActiveLesson.Id))
            {
                return;
            }
            if (pres.Slides.Count <= 0)
            {
                MessageBoxManager.Show_InvokeRequired(RainData.Properties.Resources.String_LESSON_ERRORMSG_PRESENTATIONISEMPTY, RainData.Properties.Resources.String_GENERAL_ERROR, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                return;
            }
            // The title field is sent only when GetDefaultTitle yields a non-empty string;
            // otherwise the request carries just the presentation's full path.
            string defaultTitle = GetDefaultTitle(pres);
            if (!string.IsNullOrEmpty(defaultTitle))
            {
                Globals.ThisAddIn.RainMessager.WSSendQ(new { op = "newlesson", filepath = pres.FullName, title = defaultTitle }, true);
                return;
            }
            Globals.ThisAddIn.RainMessager.WSSendQ(new { op = "newlesson", filepath = pres.FullName }, true);
        }

        void ForeAvatarRefresh(RainUser user)
        {
            // The task is started and not awaited, so the caller returns at once; a failed
            // download or image decode ends in the empty outer catch with no message.
            new Task(() => {
                try
                {
                    var imageData = Utils.LoadData(user.Avatar);
                    using (System.IO.MemoryStream ms = new System.IO.MemoryStream(imageData))
                    {
                        // Invoke runs the delegate before it returns, so the using block keeps the
                        // stream open while the image is read from it.
                        Globals.ThisAddIn.Dispatcher.Invoke(() =>
                        {
                            // A download that finishes after the active user has changed is
                            // dropped here.
                            if (user.UserId == Globals.ThisAddIn.ActiveUser.UserId)
                            {
                                Image new_Image;
                                // An image read from a stream needs that stream to stay open, so
                                // it is copied into a new Bitmap and only the copy is kept after
                                // src is disposed.
                                using (Image src = Image.FromStream(ms))
                                {
                                    new_Image = new Bitmap(src);
                                }
                                Globals.ThisAddIn.ActiveUser.avatarImage = new_Image;
                                RefreshUserInfo(new_Image);
                                // GetTempFileName creates an empty file, which is removed; its
                                // name is then reused with a .png extension as the avatar's saved
                                // path.
                                var localPath = Path.GetTempFileName();
                                try
                                {
                                    if (!string.IsNullOrEmpty(localPath) && File.Exists(localPath))
                                    {
                                        File.Delete(localPath);
                                    }
                                }
                                catch
                                {
                                }
                                localPath = Path.ChangeExtension(localPath, ".png");
                                Globals.ThisAddIn.ActiveUser.avatarImage.Save(localPath);
                                Globals.ThisAddIn.ActiveUser.avatarLocalPath = localPath;
                                Globals.ThisAddIn.RainMessager.WSSendQ(new { op = "updateavatar", localPath, userId = Globals.ThisAddIn.ActiveUser.UserId }, false);
                            }
                        });
                    }
                }
                catch
                {
                }
            }).Start();
        }
    }
}
