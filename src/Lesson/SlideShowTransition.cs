/*
 * Stores an entry effect, typed by the PowerPoint interop enum, and a float duration.
 */
using Microsoft.Office.Interop.PowerPoint;

namespace Rain.Lesson
{
    /// <summary>
    /// 放映时被临时替换的幻灯片切换效果的原值，放映结束后还原
    /// </summary>
    public class SlideShowTransition
    {
        public PpEntryEffect EntryEffect { get; set; }
        public float Duration { get; set; }
    }
}
