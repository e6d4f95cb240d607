/*
 * Defines the scoring strategies that ScoreManager runs. The abstract base keeps the ScoreItem and
 * optional bullets, and by default returns the item's own Score. TagScoreStrategy keeps that score
 * only when the shape's problem tag fits the element being scored. Font and TextRange are plain
 * data holders, and Font is compared field by field.
 */
using System;
using System.Collections.Generic;
using Rain.Problem;

namespace Rain.Paper
{
    public abstract class ScoreStrategy
    {
        private ScoreItem _ScoreItem;
        private IList<Bullet> _Bullets;

        public ScoreStrategy(ScoreItem scoreItem)
        {
            _ScoreItem = scoreItem;
        }

        public ScoreStrategy(ScoreItem scoreItem, IList<Bullet> bullets) : this(scoreItem)
        {
            _Bullets = bullets;
        }

        public ScoreItem ScoreItem { get { return _ScoreItem; } }
        public IList<Bullet> Bullets { get { return _Bullets; } }

        /// <summary>
        /// Returns 0 when no item was given.
        /// </summary>
        public virtual float Score()
        {
            if (_ScoreItem != null)
                return _ScoreItem.Score;
            return 0f;
        }
    }

    /// <summary>
    /// 标记批阅策略
    /// </summary>
    public class TagScoreStrategy : ScoreStrategy
    {
        public TagScoreStrategy(ScoreItem scoreItem) : base(scoreItem) { }

        /// <summary>
        /// A shape without a PROBLEM_TAG counts for either element, while a tagged shape counts
        /// only for the matching one. Example: a shape tagged "ProblemItem" gives 0 when scored as
        /// a body and the item's full Score when scored as an item.
        /// </summary>
        public override float Score()
        {
            float score = 0f;
            string tag = string.Empty;
            switch (this.ScoreItem.ScoreElement)
            {
                case ScoreElement.ProblemBody:
                    tag = PPTTagUtils.GetShapeTag(this.ScoreItem.Shape.PPTShape, PPTTagUtils.PROBLEM_TAG);
                    if (tag == null || tag == "ProblemBody")
                        score = this.ScoreItem.Score;
                    break;
                case ScoreElement.ProblemItem:
                    tag = PPTTagUtils.GetShapeTag(this.ScoreItem.Shape.PPTShape, PPTTagUtils.PROBLEM_TAG);
                    if (tag == null || tag == "ProblemItem")
                        score = this.ScoreItem.Score;
                    break;
                default:
                    break;
            }
            return score;
        }
    }

    public class TextRange
    {
        public string Text { get; set; }
        public Font Font { get; set; }
    }
    public class Font : IEquatable<Font>
    {
        public string Name { get; set; }
        public float Size { get; set; }
        public int RGB { get; set; }
        public bool Bold { get; set; }
        public bool Underline { get; set; }
        public bool Superscript { get; set; }
        public bool Subscript { get; set; }

        /// <summary>
        /// Compares all seven fields. Size uses exact float equality, so 12 and 12.0001 count as
        /// different.
        /// </summary>
        public bool Equals(Font other)
        {
            if (other == null) return false;
            return Name == other.Name
                     && Size == other.Size
                     && RGB == other.RGB
                     && Bold == other.Bold
                     && Underline == other.Underline
                     && Superscript == other.Superscript
                     && Subscript == other.Subscript;
        }
    }
}
