/*
 * Warning dialog that reapplies its localized layout and text whenever the resource culture
 * changes. On load it applies resources once and subscribes to ResourcesManager.CultureChanged. On
 * close it unsubscribes, so later culture switches no longer reach a closed form.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using LangRes = RainData.Properties.Resources;

namespace Rain.Login
{
    public partial class ForceLogoutForm : Form
    {
        public ForceLogoutForm()
        {
            InitializeComponent();
        }
        private void ResourcesManager_CultureChanged(object sender, EventArgs e)
        {
            ApplyResources();
        }
        private void ApplyResources()
        {
            // Invoke runs the update on the thread that owns the form's handle, which must already
            // exist; Load runs after the handle is created.
            this.Invoke(new MethodInvoker(() =>
            {
                try
                {
                    System.Globalization.CultureInfo UICultureinfo = ResourcesManager.CurrentResourcesCulture;
                    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ForceLogoutForm));
                    ((ISupportInitialize)this.WarningPicBox).BeginInit();
                    this.SuspendLayout();
                    // Passing the current resources culture picks that culture's layout and text
                    // rather than the thread's UI culture.
                    resources.ApplyResources(this.WarningPicBox, "WarningPicBox", UICultureinfo);
                    resources.ApplyResources(this.WarningTextLabel, "WarningTextLabel", UICultureinfo);
                    resources.ApplyResources(this, "$this", UICultureinfo);
                    // The title comes from the string resource, overriding the text the $this
                    // entry just set.
                    this.Text = LangRes.String_GENERAL_WARNING;
                    ((ISupportInitialize)this.WarningPicBox).EndInit();
                    this.ResumeLayout(false);
                    this.PerformLayout();
                }
                catch(Exception ex)
                {
                }
            }));
        }

        private void ForceLogoutForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            ResourcesManager.CultureChanged -= ResourcesManager_CultureChanged;
        }

        private void ForceLogoutForm_Load(object sender, EventArgs e)
        {
            ApplyResources();
            ResourcesManager.CultureChanged += ResourcesManager_CultureChanged;
        }
    }
}
