namespace Rain.Paper
{
    /// <summary>
    /// 上传时形状的类型：控件，或慕课、音频、AI 资源等媒体
    /// </summary>
    public enum ShapeType
    {
        Control = 12,
        Media = 16,
    }
}
