/*
 * Base type for reader themes. Subclasses set their colours and style code in their constructors.
 * GetStyleJS turns a theme into page script: body background, text colour and word wrapping first,
 * then the link rules from LinksStyle. GetStyleByCode is the factory that maps a stored code back
 * to a fresh theme instance.
 */
namespace Torritix.PrintStand.Mobile.Domain.Themes.TextViewStyles
{
    /// <summary>
    /// Abstract web view style
    /// </summary>
    public abstract class TextViewStyle
    {
        #region Members

        private string backgroundColor;
        private string textColor;
        private LinksStyle linksStyle;
        private TextViewStyleCode styleCode;
        private string topBarBackgroundColor;
        private string settingsMenuBackgroundColor;
        private string settingsMenuTextColor;

        #endregion

        #region Properties

        /// <summary>
        /// Background color
        /// </summary>
        public string BackgroundColor
        {
            get { return backgroundColor; }
            set { backgroundColor = value; }
        }

        /// <summary>
        /// Text color
        /// </summary>
        public string TextColor
        {
            get { return textColor; }
            set { textColor = value; }
        }

        public string TopBarBackgroundColor
        {
            get { return topBarBackgroundColor; }
            set { topBarBackgroundColor = value; }
        }

        public string SettingsMenuBackgroundColor
        {
            get { return settingsMenuBackgroundColor; }
            set { settingsMenuBackgroundColor = value; }
        }

        public string SettingsMenuTextColor
        {
            get { return settingsMenuTextColor; }
            set { settingsMenuTextColor = value; }
        }

        /// <summary>
        /// Link style
        /// </summary>
        public LinksStyle LinksStyle
        {
            get
            {
                // When nothing has been assigned, or null was assigned, the getter stores and
                // returns the shared LinksStyle.Default. Themes without their own links style
                // therefore share one object.
                if(linksStyle == null) linksStyle = LinksStyle.Default;
                return linksStyle;
            }
            set { linksStyle = value; }
        }

        public TextViewStyleCode StyleCode
        {
            get { return styleCode; }
            set { styleCode = value; }
        }
        #endregion

        /// <summary>
        /// Abstract constructor
        /// </summary>
        protected TextViewStyle() {
        }

        /// <summary>
        /// CSS Inline style
        /// </summary>
        /// <returns>CSS string</returns>
        public string GetStyleJS()
        {
            // Colour strings go verbatim into single-quoted JavaScript strings. The statement ends
            // with ';', so the appended link script can follow directly.
            string css = string.Format("document.body.style.background='{0}';document.body.style['word-wrap'] = 'break-word';document.body.style.color='{1}';", this.BackgroundColor, this.TextColor);
            // Link rules are appended after the body styles, so the result is one script string.
            css += this.LinksStyle.GetStyleJS();
            return css;
        }

        /// <summary>
        /// Returns a new instance on every call. Any code other than SepiaStyle or DarkStyle,
        /// including LightStyle itself, yields a LightStyle.
        /// </summary>
        public static TextViewStyle GetStyleByCode(TextViewStyleCode code)
        {
			TextViewStyle style;
			if (code == TextViewStyleCode.LightStyle)
				style = new LightStyle ();
			else if (code == TextViewStyleCode.SepiaStyle)
				style = new SepiaStyle ();
			else if (code == TextViewStyleCode.DarkStyle)
				style = new DarkStyle ();
			else
				style = new LightStyle ();
			return style;
        }

    }
}
