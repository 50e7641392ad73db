// Stand-in for the push service (GCM) on the device: it answers PushClient.Register with a new
// registration id, and Deliver (host-facing: the device's "push key=value ..." command and tests)
// brings a push message to the app. Both arrive as system broadcasts to the app's receiver that
// declares the action.
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Host;
using Android.Net;

namespace PushSharp
{
	public static class PushService
	{
		public const string RegistrationAction = "com.google.android.c2dm.intent.REGISTRATION";
		public const string ReceiveAction = "com.google.android.c2dm.intent.RECEIVE";
		public const string RetryAction = "com.google.android.gcm.intent.RETRY";

		/// <summary>
		/// A push message with these extras ("key=value" each) arrives for the app. Only an app that
		/// holds a registration gets it; false when it holds none.
		/// </summary>
		public static bool Deliver(params string[] extras)
		{
			var context = Application.Context;
			if (!Client.PushClient.IsRegistered(context))
			{
				return false;
			}
			var intent = new Intent().SetAction(ReceiveAction);
			foreach (var extra in extras)
			{
				int i = extra.IndexOf('=');
				intent.PutExtra(i < 0 ? extra : extra.Substring(0, i), i < 0 ? string.Empty : extra.Substring(i + 1));
			}
			Platform.SendBroadcast(intent);
			return true;
		}

		/// <summary>Answers a registration: an error without sender ids or without a network, else a new id.</summary>
		internal static void Register(Context context, string[] senderIds)
		{
			var intent = new Intent().SetAction(RegistrationAction);
			var connectivity = (ConnectivityManager)context.GetSystemService(Context.ConnectivityService);
			if (senderIds == null || senderIds.Length == 0 || senderIds.Any(string.IsNullOrEmpty))
			{
				intent.PutExtra("error", "INVALID_SENDER");
			}
			else if (connectivity.ActiveNetworkInfo == null)
			{
				intent.PutExtra("error", "SERVICE_NOT_AVAILABLE");
			}
			else
			{
				intent.PutExtra("registration_id", "APA91b" + Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N"));
			}
			Platform.SendBroadcast(intent);
		}
	}
}
