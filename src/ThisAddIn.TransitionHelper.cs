/*
 * Handles add-in lifecycle events. Closing the loading mask leaves the slide show, and closing the
 * last open presentation can end the current lesson through EndClassForm. Shutdown releases hooks
 * and handlers, deletes temporary picture files and closes the message connection. SetUserConfig
 * copies the per-user configuration file into a folder under local application data.
 */
namespace Rain
{
	using Microsoft.Office.Interop.PowerPoint;
	using Rain.Definations;
	using Rain.Problem;
	using System;
	using System.IO;
	using System.Windows.Forms;
	using Path = System.IO.Path;

	public sealed partial class ThisAddIn
	{
		// Methods
		private void LoadingMask_OnClose()
		{
			// The slide show is exited on the dispatcher thread, and showfinished is sent only
			// when Exit does not throw; failures are logged at DEBUG level.
			Globals.ThisAddIn.Dispatcher.Invoke(() =>
			{
				try
				{
					Globals.ThisAddIn.Application.ActivePresentation.SlideShowWindow.View.Exit();
					Globals.ThisAddIn.RainMessager.WSSendQ(new { action = "showfinished", from = "exe" }, isPriority: false);
				}
				catch (Exception ex)
				{
					Globals.ThisAddIn.log(ex.Message, LogLevel.DEBUG, null);
				}
			});
		}
		public void ReportException(Exception ex, string msg, LogLevel logLevel)
		{
			// Logs msg followed by the full exception text; a failure inside logging is swallowed.
			try { log(string.Format("{0} {1}", msg, ex.ToString()), logLevel, null); } catch { }
		}

		private void DoPresentationBeforeClose(Presentation Pres, ref bool Cancel)
		{
			// Runs only when the presentation being closed is the last open one, and prompts only
			// while a lesson is set.
			if (Application.Presentations.Count == 1)
			{
				try
				{
					QuestionsChooserForm.CloseQuestionsChooserForm();
				}
				catch { }

				if (_lesson != null)
				{
					var endclass_form = new Rain.EndClassForm(Globals.ThisAddIn.AppVersion != ApplicationVersion.PPT2007) { };
					// HasForm is true only while the modal end-class dialog is showing.
					HasForm = true;
					var ret = endclass_form.ShowDialog();
					HasForm = false;
					// Yes sends endlesson with the lesson id and lets the close go ahead, and No
					// just lets it go ahead. Any other result sets Cancel, so the presentation
					// stays open.
					if (ret == System.Windows.Forms.DialogResult.Yes)
					{
						Globals.ThisAddIn.RainMessager.WSSendQ(new { action = "endlesson", id = _lesson.Id }, isPriority: false);
						Cancel = false;
					}
					else if (ret == System.Windows.Forms.DialogResult.No)
					{
						Cancel = false;
					}
					else
					{
						Cancel = true;
					}
				}
			}
		}

		/// <summary>
		/// Shows the same prompt as before close, but the close cannot be cancelled here, so only
		/// Yes has an effect. DoByePresentation runs for every closed presentation.
		/// </summary>
		private void DoPresentationClose(Presentation Pres)
		{
			if (Application.Presentations.Count == 1)
			{
				try
				{
					QuestionsChooserForm.CloseQuestionsChooserForm();
				}
				catch { }

				if (_lesson != null)
				{
					var endclass_form = new Rain.EndClassForm(Globals.ThisAddIn.AppVersion != ApplicationVersion.PPT2007) { };
					HasForm = true;
					var ret = endclass_form.ShowDialog();
					HasForm = false;
					if (ret == System.Windows.Forms.DialogResult.Yes)
						Globals.ThisAddIn.RainMessager.WSSendQ(new { action = "endlesson", id = _lesson.Id }, isPriority: false);
				}
			}
			DoByePresentation(Pres);
		}
		private void ThisAddIn_Shutdown(object sender, EventArgs e)
		{
			Globals.ThisAddIn.log("ThisAddIn Shutdown", LogLevel.MESSAGE, null);
			SetUserConfig();
			KwaiUpdate_Release();
			ReleaseWndHook_Mouse();
			Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;

			// Each temporary picture file is deleted in its own try, so one locked or missing file
			// does not stop the rest. Each dictionary is emptied afterwards.
			foreach (var item in _problemSettingsPicturePaths)
			{
				try
				{
					if (!string.IsNullOrEmpty(item.Value) && File.Exists(item.Value))
						File.Delete(item.Value);
				}
				catch { }
			}
			_problemSettingsPicturePaths.Clear();

            foreach (var item in _videoBackgroundPicturePaths)
            {
                try
                {
                    if (!string.IsNullOrEmpty(item.Value) && File.Exists(item.Value))
                        File.Delete(item.Value);
                }
                catch { }
            }
            _videoBackgroundPicturePaths.Clear();

            foreach (var item in _audioBackgroundPicturePaths)
            {
                try
                {
                    if (!string.IsNullOrEmpty(item.Value) && File.Exists(item.Value))
                        File.Delete(item.Value);
                }
                catch { }
            }
            _audioBackgroundPicturePaths.Clear();

            if (Conf.Config.IS_DEBUG)
			{
				// Change(-1, -1) disables the log timer before the debug log form is disposed.
				if (_logsTimer != null) _logsTimer.Change(-1, -1);
				logForm.Dispose();
			}
			if (RainMessager != null)
			{
				try
				{
					RainMessager.CloseConnection(true);
				}
				catch { }
			}
			Globals.ThisAddIn.log("ThisAddIn Shutdown (done)", LogLevel.MESSAGE, null);
		}

        internal void SetUserConfig()
        {
            try
            {
                var folderpath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Microsoft_Corporation\Rain_Classroom_Vsto");
                // The user-level configuration is copied, under the same file name, into a folder
                // below LocalApplicationData that is created if missing. Nothing is copied when
                // the configuration has no file, and errors are ignored.
                var conf = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.PerUserRoamingAndLocal);
                if (!Directory.Exists(folderpath))
                    Directory.CreateDirectory(folderpath);
                var newPath = Path.Combine(folderpath, Path.GetFileName(conf.FilePath));
                if (conf.HasFile)
                    conf.SaveAs(newPath);
            }
            catch { }
        }
	}
}
