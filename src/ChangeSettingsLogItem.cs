/*
 * Behavior log entry that adds a string-keyed map of new setting values to the action, times and
 * success its base constructor takes.
 */
using Rain.Data;
using Rain.Logs;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Rain
{
    public class ChangeSettingsLogItem : BehaviorItem
    {
        public Dictionary<string, string> NewSettings = new Dictionary<string, string>();
        public ChangeSettingsLogItem(int action, DateTime? start, DateTime? end, bool? success) : base(action, start, end, success)
        {
        }
    }
}
