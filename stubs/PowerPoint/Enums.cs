// Stand-in for PowerPoint's object model (Microsoft.Office.Interop.PowerPoint): not the real library.
// Enumerations with the members the add-in names (and the few the model itself needs); the values
// are this stand-in's own.
namespace Microsoft.Office.Interop.PowerPoint
{
    public enum PpAutoSize
    {
        ppAutoSizeMixed = -2,
        ppAutoSizeNone = 0,
        ppAutoSizeShapeToFitText = 1
    }

    public enum PpBulletType
    {
        ppBulletNone = 0,
        ppBulletUnnumbered = 1,
        ppBulletNumbered = 2,
        ppBulletPicture = 3
    }

    public enum PpNumberedBulletStyle
    {
        /// <summary>
        /// Only one numbering style is named here, while PowerPoint's PpNumberedBulletStyle has
        /// many, so the other styles have no member in this stub.
        /// </summary>
        ppBulletArabicPeriod = 3
    }

    public enum PpEntryEffect
    {
        ppEffectNone = 0
    }

    public enum PpExportMode
    {
        ppRelativeToSlide = 1
    }

    public enum PpMouseActivation
    {
        ppMouseClick = 1,
        ppMouseOver = 2
    }

    public enum PpParagraphAlignment
    {
        ppAlignLeft = 1,
        ppAlignCenter = 2,
        ppAlignRight = 3,
        ppAlignJustify = 4,
        ppAlignJustifyLow = 7
    }

    public enum PpPasteDataType
    {
        ppPasteDefault = 0,
        ppPastePNG = 6
    }

    public enum PpPlaceholderType
    {
        ppPlaceholderTitle = 1,
        ppPlaceholderBody = 2
    }

    public enum PpSaveAsFileType
    {
        ppSaveAsDefault = 11
    }

    public enum PpSelectionType
    {
        ppSelectionNone = 0,
        ppSelectionSlides = 1,
        ppSelectionShapes = 2,
        ppSelectionText = 3
    }

    public enum PpShapeFormat
    {
        ppShapeFormatPNG = 2
    }

    public enum PpSlideLayout
    {
        ppLayoutBlank = 12
    }

    public enum PpSlideShowRangeType
    {
        ppShowAll = 1,
        ppShowSlideRange = 2
    }

    public enum PpSlideShowState
    {
        ppSlideShowRunning = 1,
        ppSlideShowDone = 5
    }

    public enum PpSlideSizeType
    {
        ppSlideSizeOnScreen = 1,
        ppSlideSizeOnScreen16x10 = 16
    }

    public enum PpViewType
    {
        ppViewSlide = 1,
        ppViewNotesPage = 3,
        ppViewNormal = 9,
        ppViewThumbnails = 11
    }

    public enum PpWindowState
    {
        ppWindowNormal = 1,
        ppWindowMinimized = 2
    }
}
