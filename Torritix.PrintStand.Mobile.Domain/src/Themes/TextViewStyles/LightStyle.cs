/*
 * Light reader theme. Its constructor sets every colour and the LightStyle code. Link colours come
 * from the shared default through the base getter.
 */
namespace Torritix.PrintStand.Mobile.Domain.Themes.TextViewStyles
{
    public class LightStyle : TextViewStyle
    {
        public LightStyle()
        {
            BackgroundColor = "#FFFFFF";
            TextColor = "#000000";
            StyleCode = TextViewStyleCode.LightStyle;
            TopBarBackgroundColor = "#E6F2F2F2";
            SettingsMenuTextColor = "#4D4D4D";
            SettingsMenuBackgroundColor = "#EAEAEA";
        }

    }
}
