// Stand-in for Office core's object model (Microsoft.Office.Core): not the real library.
// SmartArt: the model never creates SmartArt graphics (Shape.HasSmartArt is always msoFalse), so
// these types only give the shape the add-in's describing code reads.
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Office.Core
{
    public class SmartArt
    {
        internal SmartArt() { }

        public SmartArtNodes AllNodes { get; } = new SmartArtNodes();
    }

    public class SmartArtNodes : IEnumerable
    {
        internal readonly List<SmartArtNode> List = new List<SmartArtNode>();

        internal SmartArtNodes() { }

        public IEnumerator GetEnumerator() => List.GetEnumerator();
    }

    public class SmartArtNode
    {
        internal SmartArtNode() { }

        public int Level { get; internal set; } = 1;
        public int Type { get; internal set; }
        public TextFrame2 TextFrame2 { get; internal set; }

        /// <summary>The node's shapes.</summary>
        public IEnumerable Shapes => ShapeList;

        internal readonly List<Shape> ShapeList = new List<Shape>();
    }

    /// <summary>A shape of a SmartArt node.</summary>
    public class Shape
    {
        internal Shape() { }

        public float Left { get; set; }
        public float Top { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        public float Rotation { get; set; }
        public int ZOrderPosition { get; internal set; }
        public FillFormat Fill { get; } = new FillFormat();
        public GlowFormat Glow { get; } = new GlowFormat();
        public ReflectionFormat Reflection { get; } = new ReflectionFormat();
        public ShadowFormat Shadow { get; } = new ShadowFormat();
    }
}
