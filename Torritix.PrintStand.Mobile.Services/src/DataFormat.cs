/*
 * Names the data formats; Json, the only member, is also the default value.
 */
namespace Torritix.PrintStand.Mobile.Services
{
    public enum DataFormat
    {
        Json = 0
    }
}
