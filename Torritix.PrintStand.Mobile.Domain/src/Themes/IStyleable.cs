/*
 * Implementing types provide one SetStyle method that takes no arguments.
 */
using Newtonsoft.Json;
using Torritix.PrintStand.Mobile.Domain.Themes.TextViewStyles;
namespace Torritix.PrintStand.Mobile.Domain.Themes
{
    public interface IStyleable
    {
		void SetStyle();
    }
}
