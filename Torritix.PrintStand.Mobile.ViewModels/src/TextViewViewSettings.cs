/*
 * Text-view display settings: a zoom level from 1 to 14 and a colour style chosen by code. Each
 * accepted change saves the whole object to shared preferences under "TextViewViewSettings" and
 * then raises PropertyChanged. Default loads that saved object once and caches it in a static
 * field. If nothing was saved, it creates a fresh object with the Ivory style and zoom 1 and saves
 * that.
 */
using System.ComponentModel;
using System;
using Torritix.PrintStand.Mobile.Domain.Themes.TextViewStyles;
using Torritix.PrintStand.Mobile.Services.Utils;

namespace Torritix.PrintStand.Mobile.ViewModels
{
	[Serializable]
	public class TextViewViewSettings : INotifyPropertyChanged
	{
		public const int MaxZoomLevel = 14;
		
		public const int MinZoomLevel = 1;
		

		int zoomLevel = 1;
		
		int previousZoomLevel = 1;

		public int PreviousZoomLevel 
		{
			get { return previousZoomLevel; }
		}

		public int ZoomLevel 
		{
			get { return zoomLevel; }
			set 
			{
				// Values outside 1 to 14, or equal to the current level, are dropped silently,
				// with no save and no event.
				if ( zoomLevel != value && value >= MinZoomLevel && value <= MaxZoomLevel ) 
				{
					// The old level is kept first so that ZoomFactor can give the step between the
					// two levels.
					previousZoomLevel = zoomLevel;
					zoomLevel = value;
					FactoryFacade.Factory.SharedPreferences.SetObject (  "TextViewViewSettings"  , this  );
					
					if ( PropertyChanged != null )
						PropertyChanged ( this , new PropertyChangedEventArgs ( "ZoomLevel" ) );
				}
			}
		}
		
		
		public decimal ZoomFactor 
		{
			// This is the ratio of the new zoom to the one before it. For example, changing from 2
			// to 3 gives 1.5.
			get { return ( decimal ) ZoomLevel / ( decimal ) PreviousZoomLevel; }
		}
		
		TextViewStyle colorTheme;
		
		TextViewStyleCode colorThemeCode; 

		public TextViewStyleCode ColorThemeCode 
		{
			get { return colorThemeCode; }
			set 
			{
				if ( colorThemeCode != value ) 
				{
					colorThemeCode = value;
					// The cached style is refreshed here. The event name raised below is
					// "ColorTheme", not the name of the property that was set.
					colorTheme = TextViewStyle.GetStyleByCode ( colorThemeCode );
					FactoryFacade.Factory.SharedPreferences.SetObject (  "TextViewViewSettings"  , this  );
					
					if ( PropertyChanged != null )
						PropertyChanged ( this , new PropertyChangedEventArgs ( "ColorTheme" ) );
				}
			}
		}
		
		public TextViewStyle ColorTheme 
		{
			get 
			{ 
				// The style is resolved from the code on first read whenever no style is cached
				// yet.
				if ( colorTheme == null )
					colorTheme = TextViewStyle.GetStyleByCode ( ColorThemeCode );
				return colorTheme; 
			}
			
		} 
		
		static TextViewViewSettings @default;
		
		public static TextViewViewSettings Default 
		{
			get 
			{
				if ( @default == null ) 
				{
					// Only the first call reads preferences. Later calls return the same instance,
					// so everything holding it sees its changes.
					@default = FactoryFacade.Factory.SharedPreferences.ObjectForKey <TextViewViewSettings> ( "TextViewViewSettings" );
					
					if ( @default == null ) 
					{
						@default = new TextViewViewSettings { colorTheme = TextViewStyle.GetStyleByCode ( TextViewStyleCode.Ivory )  , zoomLevel = 1 };
						
						FactoryFacade.Factory.SharedPreferences.SetObject (  "TextViewViewSettings"  , @default  );
					}
				}
				
				return @default;
			}
		}

		public event PropertyChangedEventHandler PropertyChanged; 
	}
}
