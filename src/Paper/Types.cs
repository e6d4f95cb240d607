/*
 * Stores the result of publishing a presentation and scores a slide shape by where it sits among a
 * list of bullets. A ScoreItem holds one shape, its scoring element, its full score and,
 * optionally, the bullet it belongs to. LocationScoreStrategy reads that item together with the
 * bullet list passed to its base class and turns vertical positions into zero, a fraction of the
 * score, or the full score. The code treats Bullets[0] as the topmost bullet and the last entry as
 * the bottommost, so the list must be in top-to-bottom order.
 */
using Rain.Data;
using System.Collections.Generic;

using Microsoft.Office.Core;
using Rain.Problem;
using System;

namespace Rain.Paper
{
    public class NewPresRet : RainRet
    {
        /// where 是否通知学生端上课 0否 1是
        public bool Pushed { get; set; }

        /// <summary>
        /// 对应发布试卷ID
        /// </summary>
        public int paperID { get; set; }

        public string URL { get; set; }

        /// <summary>
        /// Starts with Status 0 and paperID -1 until a caller sets the real values.
        /// </summary>
        public NewPresRet()
        {
            Status = 0;
            paperID = -1;
        }
    }

    public class LocationScoreStrategy : ScoreStrategy
    {
        public LocationScoreStrategy(ScoreItem scoreItem, IList<Bullet> bullets)
            : base(scoreItem, bullets)
        {

        }

        /// <summary>
        /// Returns 0 when there are no bullets or when the shape's top lies below the last bullet's
        /// bottom. Otherwise the result depends on ScoreElement, and elements other than
        /// ProblemBody and ProblemItem score 0.
        /// </summary>
        public override float Score()
        {
            if (Bullets == null || Bullets.Count == 0 || ScoreItem.Shape.Top > Bullets[Bullets.Count - 1].Top + Bullets[Bullets.Count - 1].Height)
            {
                return 0f;
            }

            float res = 0f;

            switch (ScoreItem.ScoreElement)
            {
                case ScoreElement.ProblemBody:
                    {
                        // A body shape that ends at or above the first bullet's top gets the full
                        // score. For example, Top 50 with Height 40 passes against a first bullet
                        // at Top 100, because 90 <= 100.
                        if (ScoreItem.Shape.Top + ScoreItem.Shape.Height <= Bullets[0].Top)
                        {
                            res = ScoreItem.Score;
                        }
                        else if (ScoreItem.Shape.PPTShape.Type == MsoShapeType.msoPicture ||
                                ScoreItem.Shape.PPTShape.Type == MsoShapeType.msoSmartArt ||
                                ScoreItem.Shape.PPTShape.Type == MsoShapeType.msoChart)
                        {
                            //将图片上下端一分为二
                            float top2 = ScoreItem.Shape.Top;
                            float bottom2 = ScoreItem.Shape.Top + ScoreItem.Shape.Height;

                            // The test compares each bullet with the shape. So i reaches 2 exactly
                            // when at least two bullets lie vertically inside the shape.
                            int i = 0;
                            foreach (Bullet item in Bullets)
                            {
                                if (item.Top >= top2 && item.Top + item.Height <= bottom2)
                                {
                                    i++;
                                }

                                // Counting stops at two, because more bullets cannot change the
                                // outcome.
                                if (i > 1)
                                {
                                    break;
                                }
                            }

                            // A picture, SmartArt or chart that reaches into the bullet area gets
                            // the full score only when it spans two bullets. Any other shape type
                            // there keeps res at 0.
                            if (i > 1)
                            {
                                res = ScoreItem.Score;
                            }
                        }
                        break;
                    }
                case ScoreElement.ProblemItem:
                    {
                        //第一个作答题标题的上方
                        if (ScoreItem.Shape.Top + ScoreItem.Shape.Height <= Bullets[0].Top)
                        {
                            // An item shape lying wholly above the first bullet belongs to no
                            // option and scores 0.
                            return 0;
                        }

                        //将问题标题顶端一分为二
                        float top1 = ScoreItem.Bullet.Top;
                        float bottom1 = ScoreItem.Bullet.Top + ScoreItem.Bullet.Height;

                        //将图片上下端一分为二
                        float top2 = ScoreItem.Shape.Top;
                        float bottom2 = ScoreItem.Shape.Top + ScoreItem.Shape.Height;

                        // The two bands overlap when each starts before the other ends. Touching
                        // edges do not count, so a shape whose top equals the bullet's bottom goes
                        // to the gap search below.
                        if (bottom1 > top2 && top1 < bottom2)
                        {
                            res = ScoreProblemItem();
                        }
                        else
                        {
                            Bullet bullet = null;
                            // Finds the first pair of neighbouring bullets whose gap holds the
                            // whole shape and picks the nearer one. For example, p ending at 200,
                            // a shape from 210 to 250 and n starting at 300 give d1 10 and d2 50,
                            // so p wins. Equal distances, or a shape inside no gap, leave bullet
                            // null.
                            for (int i = 0; i < Bullets.Count - 1; i++)
                            {
                                Bullet p = Bullets[i];
                                Bullet n = Bullets[i + 1];

                                //图片顶端在P底部之下,N顶部之上
                                if (ScoreItem.Shape.Top > p.Top + p.Height && ScoreItem.Shape.Top + ScoreItem.Shape.Height < n.Top)
                                {
                                    float d1 = ScoreItem.Shape.Top - p.Top - p.Height;
                                    float d2 = n.Top - ScoreItem.Shape.Top - ScoreItem.Shape.Height;

                                    if (d1 < d2)
                                    {
                                        bullet = p;
                                    }
                                    else if (d2 < d1)
                                    {
                                        bullet = n;
                                    }

                                    break;
                                }
                            }

                            // Full score only when the chosen neighbour is the item's own bullet,
                            // compared with ==.
                            if (bullet == ScoreItem.Bullet)
                            {
                                res = ScoreItem.Score;
                            }
                        }
                        break;
                    }
                default: break;
            }

            return res;
        }

