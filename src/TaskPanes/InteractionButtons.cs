/*
 * Shows an edit button beside a selected interaction shape. ShowWindow stores the presentation and
 * places the strip next to the shape. A click uses the base class's _shape to find its slide and
 * the interaction stored for it, then opens the AI assistant with that interaction. ShowWindow has
 * to run before a click, because the lookup needs _pres.
 */
using System;
using System.Windows;
using Microsoft.Office.Interop.PowerPoint;
using Rain.Controls.ButtonStripBox;

namespace Rain.AIAssistant
{
    /// <summary>
    /// Button strip beside a selected interaction shape. Its button opens the interaction in the
    /// AI assistant window to edit it.
    /// </summary>
    public class InteractionButtons : ShapeButtonStrip
    {
        private readonly ImageButton editBtn = new ImageButton();
        private Presentation _pres;

        public InteractionButtons(DocumentWindow wnd)
            : base(wnd)
        {
            editBtn.Click += EditBtn_Click;
            panel.Children.Add(editBtn);
            // The button text is set from the resources once the strip is loaded.
            Loaded += (sender, e) => editBtn.Text = RainData.Properties.Resources.edititem;
        }

        public void ShowWindow(InteractionType interType, Shape shape, Presentation pres)
        {
            _pres = pres;
            ShowBeside(shape, null);
        }

        private void EditBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no shape set, the click does nothing.
                if (_shape != null)
                {
                    Slide slide = ThisAddIn.GetCurrentSlide(_shape);
                    AIInteraction interaction = AIAssistantUtils.GetInteractionFromShape(_pres, slide, _shape);
                    Globals.ThisAddIn.ShowAIAssistantCtrlWithSelectedShape(_pres, false, interaction);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, because this is a UI event handler.
                Globals.ThisAddIn.log("InteractionButtons Edit Failed. " + ex.ToString(), Definations.LogLevel.Error);
            }
        }
    }
}
