/*
 * Wraps one custom layout as a card, recording whether the layout hides the master's shapes, and
 * starts an empty shape list sized to the layout.
 */
using Microsoft.Office.Interop.PowerPoint;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Rain.PPTalk
{
    public class Layout : Card
    {
        private CustomLayout layout;

        public Layout(CustomLayout layout)
        {
            this.layout = layout;
            // Both msoFalse and msoTriStateMixed count as dropping. The flag is written to JSON
            // only when true, because false is the declared default and default values are
            // ignored.
            DropMasterShapes = layout.DisplayMasterShapes != Microsoft.Office.Core.MsoTriState.msoTrue;
            shapes = new List<Shape>(layout.Shapes.Count);
        }

        [DefaultValue(false)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool DropMasterShapes { get; set; }

        [JsonIgnore]
        public override int Index { get; set; }
    }
}
