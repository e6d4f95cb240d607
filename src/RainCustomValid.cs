/*
 * Turns a stored text flag into a boolean when asked.
 */
using Microsoft.CSharp;
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json;

namespace Rain
{
    public class RainCustomValid
    {
        public string valid;
        public bool CheckValidation()
        {
            // Accepts "true" or "false" in any case; null gives false, and any other text throws
            // FormatException.
            bool flag = Convert.ToBoolean(valid);
            return flag;
        }
    }
}
