using System.Windows.Controls;

namespace Rain
{
    /// <summary>
    /// Button of the floating WPF button strips (ButtonStripWindow): its caption is set through
    /// Text.
    /// </summary>
    public class ImageButton : Button
    {
        private readonly TextBlock _textBlock = new TextBlock();

        public ImageButton()
        {
            Content = _textBlock;
        }

        public string Text
        {
            get { return _textBlock.Text; }
            set { _textBlock.Text = value; }
        }
    }
}
