using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Torritix.PrintStand.Mobile;
using Torritix.PrintStand.Mobile.Services.Utils;
using PushSharp;
using PushSharp.Client;
using System.Collections.Generic;
using System.Text;
namespace MelteLio.Mobile.BravoTra.Activities
{
    /// <summary>
    /// Only senders holding the C2DM SEND permission can deliver here. The category must match the
    /// app package for GCM delivery.
    /// </summary>
    [BroadcastReceiver(Permission = "com.google.android.c2dm.permission.SEND")]
    [IntentFilter(new string[] { "com.google.android.c2dm.intent.RECEIVE" }, Categories = new string[] { "torritix.printstand.mobile.presentation" })]
    [IntentFilter(new string[] { "com.google.android.c2dm.intent.REGISTRATION" }, Categories = new string[] { "torritix.printstand.mobile.presentation" })]
    [IntentFilter(new string[] { "com.google.android.gcm.intent.RETRY" }, Categories = new string[] { "torritix.printstand.mobile.presentation" })]
    public class PushHandlerBroadcastReceiver : PushHandlerBroadcastReceiverBase<PushHandlerService>
    {
        //Name used for logging
        public const string TAG = "PushSharp-GCM";

        // Read from configuration when the type is first initialised, so the factory must be ready
        // before GCM touches this receiver.
        public static string[] SENDER_IDS = FactoryFacade.Factory.Configuration.GetConfig().Notifications.MCMSenderIds;
    }
    //Using attributes is the easiest way to make sure the service gets created
    //You may also choose to manually add a Service entry into your AndroidManifest.xml
    [Service]
    public class PushHandlerService : PushHandlerServiceBase
    {
        public PushHandlerService()
            : base(PushHandlerBroadcastReceiver.SENDER_IDS)
        {
        }

        //Enable this override to perform additional tasks immediately after registeration.
        //Good if you need to send the registration id to your web server or something
        protected override void OnRegistered(Context context, string oldRegistrationId, string newRegistrationId)
        {
            Android.Util.Log.Verbose(PushHandlerBroadcastReceiver.TAG, "GCM Registered: " + newRegistrationId);
            var mode = FactoryFacade.Factory.Configuration.GetConfig().MCMMode;
            // The previous registration id is removed from the notification server before the new
            // one is registered, so the server does not keep two ids for one device.
            if (!string.IsNullOrEmpty(oldRegistrationId))
            {
                FactoryFacade.Factory.Notifications.Unregister(oldRegistrationId);
            }
            var result = FactoryFacade.Factory.Notifications.Register(newRegistrationId, mode);
            if (result)
            {
                Android.Util.Log.Verbose(PushHandlerBroadcastReceiver.TAG, "MCM Server Registered: " + newRegistrationId);
            }
            else
            {
                Android.Util.Log.Error(PushHandlerBroadcastReceiver.TAG, "MCM Server Not Registered: " + newRegistrationId);
            }
        }

        
        protected override void OnUnRegistered(Context context, string registrationId)
        {
            Android.Util.Log.Verbose(PushHandlerBroadcastReceiver.TAG, "GCM Unregistered: " + registrationId);
            var result = FactoryFacade.Factory.Notifications.Unregister(registrationId);
            if (result)
            {
                Android.Util.Log.Verbose(PushHandlerBroadcastReceiver.TAG, "MCM Server Unregistered: " + registrationId);
            }
            else
            {
                Android.Util.Log.Error(PushHandlerBroadcastReceiver.TAG, "MCM Server is not Unregistered: " + registrationId);
            }
          
        }

      
        /// <summary>
        /// Extras are read with no null check, so a message with no extras throws here.
        /// </summary>
        protected override void OnMessage(Context context, Intent intent)
        {
            Android.Util.Log.Info(PushHandlerBroadcastReceiver.TAG, "GCM Message Received!");
            var messageType = intent.Extras.GetString("MessageType");
            var issueId = intent.Extras.GetString("Value");
            var messageText = intent.Extras.GetString("MessageText");
            var notificationTitle = FactoryFacade.Factory.Configuration.GetConfig().ApplicationTitle;
            // System notifications are raised only when another app is in front. The dialog
            // broadcast below is sent in every case, because the braces that follow are a plain
            // block and not an else.
            if (IsApplicationSentToBackground(context))
            {
                if (!string.IsNullOrEmpty(issueId))
                {
                    CreateNotificationAction(messageText, notificationTitle,issueId);
                }
                else
                {
                    if (messageType == "PublisherMessage")
                    {
                        CreateNotification(messageText, string.Empty);

                    }
                }
            }
            { 
                // show it to user if it determined
                ShowDialog(intent);
            }

            // Every extra is dumped as key=value into shared preferences under "last_msg". A null
            // extra value throws on ToString.
            StringBuilder logText = new StringBuilder();
            if (intent != null && intent.Extras != null)
            {
                foreach (var key in intent.Extras.KeySet())
                {
                    logText.AppendLine(key + "=" + intent.Extras.Get(key).ToString());
                }
            }

            {
                var prefs = GetSharedPreferences(context.PackageName, FileCreationMode.Private);
                var edit = prefs.Edit();
                edit.PutString("last_msg", logText.ToString());
                edit.Commit();
            }
        }

        private void ShowDialog(Intent intent)
        {
            // Reuses and mutates the incoming intent rather than a copy, then sends it in-process
            // only through LocalBroadcastManager.
            Intent notificationReceiverIntent = intent;
            notificationReceiverIntent.SetAction("Notification");
            notificationReceiverIntent.PutExtra("ShowDialog",true);
            Android.Support.V4.Content.LocalBroadcastManager.GetInstance(this).SendBroadcast(notificationReceiverIntent);
        }

