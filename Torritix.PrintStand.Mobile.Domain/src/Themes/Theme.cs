/*
 * Defines the style subclasses and Theme, which groups arrays of button, general and table styles
 * plus a single text-view style. One process-wide current theme is kept in a static field.
 * SetCurrentTheme replaces it and then raises the static ThemeChanged event, so handlers already
 * see the new value through Theme.Current or the sender.
 */
using System;
using Torritix.PrintStand.Mobile.Domain.Themes.TextViewStyles;
namespace Torritix.PrintStand.Mobile.Domain.Themes
{
    /// <summary>
    /// Adds only a title colour to the StyleBase settings.
    /// </summary>
    public class ButtonStyle : StyleBase
    {
        public ButtonStyle()
        {
        }

        float[] titleColor;

        public float[] TitleColor
        {
            get
            {
                return titleColor;
            }
            set
            {
                titleColor = value;
            }
        }
    }

    /// <summary>
    /// TableStyle and GeneralStyle add nothing to StyleBase; they only give each group of styles
    /// its own type.
    /// </summary>
    public class TableStyle : StyleBase
    {
        public TableStyle()
        {
        }
    }


    public class GeneralStyle : StyleBase
    {
        public GeneralStyle()
        {
        }
    }

    public class Theme
    {
        /// <summary>
        /// Because the event is static, handlers stay referenced until they are removed, which
        /// keeps their subscribers alive.
        /// </summary>
        public static event EventHandler<EventArgs> ThemeChanged;

        /// <summary>
        /// Null until SetCurrentTheme is first called.
        /// </summary>
        static Theme current;

        public static Theme Current
        {
            get
            {
                return current;
            }
        }

        public Theme()
        {
        }

        /// <summary>
        /// Passing null is accepted: it clears the current theme and still raises the event, with a
        /// null sender.
        /// </summary>
        public static void SetCurrentTheme(Theme theme)
        {
            current = theme;
            // With no subscribers the event field is null, so this check skips raising it.
            if (ThemeChanged != null)
                ThemeChanged(Current, new EventArgs());
        }

        ButtonStyle[] buttonStyles;

        GeneralStyle[] generalStyles;

        TableStyle[] tableStyles;

        TextViewStyle textViewStyle;

        public ButtonStyle[] ButtonStyles
        {
            get
            {
                return buttonStyles;
            }
            set
            {
                buttonStyles = value;
            }
        }

        public GeneralStyle[] GeneralStyles
        {
            get
            {
                return generalStyles;
            }
            set
            {
                generalStyles = value;
            }
        }

        public TableStyle[] TableStyles
        {
            get
            {
                return tableStyles;
            }
            set
            {
                tableStyles = value;
            }
        }

        public TextViewStyle TextViewStyle
        {
            get
            {
                return textViewStyle;
            }
            set
            {
                textViewStyle = value;
            }
        }


    }
}
