/*
 * Base class for ButtonStyle, TableStyle and GeneralStyle, holding a name, colours as float
 * arrays, a corner radius, border settings and shadow settings. The constructor starts the corner
 * radius and both shadow numbers at -1 rather than 0, so a value of -1 shows that nothing
 * non-negative was assigned to them. All other numbers start at 0, and all arrays and the per-side
 * border start null.
 */
namespace Torritix.PrintStand.Mobile.Domain.Themes
{
	public class StyleBase
	{
		public StyleBase ()
		{
			// BorderWidth is not included here and keeps its default of 0.
			CornerRadius = -1;
			ShadowOpacity = -1;
			ShadowRadius = -1;
		}

		/// <summary>
		/// Every array setter stores the reference it is given, so a caller that changes the array
		/// afterwards also changes this style.
		/// </summary>
		float [] backgroundColor;

		float [] primaryColor;

		float [] secondaryColor;

		float cornerRadius;

		/// <summary>
		/// BorderColor and BorderWidth describe one border for all sides, while CustomBorder below
		/// can set a style for each side separately.
		/// </summary>
		float []  borderColor;

		float borderWidth;

		/// <summary>
		/// Plain text; nothing here checks that names are unique within a theme.
		/// </summary>
		string name;

		CustomBorder customBorder;

		float shadowRadius;

		float shadowOpacity;

		/// <summary>
		/// The length and meaning of the offset components are not checked here.
		/// </summary>
		float [] shadowOffset;

		float[] shadowColor;

        public float[] BackgroundColor
        {
            get
            {
                return backgroundColor;
            }
            set
            {
                backgroundColor = value;
            }
        }

        public float[] PrimaryColor
        {
            get
            {
                return primaryColor;
            }
            set
            {
                primaryColor = value;
            }
        }

        public float[] SecondaryColor
        {
            get
            {
                return secondaryColor;
            }
            set
            {
                secondaryColor = value;
            }
        }

        public float CornerRadius
        {
            get
            {
                return cornerRadius;
            }
            set
            {
                cornerRadius = value;
            }
        }

        public float[] BorderColor
        {
            get
            {
                return borderColor;
            }
            set
            {
                borderColor = value;
            }
        }

        public float BorderWidth
        {
            get
            {
                return borderWidth;
            }
            set
            {
                borderWidth = value;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public CustomBorder CustomBorder
        {
            get
            {
                return customBorder;
            }
            set
            {
                customBorder = value;
            }
        }

        public float ShadowRadius
        {
            get
            {
                return shadowRadius;
            }
            set
            {
                shadowRadius = value;
            }
        }

        public float ShadowOpacity
        {
            get
            {
                return shadowOpacity;
            }
            set
            {
                shadowOpacity = value;
            }
        }

        public float[] ShadowOffset
        {
            get
            {
                return shadowOffset;
            }
            set
            {
                shadowOffset = value;
            }
        }

        public float[] ShadowColor
        {
            get
            {
                return shadowColor;
            }
            set
            {
                shadowColor = value;
            }
        }
    }

}
