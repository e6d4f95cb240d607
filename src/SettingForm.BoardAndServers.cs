/*
 * Handles settings-dialog input for three areas: the near-field ink button shape, an eraser
 * threshold slider built from a panel, a cursor picture and labels, and which speech servers are
 * enabled and which one becomes the default. Edits go to _tempLocalConfig.BoardConfig or to the
 * _newDefaultConfigIndex field, not to any live setting. Clicks, preset labels and drags on the
 * slider all pass through ResetTrackValue_EraserThreshold, which clamps, stores and lays out the
 * controls. Dragging needs MouseDown to record a start point before MouseMove runs, and _dragging
 * is shared across those handlers. Server checkboxes show or hide their radio buttons, and the
 * radio handlers toggle _newDefaultConfigIndex, where -1 means no default.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Rain
{
    partial class SettingForm
    {
        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // The component container is released only on explicit disposal, and base disposal
            // runs afterwards in both cases.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 近场墨球类型

        /// <summary>
        /// Maps the shape radio buttons to a numeric code: 0 for the rectangle button, 1 for the
        /// pie button. If neither is checked, the stored code stays as it was, but ResetFrameAngle
        /// still runs.
        /// </summary>
        private void radioButton_BtnType_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton_BtnType_Rect.Checked)
            {
                _tempLocalConfig.BoardConfig.PotBtnType_Display = 0;
            }
            else if (radioButton_BtnType_Pie.Checked)
            {
                _tempLocalConfig.BoardConfig.PotBtnType_Display = 1;
            }

            ResetFrameAngle();
        }

        #endregion

        #region 近场色板橡皮开启开关响应阈值

        /// <summary>
        /// Every change to the eraser threshold goes through here. It clamps the request into
        /// [_minValue_TrackCtrl, _maxValue_TrackCtrl], stores it, and then derives all slider
        /// geometry from the stored value, so the controls always match the data. The cursor Left
        /// maps the value linearly onto the travel width, which is the panel width minus the cursor
        /// width. For example, with a 210-pixel panel, a 10-pixel cursor, min 1 and max 101, the
        /// value 51 gives round(200 × 50 / 100) = 100. The filled label then stretches to the
        /// cursor's centre.
        /// </summary>
        private void ResetTrackValue_EraserThreshold(int newEraserThreshold)
        {
            //
            // 限制范围
            //
            if (newEraserThreshold < _minValue_TrackCtrl)
            {
                // Requests below the range, such as a click-decrement at the bottom or a drag past
                // the left end, are pinned to the lower bound.
                newEraserThreshold = _minValue_TrackCtrl;
            }
            else if (newEraserThreshold > _maxValue_TrackCtrl)
            {
                // Requests above the range, including a preset label value larger than the
                // maximum, are pinned to the upper bound.
                newEraserThreshold = _maxValue_TrackCtrl;
            }

            //
            // 数据
            //
            if (_tempLocalConfig.BoardConfig.PotEraserThreshold_Display != newEraserThreshold)
            {
                // The value is written only when it differs, but the layout below is recomputed in
                // every case. Calling with the current value therefore just re-lays out the
                // controls.
                _tempLocalConfig.BoardConfig.PotEraserThreshold_Display = newEraserThreshold;
            }

            //
            // 显示  定位游标图片   应该始终居中对齐（中间对着TrackPanel元素中的某一个刻度值）
            //
            TrackCtrlCursorPicBox.Left =
                (int)Math.Round((double)((TrackPanel_EraserThreshold.Width - TrackCtrlCursorPicBox.Width) * (_tempLocalConfig.BoardConfig.PotEraserThreshold_Display - _minValue_TrackCtrl))
                / (double)(_maxValue_TrackCtrl - _minValue_TrackCtrl));

            //
            // 显示  调整游标已扫过的区域
            //
            TrackCtrlSelectedLabel.Width = TrackCtrlCursorPicBox.Left + (TrackCtrlCursorPicBox.Width / 2) - TrackCtrlSelectedLabel.Left;

            //
            // 显示  实际数值
            //

            ValueLabel_EraserThreshold.Text = string.Format(RainData.Properties.Resources.String_GENERAL_LENGHTMMFORMAT, _tempLocalConfig.BoardConfig.PotEraserThreshold_Display);
            // Centres the value label in its panel. The +1 makes an odd leftover round up: with a
            // 100-pixel panel and a 41-pixel label, (100 − 41 + 1) / 2 = 30 rather than 29.
            ValueLabel_EraserThreshold.Left = ((ValuePanel_EraserThreshold.Width - ValueLabel_EraserThreshold.Width + 1) / 2);
        }

        /// <summary>
        /// A click on the slider moves the value one step toward the click point rather than
        /// jumping to it. The same handler serves the panel and its child parts, so X is first
        /// brought into panel coordinates.
        /// </summary>
        private void TrackPanel_EraserThreshold_MouseClick(object sender, MouseEventArgs e)
        {
            int mouseX = e.X;

            //
            // 如果是 TrackPanel 中的图片、 TrackCtrlSelectedLabel、 Label等组成部分被点击，通过 sender 获取坐标偏移量
            //
            if (sender != TrackPanel_EraserThreshold)
            {
                // A child's e.X is relative to that child, and adding its Left converts it to
                // panel coordinates. This assumes the child sits directly in the panel. Only X is
                // compared, so Top is not needed.
                mouseX += (sender as Control).Left;
            }

            //
            // 以游标当前值为基础微调：落点在游标左侧减一，在游标右侧加一
            //
            int newEraserThreshold = _tempLocalConfig.BoardConfig.PotEraserThreshold_Display;
            // The click is compared against the cursor's edges. Left of Left decreases the value,
            // and right of Right increases it. For example, with the cursor spanning 100–110, a
            // click at X 40 lowers the value by one. A click on the cursor itself leaves the value
            // unchanged, though the layout is still reapplied.
            if (mouseX < TrackCtrlCursorPicBox.Left)
            {
                newEraserThreshold -= 1;
            }
            else if (mouseX > TrackCtrlCursorPicBox.Right)
            {
                newEraserThreshold += 1;
            }
            //
            // 点击落点在游标上时，再点击不会改变当前值， 这里的发散操作是 OK 的， 因为 Click 和开启拖拽是不同的事件， Click 操作不会影响到拖拽操作
            //

            ResetTrackValue_EraserThreshold(newEraserThreshold);
        }

        /// <summary>
        /// Starts a drag. Screen coordinates from Control.MousePosition are recorded instead of
        /// e.X, so later moves measure the same delta whichever sub-control raises MouseMove.
        /// </summary>
        private void TrackCtrlCursorPicBox_MouseDown(object sender, MouseEventArgs e)
        {
            //
            // 最后的数值已经在 MouseMove 中计算更新到了界面上， 这里只需 更新现场信息
            //
            _dragging = true;

            // 记录拖动起始点
            _mouseDownX = Control.MousePosition.X;
            // The cursor Left at press time is the base that MouseMove adds the pointer delta to.
            _trackCursorX_MouseDown = TrackCtrlCursorPicBox.Left;
        }

        /// <summary>
        /// Ends the drag. Nothing is committed here, because each MouseMove has already applied its
        /// value.
        /// </summary>
        private void TrackCtrl_MouseUp(object sender, MouseEventArgs e)
        {
            _dragging = false;
        }

        /// <summary>
        /// Moving from one part of the slider to another must not cancel the drag, so the pointer
        /// is tested against the whole panel instead.
        /// </summary>
        private void TrackCtrl_MouseLeave(object sender, EventArgs e)
        {
            //
            // 鼠标离开组成部分不会立即停止拖拽， 只有拖出 TrackPanel 范围才停止
            //
            Point mousePasition = Control.MousePosition;
            // Converts the screen point into panel client coordinates for the bounds test.
            mousePasition = TrackPanel_EraserThreshold.PointToClient(mousePasition);

            // The test counts the edges as inside: X equal to Width or Y equal to Height does not
            // stop the drag.
            if ((mousePasition.X < 0) || (mousePasition.X > TrackPanel_EraserThreshold.Width) ||
                    (mousePasition.Y < 0 || mousePasition.Y > TrackPanel_EraserThreshold.Height))
            {
                // After this, MouseMove does nothing until a new press on the cursor sets the flag
                // again.
                _dragging = false;
            }

        }

        /// <summary>
        /// While a drag is active, turns pointer travel into a slider value by inverting the layout
        /// formula in ResetTrackValue_EraserThreshold.
        /// </summary>
        private void TrackCtrl_MouseMove(object sender, MouseEventArgs e)
        {
            // Without an active drag, hovering over the slider changes nothing.
            if (_dragging)
            {
                //计算鼠标位置偏移量    新游标落点 = 游标原始位置 + move偏移量
                int cursorXH = Control.MousePosition.X - _mouseDownX + _trackCursorX_MouseDown;

                //游标新落点的比重 k （ k ∈[0,1] ）   游标覆盖的x坐标   划条索引值范围
                int newIndex = (int)Math.Round((double)((cursorXH) * (_maxValue_TrackCtrl - _minValue_TrackCtrl))
                    / (double)(TrackPanel_EraserThreshold.Width - TrackCtrlCursorPicBox.Width))
                    + _minValue_TrackCtrl;

                // The computed index can fall outside the range when the pointer goes past an end,
                // and the reset clamps it. Example with a 200-pixel travel and range 1–101: a
                // cursor starting at 100 and dragged right by 20 pixels gives round(120 × 100 /
                // 200) + 1 = 61.
                ResetTrackValue_EraserThreshold(newIndex);
            }
        }

        /// <summary>
        /// 点击或拖动调整近场笔记-色板笔符-橡皮开启开关响应字号阈值后 按指定标度设置
        /// </summary>
        private void TracMarkTipsLabel1_Click(object sender, EventArgs e)
        {
            // Preset marks jump straight to a fixed value. Each goes through the same clamp, so a
            // preset outside the configured range lands on the nearest bound.
            ResetTrackValue_EraserThreshold(5);
        }

        private void TracMarkTipsLabel2_Click(object sender, EventArgs e)
        {
            // Second preset mark. It takes the same path, so the cursor, filled area and value
            // label all update together.
            ResetTrackValue_EraserThreshold(12);
        }

        private void TracMarkTipsLabel3_Click(object sender, EventArgs e)
        {
            // Third preset mark. It works whether or not a drag is in progress, since it sets the
            // value directly.
            ResetTrackValue_EraserThreshold(80);
        }

        #endregion

        #region 窗口状态

        private void radioButton_WndState_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton_WndMaximized.Checked)
            {
                // 最大化窗口
            }
            else if (radioButton_WndNormal.Checked)
            {
                // 默认窗口
            }
        }

        #endregion

        #region 字幕服务器选项

        //
        //----------------------------
        //
        private void ServerCheckBox_Hetang_CheckedChanged(object sender, EventArgs e)
        {
            // A server's default radio button is offered only while its checkbox is both visible
            // and checked. A hidden checkbox counts as unchecked.
            if (ServerCheckBox_Hetang.Visible && ServerCheckBox_Hetang.Checked)
            {
                ServerRadioBtn_Hetang.Visible = true;
            }
            else
            {
                // Disabling the server that is the pending default resets the pending choice to
                // -1, so a disabled server cannot stay the default.
                if (_newDefaultConfigIndex == (int)Data.Conf.SpeechServerConfig.ServerConfigForPost.禾棠)
                {
                    _newDefaultConfigIndex = -1;
                }
                // The radio is unchecked before it is hidden, so a hidden button never stays
                // selected. Re-enabling the server later shows the radio unselected.
                ServerRadioBtn_Hetang.Checked = false;
                ServerRadioBtn_Hetang.Visible = false;
            }
        }

        /// <summary>
        /// Same show/hide rule as the previous handler, keyed to the 长江 member of
        /// ServerConfigForPost.
        /// </summary>
        private void ServerCheckBox_Changjiang_CheckedChanged(object sender, EventArgs e)
        {
            if (ServerCheckBox_Changjiang.Visible && ServerCheckBox_Changjiang.Checked)
            {
                ServerRadioBtn_Changjiang.Visible = true;
            }
            else
            {
                // Only clears the pending default when it points at this server. A default chosen
                // elsewhere is left alone.
                if (_newDefaultConfigIndex == (int)Data.Conf.SpeechServerConfig.ServerConfigForPost.长江)
                {
                    _newDefaultConfigIndex = -1;
                }
                ServerRadioBtn_Changjiang.Checked = false;
                ServerRadioBtn_Changjiang.Visible = false;
            }
        }

        /// <summary>
        /// Same rule for the 黄河 entry: showing the radio requires a visible, checked box.
        /// </summary>
        private void ServerCheckBox_Huanghe_CheckedChanged(object sender, EventArgs e)
        {
            if (ServerCheckBox_Huanghe.Visible && ServerCheckBox_Huanghe.Checked)
            {
                ServerRadioBtn_Huanghe.Visible = true;
            }
            else
            {
                if (_newDefaultConfigIndex == (int)Data.Conf.SpeechServerConfig.ServerConfigForPost.黄河)
                {
                    _newDefaultConfigIndex = -1;
                }
                // Unchecking and hiding run on every disable, even when this server was not the
                // pending default.
                ServerRadioBtn_Huanghe.Checked = false;
                ServerRadioBtn_Huanghe.Visible = false;
            }
        }

        //
        //----------------------------
        //
        private void ServerCheckBox_Guangcai_CheckedChanged(object sender, EventArgs e)
        {
            if (ServerCheckBox_Guangcai.Visible && ServerCheckBox_Guangcai.Checked)
            {
                ServerRadioBtn_Guangcai.Visible = true;
            }
            else
            {
                if (_newDefaultConfigIndex == (int)Data.Conf.SpeechServerConfig.ServerConfigForPost.光彩)
                {
                    _newDefaultConfigIndex = -1;
                }
                ServerRadioBtn_Guangcai.Checked = false;
                ServerRadioBtn_Guangcai.Visible = false;
            }
        }

        /// <summary>
        /// Same rule for the 雷堂 entry. Checking the box again only reveals the radio and never
        /// re-selects it as default.
        /// </summary>
        private void ServerCheckBox_Thunder_CheckedChanged(object sender, EventArgs e)
        {
            if (ServerCheckBox_Thunder.Visible && ServerCheckBox_Thunder.Checked)
            {
                ServerRadioBtn_Thunder.Visible = true;
            }
            else
            {
                if (_newDefaultConfigIndex == (int)Data.Conf.SpeechServerConfig.ServerConfigForPost.雷堂)
                {
                    _newDefaultConfigIndex = -1;
                }
                ServerRadioBtn_Thunder.Checked = false;
                ServerRadioBtn_Thunder.Visible = false;
            }
        }

        /// <summary>
        /// Same rule for the 云堂 entry.
        /// </summary>
        private void ServerCheckBox_Cloud_CheckedChanged(object sender, EventArgs e)
        {
            if (ServerCheckBox_Cloud.Visible && ServerCheckBox_Cloud.Checked)
            {
                ServerRadioBtn_Cloud.Visible = true;
            }
            else
            {
                if (_newDefaultConfigIndex == (int)Data.Conf.SpeechServerConfig.ServerConfigForPost.云堂)
                {
                    _newDefaultConfigIndex = -1;
                }
                ServerRadioBtn_Cloud.Checked = false;
                ServerRadioBtn_Cloud.Visible = false;
            }
        }

        /// <summary>
        /// Same rule for the 全球 entry.
        /// </summary>
        private void ServerCheckBox_Global_CheckedChanged(object sender, EventArgs e)
        {
            if (ServerCheckBox_Global.Visible && ServerCheckBox_Global.Checked)
            {
                ServerRadioBtn_Global.Visible = true;
            }
            else
            {
                if (_newDefaultConfigIndex == (int)Data.Conf.SpeechServerConfig.ServerConfigForPost.全球)
                {
                    _newDefaultConfigIndex = -1;
                }
                ServerRadioBtn_Global.Checked = false;
                ServerRadioBtn_Global.Visible = false;
            }
        }

        /// <summary>
        /// Same rule for the 风堂 entry.
        /// </summary>
        private void ServerCheckBox_Wind_CheckedChanged(object sender, EventArgs e)
        {
            if (ServerCheckBox_Wind.Visible && ServerCheckBox_Wind.Checked)
            {
                ServerRadioBtn_Wind.Visible = true;
            }
            else
            {
                if (_newDefaultConfigIndex == (int)Data.Conf.SpeechServerConfig.ServerConfigForPost.风堂)
                {
                    _newDefaultConfigIndex = -1;
                }
                ServerRadioBtn_Wind.Checked = false;
                ServerRadioBtn_Wind.Visible = false;
            }
        }

        /// <summary>
        /// Same rule for the 香蕉 entry.
        /// </summary>
        private void ServerCheckBox_Banana_CheckedChanged(object sender, EventArgs e)
        {
            if (ServerCheckBox_Banana.Visible && ServerCheckBox_Banana.Checked)
            {
                ServerRadioBtn_Banana.Visible = true;
            }
            else
            {
                if (_newDefaultConfigIndex == (int)Data.Conf.SpeechServerConfig.ServerConfigForPost.香蕉)
                {
                    _newDefaultConfigIndex = -1;
                }
                ServerRadioBtn_Banana.Checked = false;
                ServerRadioBtn_Banana.Visible = false;
            }
        }

        /// <summary>
        /// Same rule for the 内堂 entry, tied to the AliCloudDev controls.
        /// </summary>
        private void ServerCheckBox_AliCloudDev_CheckedChanged(object sender, EventArgs e)
        {
            if (ServerCheckBox_AliCloudDev.Visible && ServerCheckBox_AliCloudDev.Checked)
            {
                ServerRadioBtn_AliCloudDev.Visible = true;
            }
            else
            {
                if (_newDefaultConfigIndex == (int)Data.Conf.SpeechServerConfig.ServerConfigForPost.内堂)
                {
                    _newDefaultConfigIndex = -1;
                }
                ServerRadioBtn_AliCloudDev.Checked = false;
                ServerRadioBtn_AliCloudDev.Visible = false;
            }
        }

        //
        //----------------------------
        //
        private void ServerCheckBox_HetangEKS_CheckedChanged(object sender, EventArgs e)
        {
            if (ServerCheckBox_HetangEKS.Visible && ServerCheckBox_HetangEKS.Checked)
            {
                ServerRadioBtn_HetangEKS.Visible = true;
            }
            else
            {
                if (_newDefaultConfigIndex == (int)Data.Conf.SpeechServerConfig.ServerConfigForPost.禾棠EKS)
                {
                    _newDefaultConfigIndex = -1;
                }
                ServerRadioBtn_HetangEKS.Checked = false;
                ServerRadioBtn_HetangEKS.Visible = false;
            }
        }

        /// <summary>
        /// Same rule for the 长江EKS entry.
        /// </summary>
        private void ServerCheckBox_ChangjiangEKS_CheckedChanged(object sender, EventArgs e)
        {
            if (ServerCheckBox_ChangjiangEKS.Visible && ServerCheckBox_ChangjiangEKS.Checked)
            {
                ServerRadioBtn_ChangjiangEKS.Visible = true;
            }
            else
            {
                if (_newDefaultConfigIndex == (int)Data.Conf.SpeechServerConfig.ServerConfigForPost.长江EKS)
                {
                    _newDefaultConfigIndex = -1;
                }
                ServerRadioBtn_ChangjiangEKS.Checked = false;
                ServerRadioBtn_ChangjiangEKS.Visible = false;
            }
        }

        /// <summary>
        /// Same rule for the 黄河EKS entry.
        /// </summary>
        private void ServerCheckBox_HuangheEKS_CheckedChanged(object sender, EventArgs e)
        {
            if (ServerCheckBox_HuangheEKS.Visible && ServerCheckBox_HuangheEKS.Checked)
            {
                ServerRadioBtn_HuangheEKS.Visible = true;
            }
            else
            {
                if (_newDefaultConfigIndex == (int)Data.Conf.SpeechServerConfig.ServerConfigForPost.黄河EKS)
                {
                    _newDefaultConfigIndex = -1;
                }
                ServerRadioBtn_HuangheEKS.Checked = false;
                ServerRadioBtn_HuangheEKS.Visible = false;
            }
        }

        /// <summary>
        /// Same rule for the 光彩EKS entry.
        /// </summary>
        private void ServerCheckBox_GuangcaiEKS_CheckedChanged(object sender, EventArgs e)
        {
            if (ServerCheckBox_GuangcaiEKS.Visible && ServerCheckBox_GuangcaiEKS.Checked)
            {
                ServerRadioBtn_GuangcaiEKS.Visible = true;
            }
            else
            {
                if (_newDefaultConfigIndex == (int)Data.Conf.SpeechServerConfig.ServerConfigForPost.光彩EKS)
                {
                    _newDefaultConfigIndex = -1;
                }
                ServerRadioBtn_GuangcaiEKS.Checked = false;
                ServerRadioBtn_GuangcaiEKS.Visible = false;
            }
        }

        //
        //----------------------------
        //
        private void ServerRadioBtn_Click(object sender, EventArgs e)
        {
            // Shared toggle handler. The server index comes from the button's Tag, which must hold
            // a boxed int or the cast throws. Clicking the button that already holds the pending
            // default clears it to -1 and unchecks the button, so a second click deselects.
            // Clicking any other checked button makes it the pending default.
            var rb = sender as RadioButton;
            // The as cast gives null for a sender that is not a RadioButton. Such senders, and
            // buttons that are not checked, are ignored.
            if (null != rb && rb.Checked)
            {
                int ServerConfigIndex = (int)rb.Tag;
                if (_newDefaultConfigIndex == ServerConfigIndex)
                {
                    //与本次设置的新的默认索引一致，变更操作是为了取消选择（ -1 表示没有）
                    _newDefaultConfigIndex = -1;
                    // Unchecking by code lets the group end up with no selection, which matches
                    // the -1 state.
                    rb.Checked = false;
                }
                else
                {
                    //变更为新的默认索引
                    _newDefaultConfigIndex = ServerConfigIndex;
                }
            }
        }

        /// <summary>
        /// Same toggle as ServerRadioBtn_Click, but the index is fixed to 本机 instead of read from
        /// Tag. The first click sets _newDefaultConfigIndex to 本机. A second click finds it equal,
        /// resets it to -1 and unchecks the button.
        /// </summary>
        private void ServerRadioBtn_Rain_Click(object sender, EventArgs e)
        {
            if (ServerRadioBtn_Rain.Checked)
            {
                if (_newDefaultConfigIndex == (int)Data.Conf.SpeechServerConfig.ServerConfigForPost.本机)
                {
                    //与本次设置的新的默认索引一致，变更操作是为了取消选择（ -1 表示没有）
                    _newDefaultConfigIndex = -1;
                    ServerRadioBtn_Rain.Checked = false;
                }
                else
                {
                    //变更为新的默认索引
                    _newDefaultConfigIndex = (int)Data.Conf.SpeechServerConfig.ServerConfigForPost.本机;
                }
            }
        }

        /// <summary>
        /// Toggle for the 禾棠 default. It pairs with ServerCheckBox_Hetang_CheckedChanged, which
        /// also clears this default when the server is disabled.
        /// </summary>
        private void ServerRadioBtn_Hetang_Click(object sender, EventArgs e)
        {
            if (ServerRadioBtn_Hetang.Checked)
            {
                if (_newDefaultConfigIndex == (int)Data.Conf.SpeechServerConfig.ServerConfigForPost.禾棠)
                {
                    //与本次设置的新的默认索引一致，变更操作是为了取消选择（ -1 表示没有）
                    _newDefaultConfigIndex = -1;
                    ServerRadioBtn_Hetang.Checked = false;
                }
                else
                {
                    //变更为新的默认索引
                    _newDefaultConfigIndex = (int)Data.Conf.SpeechServerConfig.ServerConfigForPost.禾棠;
                }
            }
        }

        /// <summary>
        /// Toggle for the 长江 default, with the same second-click deselect.
        /// </summary>
        private void ServerRadioBtn_Changjiang_Click(object sender, EventArgs e)
        {
            if (ServerRadioBtn_Changjiang.Checked)
            {
                if (_newDefaultConfigIndex == (int)Data.Conf.SpeechServerConfig.ServerConfigForPost.长江)
                {
                    //与本次设置的新的默认索引一致，变更操作是为了取消选择（ -1 表示没有）
                    _newDefaultConfigIndex = -1;
                    ServerRadioBtn_Changjiang.Checked = false;
                }
                else
                {
                    //变更为新的默认索引
                    _newDefaultConfigIndex = (int)Data.Conf.SpeechServerConfig.ServerConfigForPost.长江;
                }
            }
        }

        /// <summary>
        /// Toggle for the 黄河 default.
        /// </summary>
        private void ServerRadioBtn_Huanghe_Click(object sender, EventArgs e)
        {
            if (ServerRadioBtn_Huanghe.Checked)
            {
                if (_newDefaultConfigIndex == (int)Data.Conf.SpeechServerConfig.ServerConfigForPost.黄河)
                {
                    //与本次设置的新的默认索引一致，变更操作是为了取消选择（ -1 表示没有）
                    _newDefaultConfigIndex = -1;
                    ServerRadioBtn_Huanghe.Checked = false;
                }
                else
                {
                    //变更为新的默认索引
                    _newDefaultConfigIndex = (int)Data.Conf.SpeechServerConfig.ServerConfigForPost.黄河;
                }
            }
        }

        /// <summary>
        /// Toggle for the 雷堂 default.
        /// </summary>
        private void ServerRadioBtn_Thunder_Click(object sender, EventArgs e)
        {
            if (ServerRadioBtn_Thunder.Checked)
            {
                if (_newDefaultConfigIndex == (int)Data.Conf.SpeechServerConfig.ServerConfigForPost.雷堂)
                {
                    //与本次设置的新的默认索引一致，变更操作是为了取消选择（ -1 表示没有）
                    _newDefaultConfigIndex = -1;
                    ServerRadioBtn_Thunder.Checked = false;
                }
                else
                {
                    //变更为新的默认索引
                    _newDefaultConfigIndex = (int)Data.Conf.SpeechServerConfig.ServerConfigForPost.雷堂;
                }
            }
        }

        /// <summary>
        /// Toggle for the 云堂 default.
        /// </summary>
        private void ServerRadioBtn_Cloud_Click(object sender, EventArgs e)
        {
            if (ServerRadioBtn_Cloud.Checked)
            {
                if (_newDefaultConfigIndex == (int)Data.Conf.SpeechServerConfig.ServerConfigForPost.云堂)
                {
                    //与本次设置的新的默认索引一致，变更操作是为了取消选择（ -1 表示没有）
                    _newDefaultConfigIndex = -1;
                    ServerRadioBtn_Cloud.Checked = false;
                }
                else
                {
                    //变更为新的默认索引
                    _newDefaultConfigIndex = (int)Data.Conf.SpeechServerConfig.ServerConfigForPost.云堂;
                }
            }
        }

        /// <summary>
        /// Toggle for the 全球 default.
        /// </summary>
        private void ServerRadioBtn_Global_Click(object sender, EventArgs e)
        {
            if (ServerRadioBtn_Global.Checked)
            {
                if (_newDefaultConfigIndex == (int)Data.Conf.SpeechServerConfig.ServerConfigForPost.全球)
                {
                    //与本次设置的新的默认索引一致，变更操作是为了取消选择（ -1 表示没有）
                    _newDefaultConfigIndex = -1;
                    ServerRadioBtn_Global.Checked = false;
                }
                else
                {
                    //变更为新的默认索引
                    _newDefaultConfigIndex = (int)Data.Conf.SpeechServerConfig.ServerConfigForPost.全球;
                }
            }
        }

        /// <summary>
        /// Toggle for the 风堂 default.
        /// </summary>
        private void ServerRadioBtn_Wind_Click(object sender, EventArgs e)
        {
            if (ServerRadioBtn_Wind.Checked)
            {
                if (_newDefaultConfigIndex == (int)Data.Conf.SpeechServerConfig.ServerConfigForPost.风堂)
                {
                    //与本次设置的新的默认索引一致，变更操作是为了取消选择（ -1 表示没有）
                    _newDefaultConfigIndex = -1;
                    ServerRadioBtn_Wind.Checked = false;
                }
                else
                {
                    //变更为新的默认索引
                    _newDefaultConfigIndex = (int)Data.Conf.SpeechServerConfig.ServerConfigForPost.风堂;
                }
            }
        }

        /// <summary>
        /// Toggle for the 香蕉 default.
        /// </summary>
        private void ServerRadioBtn_Banana_Click(object sender, EventArgs e)
        {
            if (ServerRadioBtn_Banana.Checked)
            {
                if (_newDefaultConfigIndex == (int)Data.Conf.SpeechServerConfig.ServerConfigForPost.香蕉)
                {
                    //与本次设置的新的默认索引一致，变更操作是为了取消选择（ -1 表示没有）
                    _newDefaultConfigIndex = -1;
                    ServerRadioBtn_Banana.Checked = false;
                }
                else
                {
                    //变更为新的默认索引
                    _newDefaultConfigIndex = (int)Data.Conf.SpeechServerConfig.ServerConfigForPost.香蕉;
                }
            }
        }

        /// <summary>
        /// Toggle for the 内堂 default on the AliCloudDev button.
        /// </summary>
        private void ServerRadioBtn_AliCloudDev_Click(object sender, EventArgs e)
        {
            if (ServerRadioBtn_AliCloudDev.Checked)
            {
                if (_newDefaultConfigIndex == (int)Data.Conf.SpeechServerConfig.ServerConfigForPost.内堂)
                {
                    //与本次设置的新的默认索引一致，变更操作是为了取消选择（ -1 表示没有）
                    _newDefaultConfigIndex = -1;
                    ServerRadioBtn_AliCloudDev.Checked = false;
                }
                else
                {
                    //变更为新的默认索引
                    _newDefaultConfigIndex = (int)Data.Conf.SpeechServerConfig.ServerConfigForPost.内堂;
                }
            }
        }

        /// <summary>
        /// Toggle for the 禾棠EKS default. It compares against the EKS member, so it never clears a
        /// plain 禾棠 choice.
        /// </summary>
        private void ServerRadioBtn_HetangEKS_Click(object sender, EventArgs e)
        {
            if (ServerRadioBtn_HetangEKS.Checked)
            {
                if (_newDefaultConfigIndex == (int)Data.Conf.SpeechServerConfig.ServerConfigForPost.禾棠EKS)
                {
                    //与本次设置的新的默认索引一致，变更操作是为了取消选择（ -1 表示没有）
                    _newDefaultConfigIndex = -1;
                    ServerRadioBtn_HetangEKS.Checked = false;
                }
                else
                {
                    //变更为新的默认索引
                    _newDefaultConfigIndex = (int)Data.Conf.SpeechServerConfig.ServerConfigForPost.禾棠EKS;
                }
            }
        }

        /// <summary>
        /// Toggle for the 长江EKS default.
        /// </summary>
        private void ServerRadioBtn_ChangjiangEKS_Click(object sender, EventArgs e)
        {
            if (ServerRadioBtn_ChangjiangEKS.Checked)
            {
                if (_newDefaultConfigIndex == (int)Data.Conf.SpeechServerConfig.ServerConfigForPost.长江EKS)
                {
                    //与本次设置的新的默认索引一致，变更操作是为了取消选择（ -1 表示没有）
                    _newDefaultConfigIndex = -1;
                    ServerRadioBtn_ChangjiangEKS.Checked = false;
                }
                else
                {
                    //变更为新的默认索引
                    _newDefaultConfigIndex = (int)Data.Conf.SpeechServerConfig.ServerConfigForPost.长江EKS;
                }
            }
        }

        /// <summary>
        /// Toggle for the 黄河EKS default.
        /// </summary>
        private void ServerRadioBtn_HuangheEKS_Click(object sender, EventArgs e)
        {
            if (ServerRadioBtn_HuangheEKS.Checked)
            {
                if (_newDefaultConfigIndex == (int)Data.Conf.SpeechServerConfig.ServerConfigForPost.黄河EKS)
                {
                    //与本次设置的新的默认索引一致，变更操作是为了取消选择（ -1 表示没有）
                    _newDefaultConfigIndex = -1;
                    ServerRadioBtn_HuangheEKS.Checked = false;
                }
                else
                {
                    //变更为新的默认索引
                    _newDefaultConfigIndex = (int)Data.Conf.SpeechServerConfig.ServerConfigForPost.黄河EKS;
                }
            }
        }

        /// <summary>
        /// Toggle for the 光彩EKS default.
        /// </summary>
        private void ServerRadioBtn_GuangcaiEKS_Click(object sender, EventArgs e)
        {
            if (ServerRadioBtn_GuangcaiEKS.Checked)
            {
                if (_newDefaultConfigIndex == (int)Data.Conf.SpeechServerConfig.ServerConfigForPost.光彩EKS)
                {
                    //与本次设置的新的默认索引一致，变更操作是为了取消选择（ -1 表示没有）
                    _newDefaultConfigIndex = -1;
                    ServerRadioBtn_GuangcaiEKS.Checked = false;
                }
                else
                {
                    //变更为新的默认索引
                    _newDefaultConfigIndex = (int)Data.Conf.SpeechServerConfig.ServerConfigForPost.光彩EKS;
                }
            }
        }

        /// <summary>
        /// Toggle for the plain 光彩 default. It pairs with ServerCheckBox_Guangcai_CheckedChanged,
        /// which hides this button and clears the choice when the server is disabled.
        /// </summary>
        private void ServerRadioBtn_Guangcai_Click(object sender, EventArgs e)
        {
            if (ServerRadioBtn_Guangcai.Checked)
            {
                if (_newDefaultConfigIndex == (int)Data.Conf.SpeechServerConfig.ServerConfigForPost.光彩)
                {
                    //与本次设置的新的默认索引一致，变更操作是为了取消选择（ -1 表示没有）
                    _newDefaultConfigIndex = -1;
                    ServerRadioBtn_Guangcai.Checked = false;
                }
                else
                {
                    //变更为新的默认索引
                    _newDefaultConfigIndex = (int)Data.Conf.SpeechServerConfig.ServerConfigForPost.光彩;
                }
            }
        }

        #endregion
    }
}
