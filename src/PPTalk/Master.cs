/*
 * Wraps a slide master as a card holding its own shapes and a list of Layout cards; both lists
 * start empty, with capacity taken from the master's counts.
 */
using Microsoft.Office.Interop.PowerPoint;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;



namespace Rain.PPTalk
{
    public class Master : Card
    {
        private Microsoft.Office.Interop.PowerPoint.Master master;

        public Master(Microsoft.Office.Interop.PowerPoint.Master master)
        {
            this.master = master;
            Layouts = new List<Layout>(master.CustomLayouts.Count);
            shapes = new List<Shape>(master.Shapes.Count);
        }

        [JsonIgnore]
        public override int Index { get; set; }
        /// <summary>
        /// Serialized, unlike Index; each entry is a Layout card.
        /// </summary>
        public IList<Layout> Layouts { get; set; }
    }




}
