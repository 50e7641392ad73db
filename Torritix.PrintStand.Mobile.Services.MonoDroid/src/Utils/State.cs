using System.Collections.Generic;
using Android.Widget;
using Torritix.PrintStand.Mobile.Domain;

namespace Torritix.PrintStand.Mobile.Services.Utils
{
	/// <summary>
	/// What the app's screens hand to one another: the chosen theme (-1 for none), the device kind,
	/// the user being registered, the issue being read and the current user's subscriptions.
	/// </summary>
	public static class State
	{
		public static int themeId = -1;
		public static bool isPhone;
		public static bool autoLogin;
		public static User user = new User();
		public static string password;
		public static Issue issue;
		public static object savedSender;
		public static AdapterView.ItemClickEventArgs savedArgs;
		public static List<Subscription> subscription;
	}
}
