/*
 * Base for master and layout cards: holds the raw PowerPoint shapes, which are kept out of JSON,
 * and exposes them for serialization as Shape16 wrappers.
 */
using Microsoft.Office.Interop.PowerPoint;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Rain.PPTalk
{
    public abstract class Card
    {
        public abstract int Index { get; set; }

        [JsonIgnore]
        public IList<Shape> shapes { get; set; }
        /// <summary>
        /// Builds a new list on every read, so changes to the returned list are not kept; a null or
        /// empty shapes list gives an empty result.
        /// </summary>
        public virtual IList<Shape16> Shapes
        {
            get
            {
                List<Shape16> sl = new List<Shape16>();
                if (shapes != null && shapes.Count > 0)
                {
                    foreach (Shape s in shapes)
                    {
                        sl.Add(new Shape16(s));
                    }
                }
                return sl;
            }
        }
        /// <summary>
        /// Does nothing when shapes is null; Layout and Master create the list in their
        /// constructors.
        /// </summary>
        public void AddShape(Shape shape)
        {
            if (shapes != null)
            {
                shapes.Add(shape);
            }
        }
    }

}
