// Stand-in for the PushSharp GCM client for Mono for Android (the ValvoLin.PushSharp.MonoDroid fork):
// PushClient, the receiver base that hands push intents to the app's handler service, and the
// handler service base that turns them into OnRegistered / OnMessage / OnRecoverableError / OnError.
// The registration id is kept in the app's shared preferences, so it lives in the data folder.
using System;
using Android.App;
using Android.Content;
using Android.Host;
using Android.OS;

namespace PushSharp.Client
{
	public static class PushClient
	{
		const string Preferences = "com.google.android.gcm";
		const string RegistrationIdKey = "regId";

		public static bool IsRegistered(Context context)
		{
			return !string.IsNullOrEmpty(GetRegistrationId(context));
		}

		/// <summary>The id kept from the last registration; empty when there is none.</summary>
		public static string GetRegistrationId(Context context)
		{
			return context.GetSharedPreferences(Preferences, FileCreationMode.Private).GetString(RegistrationIdKey, string.Empty);
		}

		/// <summary>Asks the push service for a registration; its answer reaches the app's handler service.</summary>
		public static void Register(Context context, params string[] senderIds)
		{
			PushService.Register(context, senderIds);
		}

		/// <summary>Keeps the new id and gives back the one it replaces.</summary>
		internal static string SetRegistrationId(Context context, string registrationId)
		{
			var oldId = GetRegistrationId(context);
			var editor = context.GetSharedPreferences(Preferences, FileCreationMode.Private).Edit();
			editor.PutString(RegistrationIdKey, registrationId);
			editor.Commit();
			return oldId;
		}
	}

	/// <summary>The app's push receiver: every push intent it gets is handed to TService.</summary>
	public abstract class PushHandlerBroadcastReceiverBase<TService> : BroadcastReceiver where TService : PushHandlerServiceBase
	{
		public override void OnReceive(Context context, Intent intent)
		{
			intent.SetClass(context, typeof(TService));
			context.StartService(intent);
		}
	}

	/// <summary>Handles the push intents one at a time on the service's worker thread.</summary>
	public abstract class PushHandlerServiceBase : IntentService
	{
		static long retryDelay = 60000;
		readonly string[] senderIds;

		protected PushHandlerServiceBase(params string[] senderIds)
		{
			this.senderIds = senderIds;
		}

		protected override void OnHandleIntent(Intent intent)
		{
			switch (intent.Action)
			{
				case PushService.RegistrationAction:
					var registrationId = intent.GetStringExtra("registration_id");
					if (registrationId != null)
					{
						retryDelay = 60000;
						OnRegistered(this, PushClient.SetRegistrationId(this, registrationId), registrationId);
					}
					else if (intent.GetStringExtra("error") == "SERVICE_NOT_AVAILABLE")
					{
						// Retried later with a doubled delay each time, while the error persists.
						if (OnRecoverableError(this, "SERVICE_NOT_AVAILABLE"))
						{
							new Handler().PostDelayed(() => Platform.SendBroadcast(new Intent().SetAction(PushService.RetryAction)), retryDelay);
							retryDelay = Math.Min(retryDelay * 2, 3600000);
						}
					}
					else
					{
						OnError(this, intent.GetStringExtra("error"));
					}
					break;
				case PushService.ReceiveAction:
					OnMessage(this, intent);
					break;
				case PushService.RetryAction:
					PushClient.Register(this, senderIds);
					break;
			}
		}

		protected virtual void OnRegistered(Context context, string oldRegistrationId, string newRegistrationId)
		{
		}

		protected virtual void OnUnRegistered(Context context, string registrationId)
		{
		}

		protected abstract void OnMessage(Context context, Intent intent);

		/// <summary>True lets the registration be retried later.</summary>
		protected virtual bool OnRecoverableError(Context context, string errorId)
		{
			return true;
		}

		protected abstract void OnError(Context context, string errorId);
	}
}

namespace ValvoLin.PushSharp.MonoDroid
{
	public class Resource
	{
		public class String
		{
			// Set by the app's Resource.UpdateIdValues.
			public static int library_name;
		}
	}
}
