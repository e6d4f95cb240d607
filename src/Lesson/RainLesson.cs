/*
 * Adds a presentation change manager to the base lesson data. The full constructor creates that
 * manager, while the parameterless one passes empty strings, nulls and zero to the base and leaves
 * PCM null.
 */
using Newtonsoft.Json;
using Rain.Data.Lesson;

namespace Rain.Lesson
{
    public class RainLesson : RainLessonBase
    {
        /// <summary>
        /// PPT演示变化管理
        /// </summary>
        [JsonIgnore]
        public PresChangeManager PCM { get; set; }

        public RainLesson()
            : base("", null, null, null, "", "", "", 0, null)
        {

        }

        public RainLesson(string title, string id, string classroomID, string token, string qrCodeUrl, string inviteCode, string qrCodeText, int clone, System.Collections.Generic.IList<string> cloneClasses)
            : base(title, id, classroomID, token, qrCodeUrl, inviteCode, qrCodeText, clone, cloneClasses)
        {
            this.PCM = new PresChangeManager();
        }
    }
}
