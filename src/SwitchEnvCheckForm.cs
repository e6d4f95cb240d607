/*
 * Shows a topmost dialog with two buttons, whose choice is read from DialogResult: btnSend gives
 * OK and btnLater gives Cancel. Texts and layout come from the form's localized resources. They
 * are applied on Load and again whenever ResourcesManager.CultureChanged fires, and the handler is
 * detached in OnFormClosed so a closed form is no longer updated.
 */
using System;
using System.Windows.Forms;

namespace Rain
{
    public partial class SwitchEnvCheckForm : RainForms.ShadowForm
    {
        public SwitchEnvCheckForm()
        {
            InitializeComponent();
            this.SkinMobile = true;
            Application.EnableVisualStyles();
        }
        private void ApplyResources()
        {
            // Invoke runs the update on the form's UI thread even when the culture event is raised
            // elsewhere; it needs the window handle, which exists once Load has run.
            this.Invoke(new MethodInvoker(() =>
            {
                System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SwitchEnvCheckForm));
                var culture = ResourcesManager.CurrentResourcesCulture;
                this.panel1.SuspendLayout();
                this.SuspendLayout();
                resources.ApplyResources(this.panel1, "panel1", culture);
                resources.ApplyResources(this.btnLater, "btnLater", culture);
                resources.ApplyResources(this.btnSend, "btnSend", culture);
                resources.ApplyResources(this.label1, "label1", culture);
                resources.ApplyResources(this, "$this", culture);
                this.panel1.ResumeLayout(false);
                this.ResumeLayout(false);
            }));
        }
        private void LiveForm_Load(object sender, EventArgs e)
        {
            this.ApplyResources();
            ResourcesManager.CultureChanged += ResourcesManager_CultureChanged;
        }

        private void ResourcesManager_CultureChanged(object sender, EventArgs e)
        {
            this.ApplyResources();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            ResourcesManager.CultureChanged -= ResourcesManager_CultureChanged;
            base.OnFormClosed(e);
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        private void btnLater_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }
    }
}
