using System;
using System.Collections.Generic;
using System.Drawing;
using Newtonsoft.Json;
using Rain.Data.Conf;

namespace Rain.Data
{
    /// <summary>
    /// 已登录用户的资料，由登录应答的 JSON 填充。
    /// </summary>
    public class RainUserBase
    {
        public string UserId { get; set; }

        /// <summary>
        /// UserId 的数值形式，未登录或不是数字时为 0。
        /// </summary>
        [JsonIgnore]
        public long UserIdInt
        {
            get
            {
                long id;
                return long.TryParse(UserId, out id) ? id : 0;
            }
        }

        [JsonIgnore]
        public bool IsLogined
        {
            get { return !string.IsNullOrEmpty(UserId); }
        }

        /// <summary>
        /// 请求服务器时带上的会话 Cookie（"name=value; name2=value2"）。
        /// </summary>
        public string Cookie { get; set; }
        public string Auth { get; set; }
        public string Name { get; set; }
        public string Nickname { get; set; }
        public string School { get; set; }
        public DateTime DateJoined { get; set; }
        /// <summary>
        /// 头像地址。
        /// </summary>
        public string Avatar { get; set; }

        [JsonIgnore]
        public Image avatarImage { get; set; }
        [JsonIgnore]
        public string avatarLocalPath { get; set; }

        [JsonIgnore]
        public VersionItem Stable { get; set; }
        [JsonIgnore]
        public VersionItem Beta { get; set; }
        [JsonIgnore]
        public bool ProductVersion_UpToDate { get; set; }

        /// <summary>
        /// 服务器保存的用户设置。
        /// </summary>
        public RainUserConfig PPT_Config_Data { get; set; } = new RainUserConfig();

        /// <summary>
        /// 用户正在上的课（用于恢复未结束的课）。
        /// </summary>
        public List<UserOnLesson> User_On_Lessons { get; set; } = new List<UserOnLesson>();

        public virtual void update(string json)
        {
            JsonConvert.PopulateObject(json, this);
        }

        /// <summary>
        /// 清除用户身份与资料；用户设置恢复为默认值。
        /// </summary>
        public virtual void Logout()
        {
            UserId = null;
            Cookie = null;
            Auth = null;
            Name = null;
            Nickname = null;
            School = null;
            DateJoined = default(DateTime);
            Avatar = null;
            avatarImage = null;
            avatarLocalPath = null;
            Stable = null;
            Beta = null;
            ProductVersion_UpToDate = false;
            User_On_Lessons.Clear();
            if (PPT_Config_Data == null)
            {
                PPT_Config_Data = new RainUserConfig();
            }
            else
            {
                PPT_Config_Data.Reset();
            }
        }
    }

    /// <summary>
    /// 用户未结束的一节课。
    /// </summary>
    public class UserOnLesson
    {
        public string ID { get; set; }
        public string Title { get; set; }
        public string Start { get; set; }
        public string Classroom_ID { get; set; }
        public string Token { get; set; }
        public string QR_Code { get; set; }
        public string Invite_Code { get; set; }
        public string QR_Code_Text { get; set; }
        public int Clone { get; set; }
        public List<string> CloneClassrooms { get; set; }
    }
}
