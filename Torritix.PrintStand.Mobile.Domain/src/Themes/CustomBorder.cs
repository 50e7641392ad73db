/*
 * Describes a border whose sides can differ: CustomBorder holds one CustomBorderStyle per edge,
 * each with a width and a colour array. StyleBase refers to it through its CustomBorder property.
 */
namespace Torritix.PrintStand.Mobile.Domain.Themes
{
	public class CustomBorder
	{
		public CustomBorder ()
		{
		}

		/// <summary>
		/// All four sides start null, so a side that is never set has no style object.
		/// </summary>
		CustomBorderStyle leftBorder;

		CustomBorderStyle rightBorder;

		CustomBorderStyle topBorder;

		CustomBorderStyle bottomBorder;

		public CustomBorderStyle LeftBorder{ 
			get{ 
				return leftBorder;
			} 
			set{
				leftBorder = value;	
			}
		}


		public CustomBorderStyle RightBorder{ 
			get{ 
				return rightBorder;
			} 
			set{
				rightBorder = value;	
			}
		}


		public CustomBorderStyle TopBorder{ 
			get{ 
				return topBorder;
			} 
			set{
				topBorder = value;	
			}
		}


		public CustomBorderStyle BottomBorder{ 
			get{ 
				return bottomBorder;
			} 
			set{
				bottomBorder = value;	
			}
		}

	}

	public class CustomBorderStyle
	{
		
		public CustomBorderStyle ()
		{
			
		}
		float width;
		/// <summary>
		/// The colour is stored as the caller's array reference; the number of components is not
		/// checked here.
		/// </summary>
		float[] color;


		public float Width
		{
			get
			{
				return width;
			}
			set
			{
				width = value;
			}
		}

		public float[] Color
		{
			get
			{
				return color;
			}
			set
			{
				color = value;
			}
		}
		

	}
}
