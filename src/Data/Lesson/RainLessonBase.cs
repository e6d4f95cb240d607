using System.Collections.Generic;

namespace Rain.Data.Lesson
{
    /// <summary>
    /// 一节课：标题、编号、班级、课堂令牌、二维码与邀请码，以及同步开课的其他班级。
    /// </summary>
    public class RainLessonBase
    {
        public string Title { get; set; }
        public string Id { get; set; }
        public string ClassroomID { get; set; }
        public string Token { get; set; }
        public string QRCodeURL { get; set; }
        public string InviteCode { get; set; }
        public string QRCodeText { get; set; }
        public int Clone { get; set; }
        public IList<string> CloneClassrooms { get; set; }

        public RainLessonBase(string title, string id, string classroomID, string token, string qrCodeUrl, string inviteCode, string qrCodeText, int clone, IList<string> cloneClasses)
        {
            Title = title;
            Id = id;
            ClassroomID = classroomID;
            Token = token;
            QRCodeURL = qrCodeUrl;
            InviteCode = inviteCode;
            QRCodeText = qrCodeText;
            Clone = clone;
            CloneClassrooms = cloneClasses;
        }
    }
}
