/*
 * Holds a board's width, height and shape list as settable properties; Shapes starts null.
 */
using System.Collections.Generic;

namespace Rain.PPTalk
{
    /// <summary>
    /// 备注富文本画板基类：画板大小和其中的形状
    /// </summary>
    public class RemarkRichBoardBase
    {
        public float Width { get; set; }
        public float Height { get; set; }
        public List<ShapeBase> Shapes { get; set; }
    }
}
