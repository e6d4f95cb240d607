using System;
using System.Drawing;
using System.Windows.Forms;

namespace RainForms
{
    public static class Utils
    {
        /// <summary>
        /// Widens the combo box's drop-down list to its longest item (never narrower than the box).
        /// </summary>
        public static void ResetComboBoxDropDownWidth(ComboBox comboBox, Graphics g)
        {
            int width = comboBox.Width;
            int scroll = comboBox.Items.Count > comboBox.MaxDropDownItems ? SystemInformation.VerticalScrollBarWidth : 0;
            foreach (object item in comboBox.Items)
            {
                int w = (int)Math.Ceiling(g.MeasureString(comboBox.GetItemText(item), comboBox.Font).Width) + scroll;
                if (w > width)
                {
                    width = w;
                }
            }
            comboBox.DropDownWidth = width;
        }
    }
}
