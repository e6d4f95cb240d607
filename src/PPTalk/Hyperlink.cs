/*
 * Describes one hyperlink on a slide: either an external address, or a jump to a slide by id, by
 * index or by a first/last/prev/next description, together with one rectangle for each line of
 * link text. Equality is handed to Hyperlink16 instances built from each side, and the hash XORs
 * the four target fields.
 */
using System.Collections.Generic;

namespace Rain.PPTalk
{
    /// <summary>
    /// 幻灯片中的超链接：外部地址或跳转到某页，以及链接文本在页面上的位置
    /// </summary>
    public class Hyperlink
    {
        /// <summary>
        /// 外部链接地址（http/https）
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// 链接显示的文本
        /// </summary>
        public string TextToDisplay { get; set; }

        /// <summary>
        /// 跳转目标幻灯片的ID
        /// </summary>
        public int? SlideId { get; set; }

        /// <summary>
        /// 跳转目标幻灯片的索引
        /// </summary>
        public int? SlideIndex { get; set; }

        /// <summary>
        /// 跳转描述：first、last、prev、next
        /// </summary>
        public string SlideDes { get; set; }

        /// <summary>
        /// 链接所占的区域，跨行的文本链接每行一个
        /// </summary>
        public List<Bound> Bounds { get; set; }

        /// <summary>
        /// 比较与<see cref="Hyperlink16.Equals(Hyperlink16)"/>相同：指向同一目标即相等
        /// </summary>
        public override bool Equals(object obj)
        {
            // The type check runs first, so null or another type returns false before any
            // Hyperlink16 is built.
            return obj is Hyperlink && new Hyperlink16(this).Equals(new Hyperlink16((Hyperlink)obj));
        }

        public override int GetHashCode()
        {
            // Null strings are hashed as empty strings, and a null int? hashes to 0, so unset
            // fields never throw here.
            return (Address ?? "").GetHashCode() ^ SlideId.GetHashCode() ^ SlideIndex.GetHashCode() ^ (SlideDes ?? "").GetHashCode();
        }
    }

    /// <summary>
    /// 页面上的矩形区域
    /// </summary>
    public class Bound
    {
        public float Width { get; set; }
        public float Height { get; set; }
        public float Left { get; set; }
        public float Top { get; set; }
        /// <summary>
        /// 区域内文本的字号
        /// </summary>
        public float? FontSize { get; set; }
    }
}
