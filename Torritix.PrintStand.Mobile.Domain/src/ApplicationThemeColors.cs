/*
 * Holds one shared set of seven colour strings, built on the first read of Current with fixed hex
 * values. The setters are public, so any caller can change a colour on that shared instance.
 */
using ValvoLin.Utilities;

namespace Torritix.PrintStand.Mobile.Domain
{

    public class ApplicationThemeColors
    {
        private static ApplicationThemeColors _current;

        public static ApplicationThemeColors Current
        {
            get
            {
                // Built only once. Later reads return the same object, so changes made through the
                // setters last for the rest of the process.
                if (_current == null)
                {
                    _current = new ApplicationThemeColors
                    {
                        C1 = "#8CC63F",
                        C2 = "#E6F2F2F2",
                        C3 = "#F15A24",
                        C4 = "#29ABE2",
                        C5 = "#58595B",
                        C6 = "#999999",
                        C7 = "#FFFFFF",
                    };
                }

                return _current;
            }
        }

        public string C1 { get; set; }

        public string C2 { get; set; }

        public string C3 { get; set; }

        public string C4 { get; set; }

        public string C5 { get; set; }

        public string C6 { get; set; }

        public string C7 { get; set; }
    }
}
