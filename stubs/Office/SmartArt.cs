// Stand-in for Office core's object model (Microsoft.Office.Core): not the real library.
// SmartArt: the model never creates SmartArt graphics (Shape.HasSmartArt is always msoFalse), so
// these types only give the shape the add-in's describing code reads.
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Office.Core
{
    public class SmartArt
    {
        public SmartArtNodes AllNodes { get; }
    }

    public class SmartArtNodes : IEnumerable
    {
        internal readonly List<SmartArtNode> List = new List<SmartArtNode>();

        public IEnumerator GetEnumerator() => List.GetEnumerator();
    }

    public class SmartArtNode
    {
        public int Level { get; }
        public int Type { get; }
        public TextFrame2 TextFrame2 { get; }
        public IEnumerable Shapes { get; }
    }

    /// <summary>A shape of a SmartArt node.</summary>
    public class Shape
    {
        public float Left { get; }
        public float Top { get; }
        public float Width { get; }
        public float Height { get; }
        public float Rotation { get; }
        public int ZOrderPosition { get; }
        public FillFormat Fill { get; }
        public GlowFormat Glow { get; }
        public ReflectionFormat Reflection { get; }
        public ShadowFormat Shadow { get; }
    }
}
