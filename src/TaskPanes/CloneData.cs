using System.Collections.Generic;

namespace Rain.Data
{
    /// <summary>
    /// The classrooms a user chose to clone new lessons to, per classroom, kept as JSON in the
    /// CLONE_CLASSROOMS setting.
    /// </summary>
    public class CloneData
    {
        public string UserID { get; set; }

        public int EnvIndex { get; set; }

        public List<CloneRecord> CloneRecords { get; set; }
    }

    public class CloneRecord
    {
        public string UserID { get; set; }

        public int EnvIndex { get; set; }

        public string ClassroomID { get; set; }

        public List<string> CloneClassroomIDs { get; set; }
    }

    /// <summary>
    /// Answer of the v3 "new lesson" request.
    /// </summary>
    public class NewLessonRet : RainRet_V3
    {
    }
}
