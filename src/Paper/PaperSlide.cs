/*
 * Wraps one PowerPoint slide together with the shapes, the problem and the problem-body shapes
 * gathered for it. Its JSON-facing properties convert those into Shape16 and RainProblem16 objects
 * on each read. The caller fills the raw lists and problem after construction, while the slide
 * itself is fixed by the constructor and returned by GetPPTSlide.
 */
using System.Collections.Generic;
using Rain.PPTalk;
using Rain.Problem;
using Rain.AIAssistant;
using System;
using Newtonsoft.Json;

namespace Rain.Paper
{
    public class PaperSlide
    {
        private Microsoft.Office.Interop.PowerPoint.Slide pptSlide;
        [JsonIgnore]
        public List<Shape> shapes { get; set; }

        /// <summary>
        /// Builds new Shape16 wrappers on every read, so changes to the returned list are not kept.
        /// It is never null: it is empty when shapes is null or empty.
        /// </summary>
        public IList<Shape16> Shapes
        {
            get
            {
                var ret = new List<Shape16>();
                if (shapes != null && shapes.Count > 0)
                {
                    foreach (var s in shapes)
                    {
                        ret.Add(new Shape16(s));
                    }
                }

                return ret;
            }
        }

        [JsonIgnore]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public RainProblem problem;

        /// <summary>
        /// Converted through ProblemFactory16 on each read, and the conversion log is discarded. It
        /// is null when problem is null, so the key is then omitted.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public RainProblem16 Problem
        {
            get
            {
                RainProblem16 ret = null;
                if (problem != null)
                {
                    string log = "";
                    ret = ProblemFactory16.NewProblem(problem, true, ref log);
                }
                return ret;
            }
        }

        [JsonIgnore]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public List<Shape> problemBodys { get; set; }

        /// <summary>
        /// Unlike Shapes, this stays null when problemBodys is null, so the key is omitted; it is
        /// an empty list only when the source list is empty.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public List<Shape16> ProblemBodys
        {
            get
            {
                List<Shape16> ret = null;
                if (problemBodys != null)
                {
                    ret = new List<Shape16>();
                    if (problemBodys.Count > 0)
                    {
                        foreach (var s in problemBodys)
                        {
                            ret.Add(new Shape16(s));
                        }
                    }
                }

                return ret;
            }
        }

        [JsonIgnore]
        internal AIInteractions Interactions;

        public PaperSlide(Microsoft.Office.Interop.PowerPoint.Slide pptSlide)
        {
            this.pptSlide = pptSlide;
            // This sets capacity only; the list starts empty.
            shapes = new List<Shape>(pptSlide.Shapes.Count);
        }

        public Microsoft.Office.Interop.PowerPoint.Slide GetPPTSlide()
        {
            return pptSlide;
        }
    }
}
