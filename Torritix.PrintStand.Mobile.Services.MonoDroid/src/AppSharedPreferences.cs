/*
 * Wraps the app's default shared preferences. Every value, ints and JSON-serialised objects
 * included, is stored as a string, and each setter commits at once.
 */
using Android.App;
using Android.Content;
using Android.Preferences;
using Newtonsoft.Json;

namespace Torritix.PrintStand.Mobile.Services
{
	/// <summary>
	/// The app's default shared preferences; objects are kept as JSON text. A missing key gives 0,
	/// null or null.
	/// </summary>
	public class AppSharedPreferences : IAppSharedPreferences
	{
		private readonly ISharedPreferences preferences;

		public AppSharedPreferences()
		{
			preferences = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
		}

		public int IntForKey(string key)
		{
			int value;
			// Ints are parsed back from text, so "42" gives 42, and a missing key or unparsable
			// text gives 0.
			return int.TryParse(StringForKey(key), out value) ? value : 0;
		}

		public string StringForKey(string key)
		{
			return preferences.GetString(key, null);
		}

		public void SetInt(string key, int value)
		{
			SetString(key, value.ToString());
		}

		public void SetString(string key, string value)
		{
			// Commit writes synchronously before returning.
			preferences.Edit().PutString(key, value).Commit();
		}

		public T ObjectForKey<T>(string key) where T : new()
		{
			var json = StringForKey(key);
			// A missing key gives default(T), which is null for a class type.
			return json == null ? default(T) : JsonConvert.DeserializeObject<T>(json);
		}

		public void SetObject(string key, object value)
		{
			SetString(key, JsonConvert.SerializeObject(value));
		}
	}
}
