namespace Torritix.PrintStand.Mobile.Domain.Themes.TextViewStyles
{
    public enum TextViewStyleCode
    {
        /// <summary>
        /// Zero means no text style is chosen.
        /// </summary>
        None = 0,
        LightStyle = 1,
        SepiaStyle = 2,
        DarkStyle = 3,
        // Names of the reader's theme buttons and its default theme.
        Ivory = LightStyle,
        Gray = LightStyle,
        Color = SepiaStyle,
        Black = DarkStyle
    }
}
