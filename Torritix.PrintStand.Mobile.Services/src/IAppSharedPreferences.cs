/*
 * Key-value preference store with typed getters and setters for ints and strings, plus objects
 * read back as T, which must have a parameterless constructor.
 */
namespace Torritix.PrintStand.Mobile.Services
{
    public interface IAppSharedPreferences
    {
        int IntForKey(string key);

        string StringForKey(string key);

        void SetInt(string key, int value);
        void SetString(string key, string value);

        T ObjectForKey<T>(string key) where T : new();

        void SetObject(string key, object value);
    }
}
