using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.Office.Tools.Ribbon;
using Rain.Controls;
using Xunit;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using Resources = RainData.Properties.Resources;

namespace Rain.Tests
{
    // The upload of courseware to the server stand-in and cloud storage, and the web links, from
    // the ribbon.
    [Collection("AddIn")]
    public class UploadTests
    {
        private readonly AddInFixture addIn;
        public UploadTests(AddInFixture addIn) { this.addIn = addIn; }


        // A new active deck of one slide, to which the ribbon adds a single-choice problem.
        private void NewDeckWithProblem()
        {
            PowerPoint.Presentation pres = addIn.Run(() =>
            {
                PowerPoint.Presentation p = addIn.App.Presentations.Add();
                p.Slides.AddSlide(1, p.SlideMaster.CustomLayouts[1]).Shapes.AddTextbox(Microsoft.Office.Core.MsoTextOrientation.msoTextOrientationHorizontal, 50, 50, 400, 60).TextFrame.TextRange.Text = "Newton's laws";
                return p;
            });
            addIn.Click("MultichoiceSingle");
            AddInFixture.WaitFor(() => addIn.Run(() => pres.Slides.Count) == 2, "the problem slide");
            // The answer, as the problem's options pane sets it.
            addIn.Run(() => ((Problem.MultipleChoiceSA)addIn.AddIn.ProblemTable[pres.Slides[2]]).ModifyAnswer("B"));
        }