        /// <summary>
        /// 判断图片与问题的包含关系，且判断图片与Bullet的包含关系
        /// </summary>
        /// <returns></returns>
        private float ScoreProblemItem()
        {
            // Called only after Score has found that the shape and the item's bullet overlap
            // vertically. It scales the score by how much of the bullet's height the shape covers.
            float score = 0f;
            //将问题标题顶端一分为二
            float top1 = ScoreItem.Bullet.Top;
            float bottom1 = ScoreItem.Bullet.Top + ScoreItem.Bullet.Height;

            //将图片上下端一分为二
            float top2 = ScoreItem.Shape.Top;
            float bottom2 = ScoreItem.Shape.Top + ScoreItem.Shape.Height;

            // Shape starting inside the bullet. With the bullet at 100 to 140 and the shape at 120
            // to 180, the result is Score * (140 - 120) / 40, which is half. A shape wholly inside
            // the bullet uses its own height instead.
            if (top1 < top2 && bottom1 > top2)
            {
                //图片属于标题的一部分
                if (bottom1 < bottom2)
                {
                    score = ScoreItem.Score * (bottom1 - top2) / ScoreItem.Bullet.Height;
                }
                else
                {
                    score = ScoreItem.Score * ScoreItem.Shape.Height / ScoreItem.Bullet.Height;
                }
            }
            else if (top1 < bottom2 && bottom1 > bottom2)
            {
                // Shape ending inside the bullet. With the bullet at 100 to 140 and the shape at
                // 80 to 120, the result is Score * (120 - 100) / 40. The inner else runs only when
                // both tops are equal.
                if (top1 > top2)
                {
                    score = ScoreItem.Score * (bottom2 - top1) / ScoreItem.Bullet.Height;
                }
                else
                {
                    score = ScoreItem.Score * ScoreItem.Shape.Height / ScoreItem.Bullet.Height;
                }
            }
            //包含
            else
            {
                // Reached when the shape covers the bullet from top to bottom.
                score = ScoreItem.Score;
            }

            return score;
        }
    }

    /// <summary>
    /// Links one slide shape to its scoring dimension, element and score. The four-argument
    /// constructor leaves Bullet null; option items, whose score LocationScoreStrategy works out
    /// from Bullet's position, need the five-argument form.
    /// </summary>
    public class ScoreItem
    {
        public ScoreItem()
        {

        }

        /// <summary>
        /// 作答题标题得分项
        /// </summary>
        /// <param name="scoreElement">得分项元素</param>
        /// <param name="shape">具体的元素</param>
        /// <param name="score">分值</param>
        public ScoreItem(ScoreDimention scoreDimention, ScoreElement scoreElement, PPTalk.Shape shape, float score)
            : this()
        {
            ScoreDimention = scoreDimention;
            ScoreElement = scoreElement;
            Shape = shape;
            Score = score;
        }

        /// <summary>
        /// 作答题标题得分项
        /// </summary>        
        /// <param name="shape">具体的元素</param>
        /// <param name="score">分值</param>
        /// <param name="bullet">知识点</param>
        public ScoreItem(ScoreDimention scoreDimention, ScoreElement scoreElement, PPTalk.Shape shape, float score, Bullet bullet)
            : this(scoreDimention, scoreElement, shape, score)
        {
            this.Bullet = bullet;
        }

        /// <summary>
        /// 评分的方式：位置，包含
        /// </summary>
        public ScoreDimention ScoreDimention { get; set; }

        /// <summary>
        /// 咚咚元素
        /// </summary>
        public ScoreElement ScoreElement { get; set; }

        public PPTalk.Shape Shape { get; set; }

        public Bullet Bullet { get; set; }

        /// <summary>
        /// 分值
        /// </summary>
        public float Score { get; set; }
    }
}
