using System.Windows.Forms;
using Rain.Data;

namespace Rain
{
    /// <summary>
    /// Window for choosing the classroom of a new lesson; it gets the classrooms the user chose to
    /// clone to before (SetCloneData).
    /// </summary>
    public class ClassroomChooser : Form
    {
        private CloneData _cloneData;

        public void SetCloneData(CloneData cloneData)
        {
            _cloneData = cloneData;
        }
    }
}
