/*
 * Handles the language choice and the drawing-board button options. Board settings are edited in
 * `_tempLocalConfig`, a copy of the add-in's local config made by `InitLocalConfig`;
 * `ResetBoardConfig` refreshes that copy and then the controls. The four direction picture boxes
 * each store an index 0–3. `ResetFrameAngle` redraws them, picking rect or pie images from the
 * checked button-type radio and a highlighted image for the stored index.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Net;
using Utils = Rain.Data.Utils;
using Rain.Data;
using Rain.Data.Conf;
using RainData.Properties;
using System.Windows;

namespace Rain
{
    // 课件窗口 语言设置
    public partial class SettingForm
    {
        private void comboBox_Language_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch (comboBox_Language.SelectedIndex)
            {
                // Index 0 selects `zh-CN`; index 1 and any other index select `en-US`.
                case 0: ResourcesManager.ChangeCulture("zh-CN"); break;
                case 1: ResourcesManager.ChangeCulture("en-US"); break;
                default: ResourcesManager.ChangeCulture("en-US"); break;
            }
        }
    }

    // 课件设置窗口 画板按钮设置
    public partial class SettingForm
    {

        /// <summary>
        /// Shared hover handlers for the direction boxes; the cast skips any sender that is not a
        /// `PictureBox`.
        /// </summary>
        private void pictureBox_Direction_MouseEnter(object sender, EventArgs e)
        {
            var pic = sender as PictureBox;
            if (pic != null)
            {
                pic.BackColor = PicBoxBack_MouseOver;
            }
        }

        private void pictureBox_Direction_MouseLeave(object sender, EventArgs e)
        {
            var pic = sender as PictureBox;
            if (pic != null)
            {
                pic.BackColor = PicBoxBack_Normal;
            }
        }

        /// <summary>
        /// Each direction click stores its index in the staged board config and redraws all four
        /// boxes, which also clears the hover color.
        /// </summary>
        private void pictureBox_Direction_lb0_Click(object sender, EventArgs e)
        {
            _tempLocalConfig.BoardConfig.PotFrameAngle_Display = 0;
            ResetFrameAngle();
        }

        private void pictureBox_Direction_rt1_Click(object sender, EventArgs e)
        {
            _tempLocalConfig.BoardConfig.PotFrameAngle_Display = 1;
            ResetFrameAngle();
        }

        private void pictureBox_Direction_rb2_Click(object sender, EventArgs e)
        {
            _tempLocalConfig.BoardConfig.PotFrameAngle_Display = 2;
            ResetFrameAngle();
        }

        private void pictureBox_Direction_lt3_Click(object sender, EventArgs e)
        {
            _tempLocalConfig.BoardConfig.PotFrameAngle_Display = 3;
            ResetFrameAngle();
        }

        // 重置StandardBoard设置项
        private void ResetBoardConfigUI()
        {
            try
            {
                // The button-type handlers are detached while the radios are set from the staged
                // config, so loading is not handled as a user change. Any type other than 0 or 1
                // falls back to rect.
                radioButton_BtnType_Rect.CheckedChanged -= radioButton_BtnType_CheckedChanged;
                radioButton_BtnType_Pie.CheckedChanged -= radioButton_BtnType_CheckedChanged;

                switch (_tempLocalConfig.BoardConfig.PotBtnType_Display)
                {
                    case 0:
                        radioButton_BtnType_Rect.Checked = true;
                        break;
                    case 1:
                        radioButton_BtnType_Pie.Checked = true;
                        break;
                    default: radioButton_BtnType_Rect.Checked = true; break;
                }

                // This must come after the radio is set, because `ResetFrameAngle` picks its
                // images from the radio state.
                ResetFrameAngle();

                // 初始化设置滚动条
                ResetTrackValue_EraserThreshold(_tempLocalConfig.BoardConfig.PotEraserThreshold_Display);

                radioButton_BtnType_Rect.CheckedChanged += radioButton_BtnType_CheckedChanged;
                radioButton_BtnType_Pie.CheckedChanged += radioButton_BtnType_CheckedChanged;
            }
            catch (Exception) { }
        }
        
        /// <summary>
        /// Creates the staged copy on first use and refills it from the add-in's `LocalConfig` on
        /// every call. `SetProperties` requires the two pen-color flags, but they are not read
        /// here.
        /// </summary>
        private void InitLocalConfig()
        {
            if (_tempLocalConfig == null)
                _tempLocalConfig = new RainLocalConfig();

            bool isPenColor1Changed = false;
            bool isPenColor2Changed = false;
            _tempLocalConfig.SetProperties(Globals.ThisAddIn.LocalConfig, ref isPenColor1Changed, ref isPenColor2Changed);
        }

        internal void ResetBoardConfig()
        {
            // The staged copy is refreshed first, because `ResetBoardConfigUI` reads from it.
            InitLocalConfig();
            ResetBoardConfigUI();
        }

        private void ResetFrameAngle()
        {
            // All boxes get the normal background and the plain image set for the current button
            // type.
            pictureBox_Direction_lb0.BackColor = PicBoxBack_Normal;
            pictureBox_Direction_rt1.BackColor = PicBoxBack_Normal;
            pictureBox_Direction_rb2.BackColor = PicBoxBack_Normal;
            pictureBox_Direction_lt3.BackColor = PicBoxBack_Normal;

            if (radioButton_BtnType_Rect.Checked)
            {
                pictureBox_Direction_lb0.Image = Resources.board_rect0_0lb;
                pictureBox_Direction_rt1.Image = Resources.board_rect0_1rt;
                pictureBox_Direction_rb2.Image = Resources.board_rect0_2rb;
                pictureBox_Direction_lt3.Image = Resources.board_rect0_3lt;
            }
            else if (radioButton_BtnType_Pie.Checked)
            {
                pictureBox_Direction_lb0.Image = Resources.board_pie1_0lb;
                pictureBox_Direction_rt1.Image = Resources.board_pie1_1rt;
                pictureBox_Direction_rb2.Image = Resources.board_pie1_2rb;
                pictureBox_Direction_lt3.Image = Resources.board_pie1_3lt;
            }
            // Then only the stored index's box gets the highlighted image; 1 and any value outside
            // 0–3 highlight the `rt1` box. Example: pie checked and index 2 give pie images on all
            // four boxes, with `board_pie1s_2rb` on `rb2`.
            switch (_tempLocalConfig.BoardConfig.PotFrameAngle_Display)
            {
                case 0:
                    if (radioButton_BtnType_Rect.Checked)
                    {
                        pictureBox_Direction_lb0.Image = Resources.board_rect0s_0lb;
                    }
                    else if (radioButton_BtnType_Pie.Checked)
                    {
                        pictureBox_Direction_lb0.Image = Resources.board_pie1s_0lb;
                    }
                    break;
                case 1:
                default:
                    if (radioButton_BtnType_Rect.Checked)
                    {
                        pictureBox_Direction_rt1.Image = Resources.board_rect0s_1rt;
                    }
                    else if (radioButton_BtnType_Pie.Checked)
                    {
                        pictureBox_Direction_rt1.Image = Resources.board_pie1s_1rt;
                    }
                    break;
                case 2:
                    if (radioButton_BtnType_Rect.Checked)
                    {
                        pictureBox_Direction_rb2.Image = Resources.board_rect0s_2rb;
                    }
                    else if (radioButton_BtnType_Pie.Checked)
                    {
                        pictureBox_Direction_rb2.Image = Resources.board_pie1s_2rb;
                    }
                    break;
                case 3:
                    if (radioButton_BtnType_Rect.Checked)
                    {
                        pictureBox_Direction_lt3.Image = Resources.board_rect0s_3lt;
                    }
                    else if (radioButton_BtnType_Pie.Checked)
                    {
                        pictureBox_Direction_lt3.Image = Resources.board_pie1s_3lt;
                    }
                    break;
            }
        }
    }
}
