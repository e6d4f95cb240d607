/*
 * Shared settings-form constants: two tab indexes and picture-box background colors for the
 * normal, hover, selected and hovered-while-selected states.
 */
using System.Drawing;

namespace Rain
{
    public partial class SettingForm : RainForms.ShadowForm
    {
        private static int BOARD_TABINDEX = 4;
        private static int SERVERS_TABINDEX = 5;
        private static Color PicBoxBack_Normal = Color.FromArgb(248, 248, 248);
        private static Color PicBoxBack_MouseOver = Color.FromArgb(231, 238, 248);
        private static Color PicBoxBack_Selected = Color.FromArgb(164, 199, 247);
        /// <summary>
        /// Slightly darker than the plain selected color, so hovering a selected box still changes
        /// its background.
        /// </summary>
        private static Color PicBoxBack_SelectedOver = Color.FromArgb(156, 194, 246);

    }
}
