/*
 * Four login-flow callbacks on the add-in, each forwarding its arguments unchanged to the
 * same-named method on LoginDialog, so the add-in itself holds no login logic.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Office.Tools;
using Microsoft.Office.Interop.PowerPoint;
using Newtonsoft.Json.Linq;

namespace Rain
{
    public partial class ThisAddIn
    {
        [STAThread]
        void LoginSuccess(String jcmd, int loginID, int updateProductVersion) {
            
                LoginDialog.LoginSuccess(jcmd, loginID, updateProductVersion); 
        }

        [STAThread]
        void SendCode(int loginID) {
            LoginDialog.SendCode(loginID);
        }

        [STAThread]
        void VerifyCode(int loginID, int error) {
            // The error code is passed through as is; this method does not interpret it, and
            // LoginDialog decides how to react.
            LoginDialog.VerifyCode(loginID, error);
        }

        [STAThread]
        void ShowConnError(string errorMsg)
        {
            LoginDialog.ShowConnError(errorMsg);
        }
    }
}
