/*
 * Holds the standard DateTime format strings "s" (sortable) and "u" (universal sortable).
 */
namespace Torritix.PrintStand.Mobile.Services
{
    public struct DateFormat
    {
        public const string Iso8601 = "s";
        public const string RoundTrip = "u";
    }
}
