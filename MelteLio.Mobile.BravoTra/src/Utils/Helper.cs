/*
 * UI helpers used by activities: a debounced network-status alert, alert dialogs, a login check,
 * dip-to-pixel conversion, hex color handling and tablet detection. Network alerts share static
 * state: a single pending Java timer and the text of the last status shown. DelayTimer adapts an
 * Action to a Java TimerTask, so scheduled work runs on the timer's background thread, and
 * ShowAlertDialog moves dialogs onto the UI thread.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using Android.Views;
using Android.Graphics;
using System.IO;
using Torritix.PrintStand.Mobile;
using ValvoLin.Utilities;
namespace MelteLio.Mobile.BravoTra.Utils
{
    public static class UIHelpers
    {
        /// <summary>
        /// String form of the last state alerted. The same state arriving again is not shown twice.
        /// </summary>
        static string lastStatusShown = null;
        static object statusLock = new Object();
        static Java.Util.Timer statusTimer = null;


        public static void DisplayNetworkStatusChange(Activity activity, NetworkStateChangedEventArgs args)
        {
            // Each call cancels the pending timer. Changes less than 200 ms apart therefore show
            // only the last state.
            if (statusTimer!=null)
            {
                statusTimer.Cancel();
            }

            statusTimer = new Java.Util.Timer("NetwrokChangeDisplay");
            statusTimer.Schedule(new DelayTimer(() =>
            {
                if (lastStatusShown!=args.CurrentState.ToString())
                {
                    if (CanDisplayMessage(activity))
                    {
                        // Recorded only when a message can actually be shown, so a state skipped
                        // while the activity was inactive can still be shown later.
                        lastStatusShown = args.CurrentState.ToString();
                        UIHelpers.ShowAlertDialog(activity, "Application is now in " + args.CurrentState.ToString() + " mode");
                    }
                        
                }                
            }
            ), 200);
            
        }

        /// <summary>
        /// Only the three base activities report IsActive. Any other activity type never gets a
        /// message.
        /// </summary>
        static bool CanDisplayMessage(Activity activity)
        {
            if (activity is BaseActivity)
            {
                return (activity as BaseActivity).IsActive;
            }
            else if (activity is BaseFragmentActivity)
            {
                return (activity as BaseFragmentActivity).IsActive;
            }
            else if (activity is BaseFragmentActivityV4)
            {
                return (activity as BaseFragmentActivityV4).IsActive;
            }

            return false;
        }

        public static void ShowAlertDialog(Activity activity, string text, string title = null)
        {

            // When the activity is not active, the text is dropped without any notice.
            if (UIHelpers.CanDisplayMessage(activity))
            {
                activity.RunOnUiThread(() =>
                {
                    AlertDialog.Builder alert = new AlertDialog.Builder(activity);
                    if (title != null)
                    {
                        alert.SetTitle(title);
                    }
                    alert.SetMessage(text);
                    
                    // The empty handler gives the dialog an OK button, and clicking it just closes
                    // the dialog.
                    alert.SetPositiveButton("OK", (s, a) =>
                    {
                    });

                    var dialog = alert.Create();
                    dialog.Show();
                });
            }
        }

        /// <summary>
        /// Created lazily on the first CreateAlertDialog call and then shared by every dialog it
        /// builds.
        /// </summary>
        static EventHandler<DialogClickEventArgs> okClickHandler;

        /// <summary>
        /// Returns the dialog without showing it, and skips the active check that ShowAlertDialog
        /// applies.
        /// </summary>
        public static AlertDialog CreateAlertDialog(Activity activity, string text, string title = null) {

            AlertDialog.Builder alert = new AlertDialog.Builder(activity);
            if (title != null)
            {
                alert.SetTitle(title);
            }
            alert.SetMessage(text);

            alert.SetPositiveButton("OK", okClickHandler ?? (okClickHandler = (s, a) =>
            {
            }));

            return alert.Create();
        }


        public static void EnsureUserLogin(Activity activity, string message)
        {

            // The activity must implement IFactoryEnabled for the factory to be reached.
            var factoryEnabled = activity as IFactoryEnabled;
            var factory = factoryEnabled.Factory;
            var users = factory.Users;
            var config = factory.Configuration.GetConfig();
            // With a token present nothing happens. Without one, the EMall provider first tries
            // AutoLogin with the phone id and alerts only if that returns null; other providers
            // alert at once.
            if (users.AuthorisationToken==null)
            {
                if (config.Authentication==Torritix.PrintStand.Mobile.Domain.AuthProviders.EMall)
                {
                    var res = users.AutoLogin(factory.Device.PhoneIdentification);
                    if (res == null)
                    {
                        ShowAlertDialog(activity, message, "Authorisation Required!");
                    }
                }
                else
                {
                    ShowAlertDialog(activity, message, "Authorisation Required!");
                }
            }
        }



        /// <summary>
        /// Rounds to the nearest pixel: 7 dip at density 1.5 gives 10.5 + 0.5 = 11.
        /// </summary>
        public static int ConvertInPixels(int value, Context context)
        {
            float dip = (float)value;
            Resources resources = context.Resources;
            context = null;
            return (int)(dip * resources.DisplayMetrics.Density + 0.5f);
        }

        public static Android.Graphics.Color toAndroidColor(this string hexColor)
        {
            // Color.ParseColor accepts #RRGGBB or #AARRGGBB and throws on other formats.
            return Android.Graphics.Color.ParseColor(hexColor);
        }


        /// <summary>
        /// True for an xlarge screen at an accepted density, or for any device without a phone
        /// radio. An xlarge phone at an unlisted density with telephony gives false.
        /// </summary>
        public static bool IsTablet(Context context)
        {

            var result = IsTabletDevice(context);

            var hasTelephoneManager = HasTelephoneManager(context);

            if (result == true)
            {
                return true;
            }

            if (result == false && hasTelephoneManager == false)
            {
                return true;
            }

            return false;
        }

        public static bool HasTelephoneManager(Context context)
        {
            var tm = (Android.Telephony.TelephonyManager)context.GetSystemService(Context.TelephonyService);
            // PhoneType None means the device has no telephony radio.
            return tm.PhoneType != Android.Telephony.PhoneType.None;
        }
        public static bool IsTabletDevice(Context activityContext)
        {
            // Verifies if the Generalized Size of the device is XLARGE to be 
            // considered a Tablet
            bool xlarge = ((int)activityContext.Resources.Configuration.ScreenLayout & (int)ScreenLayout.SizeMask) == 4;
            
            // If XLarge, checks if the Generalized Density is at least MDPI
            // (160dpi is considered to be normal or medium)
            if (xlarge)
            {
                DisplayMetrics metrics = new DisplayMetrics();
                // The cast requires an Activity context, but only on xlarge screens, where the
                // metrics are read.
                Activity activity = (Activity)activityContext;
                activity.WindowManager.DefaultDisplay.GetMetrics(metrics);
                // MDPI=160, DEFAULT=160, DENSITY_HIGH=240, DENSITY_MEDIUM=160, DENSITY_TV=213, DENSITY_XHIGH=320
                if (metrics.DensityDpi == (int)DensityType.Medium || metrics.DensityDpi == (int)DensityType.High || metrics.DensityDpi == (int)DensityType.Default || metrics.DensityDpi == (int)DensityType.Xhigh)
                    return true;
            }
            // Less than XLarge or does not meet at least MDPI density
            return false;
        }

        public static string toUnOpacityString(this string hexColor)
        {
            string result = hexColor;
            // Only 9-character values such as "#80FF0000" are cut, to "FF0000", dropping both the
            // '#' and the alpha. "#FF0000" is returned unchanged with its '#'.
            if (result.Length == 9)
            {
                result = result.Substring(3);
            }
            return result;
        }
    }


    /// <summary>
    /// Lets a timer run a managed delegate on the Java timer thread.
    /// </summary>
    public class DelayTimer : Java.Util.TimerTask
    {
        Action action;

        public DelayTimer(Action action)
        {
            this.action = action;
        }

        public override void Run()
        {
            action();
        }
    }
}
