/*
 * Dark reader theme. Its constructor fills every colour and sets the DarkStyle code. LinksStyle is
 * left unset, so the base getter supplies the shared default link colours.
 */
namespace Torritix.PrintStand.Mobile.Domain.Themes.TextViewStyles
{
    public class DarkStyle : TextViewStyle
    {
        public DarkStyle()
        {
            BackgroundColor = "#303030";
            TextColor = "#FFFFFF";
            StyleCode = TextViewStyleCode.DarkStyle;
            TopBarBackgroundColor = "#E61A1A1A";
            SettingsMenuTextColor = "#E6E6E6";
            SettingsMenuBackgroundColor = "#454545";
        }

    }
}
