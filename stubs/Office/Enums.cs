// Stand-in for Office core's object model (Microsoft.Office.Core): not the real library.
// Enumerations with the members the add-in names; the values are this stand-in's own.
namespace Microsoft.Office.Core
{
    public enum MsoTriState
    {
        msoTrue = -1,
        msoFalse = 0,
        msoTriStateMixed = -2
    }

    public enum MsoShapeType
    {
        msoAutoShape = 1,
        msoChart = 3,
        msoEmbeddedOLEObject = 7,
        msoFreeform = 5,
        msoGroup = 6,
        msoLinkedOLEObject = 10,
        msoMedia = 16,
        msoOLEControlObject = 12,
        msoPicture = 13,
        msoPlaceholder = 14,
        msoSmartArt = 24,
        msoTable = 19,
        msoTextBox = 17
    }

    public enum MsoAutoShapeType
    {
        msoShapeNotPrimitive = 138,
        msoShapeRectangle = 1,
        msoShapeRoundedRectangle = 5,
        msoShapeOval = 9,
        msoShapeFlowchartManualInput = 67
    }

    public enum MsoAnimEffect
    {
        msoAnimEffectAppear = 1,
        /// <summary>
        /// From here the members number themselves in alphabetical order, so most values differ
        /// from Office's own. For example, msoAnimEffectFly counts up to 36 here, while Office
        /// gives it 2, so a stored or compared number does not match the real library.
        /// </summary>
        msoAnimEffectArcUp,
        msoAnimEffectAscend,
        msoAnimEffectBlinds,
        msoAnimEffectBoldFlash,
        msoAnimEffectBoldReveal,
        msoAnimEffectBoomerang,
        msoAnimEffectBounce,
        msoAnimEffectBox,
        msoAnimEffectBrushOnColor,
        msoAnimEffectBrushOnUnderline,
        msoAnimEffectCenterRevolve,
        msoAnimEffectChangeFillColor,
        msoAnimEffectChangeFontColor,
        msoAnimEffectChangeLineColor,
        msoAnimEffectCheckerboard,
        msoAnimEffectCircle,
        msoAnimEffectColorBlend,
        msoAnimEffectComplementaryColor,
        msoAnimEffectComplementaryColor2,
        msoAnimEffectContrastingColor,
        msoAnimEffectCredits,
        msoAnimEffectDarken,
        msoAnimEffectDesaturate,
        msoAnimEffectDescend,
        msoAnimEffectDiamond,
        msoAnimEffectDissolve,
        msoAnimEffectExpand,
        msoAnimEffectFade,
        msoAnimEffectFadedSwivel,
        msoAnimEffectFadedZoom,
        msoAnimEffectFlashBulb,
        msoAnimEffectFlicker,
        msoAnimEffectFlip,
        msoAnimEffectFloat,
        msoAnimEffectFly,
        msoAnimEffectGrowAndTurn,
        msoAnimEffectGrowShrink,
        msoAnimEffectGrowWithColor,
        msoAnimEffectLighten,
        msoAnimEffectMediaPause,
        msoAnimEffectMediaPlay,
        msoAnimEffectMediaPlayFromBookmark,
        msoAnimEffectMediaStop,
        msoAnimEffectPeek,
        msoAnimEffectPinwheel,
        msoAnimEffectPlus,
        msoAnimEffectRandomBars,
        msoAnimEffectRiseUp,
        msoAnimEffectShimmer,
        msoAnimEffectSpin,
        msoAnimEffectSpinner,
        msoAnimEffectSpiral,
        msoAnimEffectSplit,
        msoAnimEffectStrips,
        msoAnimEffectSwivel,
        msoAnimEffectTeeter,
        msoAnimEffectTransparency,
        msoAnimEffectWave,
        msoAnimEffectWedge,
        msoAnimEffectWheel,
        msoAnimEffectWhip,
        msoAnimEffectWipe,
        msoAnimEffectZoom
    }

    public enum MsoAnimTriggerType
    {
        msoAnimTriggerOnPageClick = 1,
        msoAnimTriggerWithPrevious = 2,
        msoAnimTriggerAfterPrevious = 3
    }

    public enum MsoAppLanguageID
    {
        msoLanguageIDUI = 2
    }

    public enum MsoCTPDockPosition
    {
        msoCTPDockPositionRight = 2,
        msoCTPDockPositionFloating = 4
    }

    public enum MsoColorType
    {
        msoColorTypeMixed = -2,
        msoColorTypeRGB = 1
    }

    public enum MsoEditingType
    {
        msoEditingAuto = 0
    }

    public enum MsoFillType
    {
        msoFillMixed = -2,
        msoFillSolid = 1,
        msoFillPicture = 6
    }

    public enum MsoHorizontalAnchor
    {
        msoAnchorNone = 1,
        msoAnchorCenter = 2
    }

    public enum MsoVerticalAnchor
    {
        msoAnchorTop = 1,
        msoAnchorMiddle = 3,
        msoAnchorBottom = 4,
        msoAnchorBottomBaseLine = 5
    }

    public enum MsoLineDashStyle
    {
        msoLineSolid = 1
    }

    public enum MsoLineStyle
    {
        msoLineSingle = 1
    }

    public enum MsoOrientation
    {
        msoOrientationHorizontal = 1,
        msoOrientationVertical = 2
    }

    public enum MsoReflectionType
    {
        msoReflectionTypeNone = 0
    }

    public enum MsoSegmentType
    {
        msoSegmentLine = 0
    }

    public enum MsoShadowStyle
    {
        msoShadowStyleMixed = -2
    }

    public enum MsoTextOrientation
    {
        msoTextOrientationHorizontal = 1,
        msoTextOrientationDownward = 3
    }

    public enum MsoZOrderCmd
    {
        msoBringToFront = 0,
        msoSendToBack = 1
    }

    public enum RibbonControlSize
    {
        RibbonControlSizeLarge = 1
    }
}
