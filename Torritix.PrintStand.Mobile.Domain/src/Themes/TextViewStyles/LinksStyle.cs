/*
 * Link colours for normal, hovered and visited states. It builds a script that injects matching a,
 * a:hover and a:visited CSS rules into the page head. One lazily created Default instance is
 * shared by every theme that has no links style of its own.
 */
namespace Torritix.PrintStand.Mobile.Domain.Themes.TextViewStyles
{
    public class LinksStyle
    {
        private static LinksStyle m_default;

        /// <summary>
        /// Creates the default instance on first access and returns the same object afterwards.
        /// Because that object is mutable, changing its colours changes link colours for every
        /// theme that falls back to it.
        /// </summary>
        public static LinksStyle Default
        {
            get {
                if(m_default == null) {
                    m_default = new LinksStyle();
                    m_default.DefaultColor = "#8CC63F";
                    m_default.HoveredColor = "#29ABE2";
                    m_default.VisitedColor = "#F7931E";
                }
                return m_default;
            }
        }

        private string defaultColor;
        private string visitedColor;
        private string hoveredColor;

        public string DefaultColor
        {
            get { return defaultColor; }
            set { defaultColor = value; }
        }

        public string VisitedColor
        {
            get { return visitedColor; }
            set { visitedColor = value; }
        }

        public string HoveredColor
        {
            get { return hoveredColor; }
            set { hoveredColor = value; }
        }

        public LinksStyle()
        {
        }

        /// <summary>
        /// The script declares the CSS text, creates a style element and appends it to the first
        /// head element. It fills the element through styleSheet.cssText when that property exists,
        /// and otherwise adds a text node. The doubled braces survive string.Format as literal CSS
        /// braces.
        /// </summary>
        public string GetStyleJS()
        {
            string css = "var css = 'a {{ color: {0};}} a:hover {{ color:{1}; }} a:visited {{ color:{2}; }}'\r\n" +
                "\t\t\t\t\t\t\tstyle=document.createElement('style');\r\n" +
                "\t\t\t\t\t\t\tif (style.styleSheet)\r\n" +
                    "\t\t\t\t\t\t\t\tstyle.styleSheet.cssText=css;\r\n" +
                "\t\t\t\t\t\t\telse \r\n" +
                    "\t\t\t\t\t\t\t\tstyle.appendChild(document.createTextNode(css));\r\n" +
                "\t\t\t\t\t\t\tdocument.getElementsByTagName('head')[0].appendChild(style);";

            // Placeholder order is {0} default, {1} hover and {2} visited, so HoveredColor must be
            // passed second and VisitedColor third.
            css = string.Format(css, this.DefaultColor, this.HoveredColor, this.VisitedColor);

            return css;
        }
    }
}
