/*
 * Wraps one PowerPoint interop slide as a Card that is serialized to JSON for a courseware deck.
 * The raw problem, hyperlink and shape lists are kept out of JSON. Getter-only properties convert
 * them into their "16" counterparts each time they are read or serialized. Export renders the
 * slide to a JPG after hiding correct answers, AI interaction shapes and a tagged tip shape, then
 * shows answers and interactions again in a finally block. The constructor needs a live interop
 * slide because it reads that slide's ID and shape count.
 */
using Rain.Problem;
using Rain.AIAssistant;
using System;

using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

using System.ComponentModel;

namespace Rain.PPTalk {

    /// <summary>
    /// 课件的每一页PPT
    /// </summary>
    public class Slide : Card, IUploadable {
        /// <summary>
        /// 幻灯片显示URL
        /// </summary>
        [JsonProperty("Cover")]
        public string URL { get; set; } = "";

        /// <summary>
        /// 若本页为题目页，则相应的问题信息存储在此
        /// </summary>
        [JsonIgnore]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Rain.Problem.RainProblem problem;

        /// <summary>
        /// 标记本页幻灯片的唯一ID。
        /// 
        /// 由用户提供或由系统自动生成。
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string TagID { get; set; }

        /// <summary>
        /// 关联的母版索引
        /// </summary>
        [DefaultValue(-1)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public virtual int MasterIndex { get; set; }

        /// <summary>
        /// 关联的版式索引
        /// </summary>
        [DefaultValue(-1)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public virtual int LayoutIndex { get; set; }

        /// <summary>
        /// 本页幻灯片中包含的超链接
        /// </summary>
        [JsonIgnore]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public List<Hyperlink> hyperLinks { get; set; }

        /// <summary>
        /// Builds a new list on every read. It is null when hyperLinks is null, so the key is
        /// omitted, but an empty list when hyperLinks is empty, so the JSON gets [] instead of
        /// nothing.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public virtual List<Hyperlink16> HyperLinks {
            get {
                List<Hyperlink16> hyperlinks = null;
                if (hyperLinks != null) {
                    hyperlinks = new List<Hyperlink16>();
                    if (hyperLinks.Count > 0) {
                        // Each Hyperlink is wrapped one to one, so the order matches hyperLinks.
                        foreach (Hyperlink link in hyperLinks) {
                            hyperlinks.Add(new Hyperlink16(link));
                        }
                    }
                }
                return hyperlinks;
            }
        }

        /// <summary>
        /// 幻灯片的索引
        /// </summary>
        [JsonIgnore]
        public override int Index { get; set; }

        /// <summary>
        /// 本页PPT幻灯片是否隐藏
        /// </summary>
        [JsonIgnore]
        public bool Hidden { get; set; }

        /// <summary>
        /// 幻灯片背景
        /// </summary>
        public virtual Background Background { get; set; }

        /// <summary>
        /// 幻灯片的本地路径
        /// </summary>
        [JsonIgnore]
        public string LocalPath { get; set; }

        /// <summary>
        /// PPT幻灯片的索引。
        /// 
        /// 注意与SlideInde的不同之处。
        /// </summary>
        public int SlideIndex { get; set; }

        /// <summary>
        /// PPT幻灯片的ID，每张幻灯片都不一样
        /// </summary>
        [JsonProperty(PropertyName = "SlideID")]
        public int PPTSlideID { get; set; }

        /// <summary>
        /// 幻灯片的切换方式
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public virtual SlideEffect SlideEffect {
            get;
            set;
        }

        /// <summary>
        /// 标记该页幻灯片上总计有多少交互层级
        /// </summary>
        public virtual int ClickCount { get; set; }

        /// <summary>
        /// 标记该页幻灯片上有多少交互效果
        /// </summary>
        public virtual int EffectCount { get; set; }

        /// <summary>
        /// 本页PPT的问题，如果本页不是问题页，此处返回null
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Rain.Problem.RainProblem16 Problem {
            // Converts the raw problem with ProblemFactory16 on each read. A non-problem slide
            // yields null, and NullValueHandling.Ignore then drops the "Problem" key.
            get {
                Rain.Problem.RainProblem16 problem16 = null;
                if (this.problem != null) {
                    // The factory fills this error text by reference. It is not read afterwards,
                    // so the result depends only on what NewProblem returns.
                    string errstr = "";
                    problem16 = Rain.Problem.ProblemFactory16.NewProblem(this.problem, true, ref errstr);
                }
                return problem16;
            }
        }

        /// <summary>
        /// 问题的各要素对应的幻灯片形状位置
        /// </summary>
        [JsonIgnore]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public List<Shape> problemBodys { get; set; }

        /// <summary>
        /// Follows the same pattern as HyperLinks: a null source gives null, an empty source gives
        /// an empty list, and each Shape is wrapped in a new Shape16 in order.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public List<Shape16> ProblemBodys {
            get {
                List<Shape16> problems = null;
                if (problemBodys != null) {
                    problems = new List<Shape16>();
                    if (problemBodys.Count > 0) {
                        foreach (Shape prob in problemBodys) {
                            problems.Add(new Shape16(prob));
                        }
                    }
                }
                return problems;
            }
        }

