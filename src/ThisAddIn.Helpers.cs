using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using Microsoft.Office.Interop.PowerPoint;
using Newtonsoft.Json;
using Rain.Controls.ButtonStripBox;
using Rain.Data;

namespace Rain
{
    /// <summary>
    /// The AI side box: one small button strip per presentation beside the selected text shapes;
    /// its button opens the preparation assistant for that presentation.
    /// </summary>
    internal static class ShapesAISideBoxHelper
    {
        private static readonly Dictionary<Presentation, ShapesAISideBox> s_boxes = new Dictionary<Presentation, ShapesAISideBox>();

        public static void Show(ShapeRange shapeRange, Presentation pres)
        {
            if (pres == null)
            {
                return;
            }
            ShapesAISideBox box;
            if (!s_boxes.TryGetValue(pres, out box))
            {
                box = new ShapesAISideBox(Globals.ThisAddIn.Application.ActiveWindow, pres);
                s_boxes[pres] = box;
            }
            box.ShowWindow(shapeRange);
        }

        public static void Hide(Presentation pres)
        {
            ShapesAISideBox box;
            if (pres != null && s_boxes.TryGetValue(pres, out box))
            {
                box.CollapseWindow();
            }
        }

        public static void Destroy(Presentation pres)
        {
            ShapesAISideBox box;
            if (pres != null && s_boxes.TryGetValue(pres, out box))
            {
                s_boxes.Remove(pres);
                box.Close();
            }
        }
    }

    internal class ShapesAISideBox : ShapeButtonStrip
    {
        private readonly Presentation _pres;

        public ShapesAISideBox(DocumentWindow parentWnd, Presentation pres)
            : base(parentWnd)
        {
            _pres = pres;
            ImageButton aiBtn = new ImageButton();
            aiBtn.Text = RainData.Properties.Resources.String_AI_TITLE_PREPASSISTANT;
            aiBtn.Click += this.AIBtn_Click;
            this.panel.Children.Add(aiBtn);
        }

        private void AIBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Globals.ThisAddIn.ShowPrepAssistantCtrl(_pres, true);
            }
            catch { }
        }

        public void ShowWindow(ShapeRange shapeRange)
        {
            ShowBeside(null, shapeRange);
        }
    }

    /// <summary>
    /// The branding file of the install folder ("custom"): its text is the id the branding check
    /// sends as file_id.
    /// </summary>
    internal static class StreamFileUtils
    {
        public static string ID { get; private set; }

        public static void GetStream(string fileName)
        {
            ID = File.ReadAllText(fileName).Trim();
        }
    }

    /// <summary>
    /// Categories of the collected reports (Utils.ReportCollect).
    /// </summary>
    internal enum ReportTypes
    {
        Installation = 1,
        // A slide message without a slide id (showpresentation and slidenav).
        PPTMessageException = 21,
    }

    /// <summary>
    /// Reports the use of the add-in by a user after each login.
    /// </summary>
    internal static class InstallationReporter
    {
        public static void Report(string userId, string action, string clientVersion)
        {
            Utils.ReportCollect(JsonConvert.SerializeObject(new
            {
                user_id = userId,
                action,
                client_version = clientVersion,
                addin_version = Conf.Config.PRODUCT_VERSION
            }), (int)ReportTypes.Installation);
        }
    }

    /// <summary>
    /// A reply whose data is read again as another type (the branding check).
    /// </summary>
    public class RainDataRet : RainRet
    {
        [JsonProperty("data")]
        public object Data { get; set; }
    }

    /// <summary>
    /// Reply of /api/v3/lesson/presentation/new: the presentation id and the slide ids in slide
    /// order.
    /// </summary>
    public class NewPresentationRet_V3 : RainRet_V3
    {
        public NewPresentationData data;

        public class NewPresentationData
        {
            public string id;

            public List<string> slides;
        }
    }
}