        // A click as the user makes it on a control that has no PerformClick.
        private void ClickOn(Control control) =>
            addIn.Run(() => typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty }));

        private T WaitForForm<T>() where T : Form
        {
            AddInFixture.WaitFor(() => addIn.OpenForm<T>() != null, typeof(T).Name);
            return addIn.OpenForm<T>();
        }

        // Upload from the ribbon to the folder of that name, once the confirmation lists the user's folders.
        private void Upload(string folder)
        {
            addIn.Click("UploadBtn");
            UploadConfirmForm confirm = WaitForForm<UploadConfirmForm>();
            Panel folders = addIn.Find<Panel>(confirm, "MainPanel");
            AddInFixture.WaitFor(() => addIn.Run(() => folders.Enabled), "the user's folders");
            ClickOn(addIn.Run(() => FindNode(confirm, folder)));
            addIn.Run(() => addIn.Find<Button>(confirm, "ConfirmBtn").PerformClick());
        }

        // The upload form's message once it has ended.
        private string UploadResult(Form form)
        {
            Label message = addIn.Find<Label>(form, "uploadMessage");
            Button close = addIn.Find<Button>(form, "closeBtn");
            // The close button shows already while the QR code is made.
            AddInFixture.WaitFor(() => addIn.Run(() => close.Visible && message.Text != Resources.String_UPLOAD_PROGRESSMSG_GENERAL_UPLOAD_QRCODING), "the upload to end", 60);
            return addIn.Run(() => message.Text + "\n" + addIn.Find<Label>(form, "detailsMessage").Text);
        }

        [Fact]
        public void UploadsADeckWithAProblemIntoAFolderAndItsPicturesToStorage()
        {
            addIn.SignIn();
            NewDeckWithProblem();
            // The user made the folder earlier, on the web.
            JToken folder;
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.Cookie] = addIn.AddIn.ActiveUser.Cookie;
                folder = JToken.Parse(client.UploadString("http://127.0.0.1:5380/api/cop/ppt_change_directory", JsonConvert.SerializeObject(new { action = "create", type = 1, directory_title = "Physics" })))["data"];
            }

            Upload("Physics");
            PPTalk.UploadForm upload = WaitForForm<PPTalk.UploadForm>();
            string result = UploadResult(upload);
            Assert.StartsWith(Resources.String_UPLOAD_PROGRESSMSG_GENERAL_UPLOAD_ENDED, result);
            Assert.Contains(string.Format(Resources.String_UPLOAD_PROGRESSDETAIL_SLIDES_PRESUCCESS_MOVEDFORMAT, "Physics"), result);
            addIn.Run(() => addIn.Find<Button>(upload, "closeBtn").PerformClick());
            // The form closes its copy of the deck, and the companion is told.
            AddInFixture.WaitFor(() => AddInFixture.Stub("GET", "")["received"].Any(m => (string)m["act"] == "presentationclosed"), "the closed copy");

            JToken state = AddInFixture.Stub("GET", "");
            JToken courseware = state["coursewares"].Last;
            Assert.Equal((int)folder["directory_id"], (int)courseware["folderId"]);
            Assert.Equal(2, courseware["slides"].Count());
            Assert.Single(courseware["slides"], s => s["Problem"] != null);
            string cover = (string)courseware["slides"][0]["Cover"];
            Assert.True(File.Exists(Path.Combine((string)state["storage"], "rain", "ppt_slide", "1001", cover.Split('/').Last())), cover);
            addIn.Run(() => addIn.Pres.Windows[1].Activate());
        }

        [Fact]
        public void ACoursewareTaggedDeckIsRefusedByTheLicenceCheck()
        {
            addIn.SignIn();
            addIn.Run(() =>
            {
                PowerPoint.Presentation p = addIn.App.Presentations.Add();
                p.Slides.AddSlide(1, p.SlideMaster.CustomLayouts[1]).Tags.Add("METADATA", "course-7");
            });
            int count = AddInFixture.Stub("GET", "")["coursewares"].Count();
            Upload(Resources.String_UPLOAD_COLLECTIONNAME_MYSLIDES);
            // The refused courseware closes the upload form and the user is asked to buy it.
            Assert.Equal(string.Format(Resources.String_RAINCOURSEWARE_BUYPROMPTFORMAT, 1), addIn.AnswerMessageBox());
            Assert.Null(addIn.OpenForm<PPTalk.UploadForm>());
            Assert.Equal(count, AddInFixture.Stub("GET", "")["coursewares"].Count());
            addIn.Run(() => addIn.Pres.Windows[1].Activate());
        }

        // The web paper, share and course market links go to the system browser (on Linux the
        // program xdg-open, here one that writes them down) and open the user's pages.
        [Fact]
        public void LinksCarryTheUserAndAPassTheServerAccepts()
        {
            addIn.SignIn();
            string dir = Path.Combine(Path.GetTempPath(), "browser-" + Guid.NewGuid().ToString("N")), links = Path.Combine(dir, "links");
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "xdg-open"), "#!/bin/sh\necho \"$1\" >> '" + links + "'\n");
            System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(dir, "xdg-open")).WaitForExit();
            Environment.SetEnvironmentVariable("PATH", dir + ":" + Environment.GetEnvironmentVariable("PATH"));

            addIn.Post(((RibbonButton)addIn.Ribbons.SelectMany(r => r.Tabs).SelectMany(t => t.Groups).SelectMany(g => g.Items).OfType<RibbonMenu>()
                .SelectMany(m => m.Items).First(c => c.Name == "webPaper")).PerformClick);
            addIn.Click("shareButton");
            addIn.Click("RainCourseBtn");
            AddInFixture.WaitFor(() => File.Exists(links) && File.ReadAllLines(links).Length == 3, "the three links");
            string[] opened = File.ReadAllLines(links);
            Assert.Equal(new[] { "/v/course_market", "/v/index/ppt_link", "/v/index/ppt_share" }, opened.Select(l => new Uri(l).AbsolutePath).OrderBy(p => p));
            using (var client = new WebClient())
                foreach (string link in opened)
                {
                    Assert.Contains("uid=1001&", link);
                    Assert.Contains("<p>Teacher Wang", client.DownloadString(link));
                }
        }

        // A slide background whose export fails (the target folder is missing) leaves the
        // slide's shapes shown, as they were.
        [Fact]
        public void AFailedBackgroundExportShowsTheSlidesShapesAgain()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "background.jpg");
            addIn.Run(() =>
            {
                PowerPoint.Presentation p = addIn.App.Presentations.Add();
                PowerPoint.Slide slide = p.Slides.AddSlide(1, p.SlideMaster.CustomLayouts[1]);
                PowerPoint.Shape box = slide.Shapes.AddTextbox(Microsoft.Office.Core.MsoTextOrientation.msoTextOrientationHorizontal, 50, 50, 400, 60);
                Assert.False(new PPTalk.Background(slide).Export(path));
                Assert.Equal(Microsoft.Office.Core.MsoTriState.msoTrue, box.Visible);
                p.Close();
            });
            addIn.Run(() => addIn.Pres.Windows[1].Activate());
        }

        private static NamedTreeNode FindNode(Control parent, string name) =>
            parent.Controls.OfType<Control>().Select(c => c is NamedTreeNode n && n.NodeName == name ? n : FindNode(c, name)).FirstOrDefault(n => n != null);
    }
}
