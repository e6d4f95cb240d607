/*
 * Bundles a deck, a Slide with its interop slide, and a Shape with its interop shape into one
 * object so they can be passed together. Values are set only through the constructor, and the
 * private setters keep them fixed afterwards.
 */
namespace Rain.PPTalk {
    /// <summary>
    /// 用于存储各种状态的临时数据
    /// </summary>
    class UserState {
        /// <summary>
        /// Stores each argument as given with no null checks, so any of them may be null.
        /// </summary>
        public UserState(Cards cards, Slide slide, Microsoft.Office.Interop.PowerPoint.Slide pptSlide, Shape shape, Microsoft.Office.Interop.PowerPoint.Shape pptShape) {
            this.Cards = cards;
            this.Slide = slide;
            this.PPTSlide = pptSlide;
            this.Shape = shape;
            this.PPTShape = pptShape;
        }

        /// <summary>
        /// 缓存卡片组
        /// </summary>
        public Cards Cards { get; private set; }

        /// <summary>
        /// 缓存当前幻灯片
        /// </summary>
        public Slide Slide { get; private set; }

        /// <summary>
        /// 缓存PPT格式的幻灯片
        /// </summary>
        public Microsoft.Office.Interop.PowerPoint.Slide PPTSlide { get; private set; }

        /// <summary>
        /// Shape
        /// </summary>
        public Shape Shape { get; private set; }

        /// <summary>
        /// PPTShape
        /// </summary>
        public Microsoft.Office.Interop.PowerPoint.Shape PPTShape { get; private set; }
    }
}
