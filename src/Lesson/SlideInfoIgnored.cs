/*
 * Holds per-slide fields as plain settable properties, with no serialization attributes or logic
 * of its own.
 */
namespace Rain.Lesson
{
    /// <summary>
    /// 授课幻灯片中不随演示文稿序列化的信息，单独发给客户端
    /// </summary>
    public class SlideInfoIgnored
    {
        public string id { get; set; }
        public int index { get; set; }
        public int pptSlideId { get; set; }
        public int? effectCount { get; set; }
        public string signature { get; set; }
    }
}
