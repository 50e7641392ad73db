/*
 * Writes log entries straight to the Android system log, with exceptions at error level and
 * messages at info level. Each entry ends with an "Extra" section built from an optional key/value
 * dictionary. Nothing is held back for later, so Flush has no work to do.
 */
using ValvoLin.Utilities.Logers;
using System.Collections.Generic;
using Android.Util;

namespace Torritix.PrintStand.Mobile.Services
{
	public class AndroidConsoleLoger:LogerAsyncBase
	{
		public AndroidConsoleLoger ()
		{
		}
		
		
		/// <summary>
		/// Joins the pairs as "key:value" in the dictionary's enumeration order, separated by ", ",
		/// and adds a trailing newline. For example, {a:1, b:2} gives "a:1, b:2\n". A null
		/// dictionary yields an empty string, while an empty dictionary yields just "\n".
		/// </summary>
		string FormatExtraInfo (Dictionary<string, string> extraInfo)
		{
			if (extraInfo != null) {
				var list = new List<string> ();
				foreach (var key in extraInfo.Keys) {
					list.Add (string.Format ("{0}:{1}", key, extraInfo [key]));
				}
			
				return string.Format ("{0}\n", string.Join (", ", list));
			} else {
				return string.Empty;	
			}
		}
		#region ILoger implementation
		
		
		public override void LogException (string tag, System.Exception ex, bool sendNow=true, System.Collections.Generic.Dictionary<string, string> extraInfo = null)
		{
			var extra = FormatExtraInfo (extraInfo);
			Log.Error (tag, string.Format ("Message:{0}\nStacktrace:{1}\nExtra:{2}", ex.Message, ex.StackTrace, extra));
		}
		
		public override void LogMessage (string tag, string message, System.Collections.Generic.Dictionary<string, string> extraInfo = null)
		{
			var extra = FormatExtraInfo (extraInfo);
			Log.Info (tag, string.Format ("Message:{0}\nExtra:{1}", message, extra));
		}
		public override void Flush ()
		{
		}
		#endregion
	}
}
