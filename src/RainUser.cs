/*
 * Holds the signed-in user's profile, which update fills from JSON, plus a lazily fetched user
 * code and a head image that are both kept out of serialization. update first parses the incoming
 * JSON into a throwaway instance to compare user ids, and logs out through the ribbon when the id
 * changes. It then clears lesson history and overwrites this object. Logout clears the cached code
 * and copies local add-in settings back into the config.
 */
using System;
using Rain.Conf;
using Rain.Data;
using Newtonsoft.Json;
using System.Runtime.ConstrainedExecution;
using System.Windows.Forms;

namespace Rain
{
    /// <summary>
    /// 用户信息
    /// </summary>
    public class RainUser : RainUserBase
    {
        /* 用户标识码 */
        [JsonIgnoreAttribute]
        public String UserMark
        {
            get
            {
                // The code is fetched on first read and cached until update or Logout clears it.
                // An error reported by the helper is rethrown to the caller after the returned
                // value has been stored.
                if (String.IsNullOrEmpty(_userMark))
                {
                    Exception e = null;
                    _userMark = RainCoursewareHelper.GetCurrentUserCode(out e);
                    if (e != null)
                    {
                        throw e;
                    }
                }
                return _userMark;
            }
            private set { _userMark = value; }
        }
        private String _userMark;

        /* 头像 */
        [JsonIgnore]
        public Byte[] Head { get; set; }

        public RainUser() : base()
        {
        }

        public override void update(string json)
        {
            // 判断是否为同一用户 - 不是就登出一次
            if (!String.IsNullOrEmpty(this.UserId))
            {
                // Parsing into a separate instance lets the ids be compared before this object's
                // own fields are overwritten.
                RainUser _temp = new RainUser();
                JsonConvert.PopulateObject(json, _temp, new JsonSerializerSettings
                {
                    DateFormatString = "s",
                });
                // A differing id triggers a full ribbon logout before the new data is applied.
                if (_temp.UserId != this.UserId)
                {
                    Globals.Ribbons.RainRibbon.LogoutOps();
                }
            }

            // 清除ppt课次访问历史
            User_On_Lessons.Clear();

            // 解释数据对象
            JsonConvert.PopulateObject(json, this, new JsonSerializerSettings
            {
                DateFormatString = "s",
            });
            // Reset after populating so the freshly loaded values start out flagged as unmodified.
            if (this.PPT_Config_Data != null)
            {
                this.PPT_Config_Data.IsModified = false;
            }

            // Cleared so the next UserMark read fetches the code for the newly loaded user.
            _userMark = null;
        }

        public override void Logout()
        {
            base.Logout();

            _userMark = null;
            // Any exception here, such as a null config or a missing add-in, is swallowed so the
            // logout still completes.
            try
            {
                PPT_Config_Data.DanmakuConfig.ShowAnim = Globals.ThisAddIn.LocalShowDanmuAnim;
                PPT_Config_Data.LectureSlidesConfig.SlideNavInterval = Globals.ThisAddIn.LocalSlideNavInterval;
                PPT_Config_Data.LectureSlidesConfig.SlideWForExport = Globals.ThisAddIn.LocalSlideWidth4Export;
            }
            catch { }
        }
    }
}
