/*
 * Gives the table of contents five colours. The shared Default is built on its first read and
 * takes its values from ApplicationThemeColors.Current.
 */
using ValvoLin.Utilities;

namespace Torritix.PrintStand.Mobile.Domain
{
    public sealed class TableOfContentsStyle
    {
        private static TableOfContentsStyle _default;

        public static TableOfContentsStyle Default
        {
            get
            {
                // The theme colours are copied once here. Changing ApplicationThemeColors.Current
                // afterwards does not update Default, but Default's own setters can still change
                // it.
                if (_default == null)
                {
                    // For example, selected rows get C1 as background with C7 text: #8CC63F behind
                    // #FFFFFF, unless the theme was changed before this first read.
                    _default = new TableOfContentsStyle
                    {
                        BackgroundColor = ApplicationThemeColors.Current.C2,
                        TextColor = ApplicationThemeColors.Current.C5,
                        SelectedBackgroundColor = ApplicationThemeColors.Current.C1,
                        SelectedTextColor = ApplicationThemeColors.Current.C7,
                        GridLineColor = ApplicationThemeColors.Current.C6,
                    };
                }

                return _default;
            }
        }

        public string BackgroundColor { get; set; }

        public string TextColor { get; set; }

        public string SelectedBackgroundColor { get; set; }

        public string SelectedTextColor { get; set; }

        public string GridLineColor { get; set; }
    }
}
