/*
 * Scores each candidate shape both as the problem body and as an item under each bullet, then
 * picks whichever fits best. Score() builds one ScoreItem for every element, shape and dimension,
 * and for items one per bullet as well. The private overload then runs a Tag or Location strategy
 * on each ScoreItem and sums the results per shape and per shape-bullet pair into ScoreResult
 * lists. GetScoreResult reads those lists, so it returns null for every shape until Score() has
 * run.
 */
using System;
using System.Collections.Generic;
using Rain.PPTalk;
using Rain.Problem;

namespace Rain.Paper
{
    /// <summary>
    /// 自动批阅打分管理器
    /// </summary>
    public class ScoreManager
    {
        private IList<Shape> _Shapes;
        private List<Bullet> _Bullets;
        private List<ScoreDimention> _ScoreDimentions;
        private List<ScoreElement> _ScoreElements;
        /// <summary>
        /// Summed body score for each shape.
        /// </summary>
        private Dictionary<Shape, float> _Shape2ScoreProblemBody = new Dictionary<Shape, float>();
        /// <summary>
        /// Summed item score for each shape and bullet.
        /// </summary>
        private Dictionary<Shape, Dictionary<Bullet, float>> _Shape2ScoreProblemItem = new Dictionary<Shape, Dictionary<Bullet, float>>();
        /// <summary>
        /// All results for each shape, with one body result plus one per bullet; GetScoreResult
        /// reorders these lists.
        /// </summary>
        private Dictionary<Shape, List<ScoreResult>> _ScoreResultHash = new Dictionary<Shape, List<ScoreResult>>();
        public ScoreManager(IList<Shape> shapes, List<Bullet> bullets)
        {
            _Shapes = shapes;
            _Bullets = bullets;
            _ScoreDimentions = new List<ScoreDimention> { ScoreDimention.Location, ScoreDimention.Tag };
            _ScoreElements = new List<ScoreElement> { ScoreElement.ProblemBody, ScoreElement.ProblemItem };
            // Sorts the caller's list in place by Top, top to bottom, and LocationScoreStrategy
            // receives the bullets in that order.
            _Bullets.Sort(CompareBullet);
        }

        public void Score()
        {
            Dictionary<Shape, List<ScoreItem>> dic = new Dictionary<Shape, List<ScoreItem>>();
            // With two dimensions, each one gets an equal weight of 0.5.
            float weight = 1.0f / _ScoreDimentions.Count;
            // Example: 3 shapes and 2 bullets give 3 × 2 = 6 body items and 3 × 2 × 2 = 12 item
            // items, 18 in all.
            foreach (ScoreElement scoreElement in _ScoreElements)
            {
                foreach (Shape shape in _Shapes)
                {
                    if (!dic.ContainsKey(shape))
                        dic[shape] = new List<ScoreItem>();
                    foreach (ScoreDimention scoreDimention in _ScoreDimentions)
                    {
                        if (scoreElement == ScoreElement.ProblemBody)
                        {
                            ScoreItem scoreItem = new ScoreItem(scoreDimention, scoreElement, shape, weight);
                            dic[shape].Add(scoreItem);
                        }
                        else
                        {
                            foreach (Bullet bullet in _Bullets)
                            {
                                ScoreItem scoreItem = new ScoreItem(scoreDimention, scoreElement, shape, weight, bullet);
                                dic[shape].Add(scoreItem);
                            }
                        }
                    }
                }
            }
            List<ScoreItem> scoreItems = new List<ScoreItem>();
            foreach (KeyValuePair<Shape, List<ScoreItem>> kv in dic)
            {
                scoreItems.AddRange(kv.Value);
            }
            Score(scoreItems);
        }