        /// <summary>
        /// 幻灯片的备注
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "note")]
        [DefaultValue(null)]
        public string Note { get; set; }

        /// <summary>
        /// 保存与此幻灯片相关的 AI 交互
        /// </summary>
        [JsonIgnore]
        internal AIInteractions Interactions = null;

        /// <summary>
        /// 标记数据是否完整
        /// </summary>
        [JsonIgnore]
        internal bool DataCompleted = false;

        /// <summary>
        /// The live interop slide given to the constructor; GetPPTSlide returns it, and Export
        /// inspects and renders it.
        /// </summary>
        private Microsoft.Office.Interop.PowerPoint.Slide pptSlide;
        /// <summary>
        /// The owning deck passed to the constructor.
        /// </summary>
        private Cards cards;

        /// <summary>
        /// 构造一个新的课件幻灯片页
        /// </summary>
        /// <param name="pptSlide">PPT中对应的幻灯片页</param>
        /// <param name="cards">所属幻灯片卡组</param>
        public Slide(Microsoft.Office.Interop.PowerPoint.Slide pptSlide, Cards cards) {
            this.pptSlide = pptSlide;
            this.cards = cards;
            // PowerPoint's SlideID is copied once here and written to JSON as "SlideID".
            this.PPTSlideID = pptSlide.SlideID;
            // Null keeps TagID out of the JSON until a value is assigned.
            this.TagID = null;
            this.problem = null;
            // shapes comes from Card. Its capacity is preset to the slide's current shape count,
            // but the list starts empty.
            this.shapes = new List<Shape>(pptSlide.Shapes.Count);
        }

        public Microsoft.Office.Interop.PowerPoint.Slide GetPPTSlide() {
            return this.pptSlide;
        }

        /// <summary>
        /// 另存为图片
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool Export(string path)
        {
            // Every exception inside this block returns false, and the finally block runs on each
            // path.
            try {
                // 在导出图片时，隐藏题目对象和交互对象
                if (problem != null) {
                    // Correct answers are hidden so the image does not reveal them.
                    problem.HideCorrectAnswer();
                }

                if ((this.Interactions != null) && (Interactions.Count > 0)) {
                    // Errors while hiding interaction shapes are swallowed so the export still
                    // runs.
                    try {
                        Interactions.HideInteractionShapes();
                    } catch {
                        // do nothing
                    }
                }

                // PPT元数据提示框
                if (!string.IsNullOrEmpty(PPTTagUtils.GetSlideTag(pptSlide, "METADATA")))
                {
                    // Only slides that carry a non-empty METADATA tag are searched for the tip
                    // shape.
                    foreach (Microsoft.Office.Interop.PowerPoint.Shape shape in pptSlide.Shapes)
                    {
                        if (!string.IsNullOrEmpty(PPTTagUtils.GetShapeTag(shape, "RAINCOURSEWARETIP")))
                        {
                            // Hides the first visible shape with a RAINCOURSEWARETIP tag and then
                            // stops, so each call hides at most one tip shape.
                            if (shape.Visible == Microsoft.Office.Core.MsoTriState.msoTrue)
                            {
                                shape.Visible = Microsoft.Office.Core.MsoTriState.msoFalse;
                                break;
                            }
                        }
                    }
                }

                // 转换为图片时需要放大，否则太模糊了
                int scale = 1;
                // The width is fixed at CoverWidth (1280) × scale. The height keeps the layout's aspect ratio:
                // a 960×540 layout gives 1280×720. The cast truncates any fraction.
                this.pptSlide.Export(path, "JPG", Cards.CoverWidth * scale, (int)(this.pptSlide.CustomLayout.Height * Cards.CoverWidth / this.pptSlide.CustomLayout.Width * scale));
                // Success is judged by a file existing at path after the export call.
                if (!File.Exists(path)) {
                    return false;
                }
                return true;
            } catch (Exception) {
                return false;
            } finally {
                // Runs after the return value is chosen, including after an exception, so answers
                // are shown again even when the export fails.
                if (problem != null) {
                    // Each restore has its own try, so a failure while showing answers does not
                    // skip showing the interaction shapes.
                    try {
                        problem.ShowCorrectAnswer();
                    } catch {
                        // do nothing
                    }
                }

                // Uses the same condition as the hide step, so interactions are shown again only
                // when they exist.
                if ((Interactions != null) && (Interactions.Count > 0)) {
                    try {
                        Interactions.ShowInteractionShapes();
                    } catch {
                        // do nothing
                    }
                }
            }
        }
    }
}
