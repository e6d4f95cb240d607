/*
 * Appends the given log text to logForm; any exception, including one from a null logForm, is
 * swallowed and never reaches the caller.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Office.Tools;
using Microsoft.Office.Interop.PowerPoint;
using Newtonsoft.Json.Linq;
using System.Windows.Forms;

namespace Rain
{
    public partial class ThisAddIn
    {
        [STAThread]
        void ShowLog(string logText) {
            try
            {
                logForm.appendLogs(logText);
            }
            catch { }
        }
    }
}