        private void Score(List<ScoreItem> scoreItems)
        {
            //按照题干和题干下的分项初始化得分和得分结果，统一收集
            foreach (ScoreItem scoreItem in scoreItems)
            {
                //如果还没有对应的得分，初始化成0分
                if (!_Shape2ScoreProblemBody.ContainsKey(scoreItem.Shape))
                    _Shape2ScoreProblemBody[scoreItem.Shape] = 0.0f;
                //计算分数后，根据图形和项加分
                if (!_Shape2ScoreProblemItem.ContainsKey(scoreItem.Shape))
                    _Shape2ScoreProblemItem[scoreItem.Shape] = new Dictionary<Bullet, float>();
                // Item totals are zeroed only for bullets that appear in item entries, so every
                // shape-bullet pair has a starting value before the adding loop below.
                if (scoreItem.ScoreElement == ScoreElement.ProblemItem && !_Shape2ScoreProblemItem[scoreItem.Shape].ContainsKey(scoreItem.Bullet))
                    _Shape2ScoreProblemItem[scoreItem.Shape][scoreItem.Bullet] = 0.0f;
            }
            // Each item's strategy score is added either to the shape's body total or to its
            // bullet's total, so each total combines both dimensions.
            foreach (ScoreItem scoreItem in scoreItems)
            {
                ScoreStrategy scoreStrategy = null;
                switch (scoreItem.ScoreDimention)
                {
                    case ScoreDimention.Tag:
                        scoreStrategy = new TagScoreStrategy(scoreItem);
                        break;
                    case ScoreDimention.Location:
                        // Location scoring also receives the sorted bullets.
                        scoreStrategy = new LocationScoreStrategy(scoreItem, _Bullets);
                        break;
                    default:
                        break;
                }
                switch (scoreItem.ScoreElement)
                {
                    case ScoreElement.ProblemBody:
                        _Shape2ScoreProblemBody[scoreItem.Shape] += scoreStrategy.Score();
                        break;
                    case ScoreElement.ProblemItem:
                        _Shape2ScoreProblemItem[scoreItem.Shape][scoreItem.Bullet] += scoreStrategy.Score();
                        break;
                    default:
                        break;
                }
            }
            //计算结果加入结果集
            foreach (KeyValuePair<Shape, float> kv in _Shape2ScoreProblemBody)
            {
                ScoreResult scoreResult = new ScoreResult() { Shape = kv.Key, Score = kv.Value, ScoreElement = ScoreElement.ProblemBody };
                if (!_ScoreResultHash.ContainsKey(kv.Key))
                    _ScoreResultHash[kv.Key] = new List<ScoreResult>();
                _ScoreResultHash[kv.Key].Add(scoreResult);
            }
            // Item results are added after the body result, one per bullet for each shape.
            foreach (KeyValuePair<Shape, Dictionary<Bullet, float>> kv in _Shape2ScoreProblemItem)
            {
                foreach (KeyValuePair<Bullet, float> kv2 in kv.Value)
                {
                    ScoreResult scoreResult = new ScoreResult() { Shape = kv.Key, Score = kv2.Value, ScoreElement = ScoreElement.ProblemItem, Bullet = kv2.Key };
                    if (!_ScoreResultHash.ContainsKey(kv.Key))
                        _ScoreResultHash[kv.Key] = new List<ScoreResult>();
                    _ScoreResultHash[kv.Key].Add(scoreResult);
                }
            }
        }

        /// <summary>
        /// 获取某个图形的最终批阅结果
        /// </summary>
        /// <param name="shape"></param>
        /// <returns></returns>
        public ScoreResult GetScoreResult(Shape shape)
        {
            ScoreResult scoreResult = null;
            // A shape that was never scored gives null.
            if (!_ScoreResultHash.ContainsKey(shape))
                return null;
            List<ScoreResult> results = _ScoreResultHash[shape];
            // Sorts the stored list in place, highest score first. Example: a body score of 0.5
            // and item scores of 1.0 and 0.5 give the 1.0 item result. Two results tied at 1.0
            // give null, and so does a single result of 0.
            results.Sort(CompareScoreResult);
            //1.只有题干里有批阅结果时，直接使用
            //2.题干和题干项如果都有批阅结果，对比题干和题干最大值，题干大直接使用题干作为最终结果；
            //题干项大，且题干项大于题干，那么使用题干项作为最终结果；题干和题干项相同，则放弃批阅结果。
            if ((results.Count == 1 && results[0].Score > 0.0f) || (results.Count > 1 && results[0].Score > results[1].Score))
                scoreResult = results[0];
            return scoreResult;
        }

        /// <summary>
        /// The comparison is reversed, so Sort orders results from highest to lowest score.
        /// </summary>
        private int CompareScoreResult(ScoreResult A, ScoreResult B)
        {
            return B.Score.CompareTo(A.Score);
        }
        /// <summary>
        /// Ascending Top puts the bullet nearest the top of the slide first.
        /// </summary>
        private int CompareBullet(Bullet A, Bullet B)
        {
            return A.Top.CompareTo(B.Top);
        }
    }
    /// <summary>
    /// 自动批阅结果
    /// </summary>
    public class ScoreResult
    {
        public Shape Shape { get; set; }
        public float Score { get; set; }
        public ScoreElement ScoreElement { get; set; }
        /// <summary>
        /// Set only on item results; body results leave it null.
        /// </summary>
        public Bullet Bullet { get; set; }
    }
}