        /// <summary>
        /// Relies on GetRunningTasks(1), which returns only the top task. The app is treated as
        /// backgrounded when that task belongs to another package.
        /// </summary>
        public bool IsApplicationSentToBackground(Context context)
        {
            var activityManager = (ActivityManager)context.GetSystemService(Context.ActivityService);
            IList<ActivityManager.RunningTaskInfo> tasks = activityManager.GetRunningTasks(1);
            if (tasks.Count > 0)
            {
                ComponentName topActivity = tasks[0].TopActivity;
                if (!topActivity.PackageName.Equals(context.PackageName))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Each issue notification gets a new id starting at 100, so earlier ones are not replaced.
        /// The counter is per service instance.
        /// </summary>
        private int id = 100;

        /// <summary>
        /// The parameters are passed as (messageText, appTitle), so "title" holds the message text
        /// and "desc" holds the application title.
        /// </summary>
        private void CreateNotificationAction(string title, string desc, string issueId)
        {
            // get instance of the NotificationManager service
            var notificationManager = GetSystemService(Context.NotificationService) as NotificationManager;

            // build the pending intent that will start the appropriate activity
            var intent = new Intent(this, typeof(SplashScreen));
            // CancelCurrent with request code 0 replaces any earlier pending intent, so only the
            // newest issue id is delivered on tap.
            intent.PutExtra("UpdatePublication", issueId);
            var pendingIntent = PendingIntent.GetActivity
                (this, 0, intent, PendingIntentFlags.CancelCurrent);
            // create the notification
            var notification = new Notification
                (Android.Resource.Drawable.SymActionEmail, title);

            // set the notification flags
            notification.Flags = NotificationFlags.AutoCancel;

            // create the details for the expanded notification
            if (string.IsNullOrEmpty(title))
            {
                title = "New Issue";
            }
            desc = Resources.GetString(Resource.String.new_issue_available) + "\n" + Resources.GetString(Resource.String.To_download) + " " + desc + " " + Resources.GetString(Resource.String.please_refresh);
            notification.SetLatestEventInfo(this, title, desc, pendingIntent);

            // send the notification
            notificationManager.Notify(id, notification);
            id++;
        }

        /// <summary>
        /// Always uses notification id 1, so each publisher message replaces the previous one.
        /// Its pending intent has request code 1, apart from the issue notifications' 0, and
        /// CancelCurrent replaces the previous message's, so a tap carries the newest message.
        /// </summary>
        private void CreateNotification(string title, string desc)
        {
            Intent intent = new Intent(this, typeof(SplashScreen));
            intent.PutExtra("PublisherMessage", title);
            var notificationManager = GetSystemService(Context.NotificationService) as NotificationManager;

            Android.Util.Log.Verbose("CUSTOM MESSAGE", desc);
            Android.Util.Log.Info("CUSTOM MESSAGE", desc);

            // build the pending intent that will start the appropriate activity
            var pendingIntent = PendingIntent.GetActivity
                (this, 1, intent, PendingIntentFlags.CancelCurrent);
            
            


            // create the notification
            var notification = new Notification(Android.Resource.Drawable.SymActionEmail, title);

            // set the notification flags
            notification.Flags = NotificationFlags.AutoCancel;

      
            notification.SetLatestEventInfo(this, title, desc, pendingIntent);

            // send the notification
            notificationManager.Notify(1, notification);
        }

        //Enabling this gives you the opportunity to perform some background logic (or very quick logic)
        //if the c2dm message can't be displayed properly
        //Return true to continue showing the message
        //Return false to kill the message displaying logic (meaning you will need to manually show it)
        protected override bool OnRecoverableError(Context context, string errorId)
        {
            Android.Util.Log.Warn(PushHandlerBroadcastReceiver.TAG, "Recoverable Error: " + errorId);
            return base.OnRecoverableError(context, errorId);
        }

        #region these can be left out and kept only in class

        protected override void OnError(Context context, string errorId)
        {
            Android.Util.Log.Error(PushHandlerBroadcastReceiver.TAG, "GCM Error: " + errorId);
            if ("ACCOUNT_MISSING".Equals(errorId))
            {
                Android.Util.Log.Verbose(PushHandlerBroadcastReceiver.TAG, "Error Account Missing");
            }
            if ("AUTHENTICATION_FAILED".Equals(errorId))
            {
                Android.Util.Log.Verbose(PushHandlerBroadcastReceiver.TAG, "Error Authentication Failed");
            }
            if ("INVALID_PARAMETERS".Equals(errorId))
            {
                Android.Util.Log.Verbose(PushHandlerBroadcastReceiver.TAG, "Error Invalid Parameters");
            }
            if ("INVALID_SENDER".Equals(errorId))
            {
                Android.Util.Log.Verbose(PushHandlerBroadcastReceiver.TAG, "Error Invalid Sender");
            }
            if ("PHONE_REGISTRATION_ERROR".Equals(errorId))
            {
                Android.Util.Log.Verbose(PushHandlerBroadcastReceiver.TAG, "Error Phone Registration Error");
            }
            if ("SERVICE_NOT_AVAILABLE".Equals(errorId))
            {
                Android.Util.Log.Verbose(PushHandlerBroadcastReceiver.TAG, "Error Service Not Available");
            }
        }

        #endregion
    }
}
