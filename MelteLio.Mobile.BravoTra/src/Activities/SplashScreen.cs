/*
 * Launcher screen that decides where the app starts. OnCreate first drops a notification launch
 * when the app process is already running. If the device is online, it then runs migration, the
 * startup checks and a client version check on a background task. A supported version, or an
 * offline device, goes on to PrepareAndStartActivity. That method logs in according to the
 * configured authentication provider on another background task, preloads publications, issues and
 * covers, and picks the next activity type. A UI-thread continuation then registers for push,
 * forwards the notification extras and starts that activity. Failures and unsupported versions
 * show an alert whose dismissal finishes the screen.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Net.Http;
using Android.OS;
using Android.Widget;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Services;
using Torritix.PrintStand.Mobile.Services.Utils;
using PushSharp.Client;
using MelteLio.Mobile.BravoTra.Utils;
using Android.Telephony;
using ValvoLin.Utilities.Services;
using ValvoLin.Utilities;

namespace MelteLio.Mobile.BravoTra.Activities
{
    [Activity(Label = "NorvaNix", Theme = "@style/Theme.Splash",  NoHistory=true, MainLauncher = true, ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.KeyboardHidden |Android.Content.PM.ConfigChanges.Orientation)]
    public class SplashScreen : BaseActivity
    {
        /// <summary>
        /// Held only while the splash is visible; RecycleBackground clears it before the handoff.
        /// </summary>
        ImageView splashImageView;
        /// <summary>
        /// Loaded in OnCreate before either path reaches PrepareAndStartActivity, whose background
        /// work reads its titles and application type.
        /// </summary>
        TorritixConfiguration config;

        private bool IsPhone
        {
            // A device with a telephony radio of any type counts as a phone.
            // PrepareAndStartActivity copies the result into State.isPhone for the other screens.
            get { return TorritixApp.TelManager.PhoneType != PhoneType.None; }
        }
        
        protected override void OnCreate(Bundle bundle)
        {

            // A running process with this package name counts as already active; a fresh
            // TorritixApp.created flag overrides that to false.
            bool isAppInBack = IsApplicationSentToBackground(this);
            if (TorritixApp.created == true)
            {
                isAppInBack = false;
            }
            string PublicationId = Intent.GetStringExtra("UpdatePublication");
            string PublisherMessage = Intent.GetStringExtra("PublisherMessage");
            // Only a launch carrying notification extras is dropped; a plain launcher tap goes on
            // even when the process is running.
            if ((!string.IsNullOrEmpty(PublicationId) || !string.IsNullOrEmpty(PublisherMessage)) && isAppInBack == true)
            {
                Finish();
                Android.Util.Log.Info("SplashScreen", "ALREADY CREATED");
                // base.OnCreate is still called before returning, as Android requires on every
                // path through OnCreate.
                base.OnCreate(bundle);
                return;
            }

            config = Factory.Configuration.GetConfig();
            SetContentView(Resource.Layout.SplashScreen);
            splashImageView = FindViewById<ImageView>(Resource.Id.splashscreen_ImageView);

            Android.Util.Log.Info("SplashScreen", "CREATING");
			Factory.ApplicationLocale.CurrentLocale = Factory.ApplicationLocale.CurrentLocale;
            // Clearing the flag means a later notification launch in this process is judged only
            // by the running-process check.
            TorritixApp.created = false;
            // Start a background task to check auhtentication and go to login or proper page depending on that
            if (Factory.Device.IsOnline)
            {
                // The task yields whether this client version is supported, and the continuation
                // reads that as res.Result. The lambda runs on a pool thread, which is why its
                // toasts go through RunOnUiThread.
                Task.Factory.StartNew<bool>(() =>
                {
                    if (Factory.VersionCheck.MigrationIsRequired)
                    {
                        RunOnUiThread(() =>
                            Toast.MakeText(this, "Currently updating your app…", ToastLength.Long).Show());

                        Factory.VersionCheck.MigrateToCurrentVersion();
                        RunOnUiThread(() =>
                            Toast.MakeText(this, "Your app has been successfully updated to the latest version", ToastLength.Short).Show());
                    }

                    Factory.Administration.EnsureCorrectStartup();

                    string clientVersion = Factory.Configuration.GetConfig().ClientVersion;
                    return Factory.VersionCheck.IsSupported(clientVersion);
                })
                .ContinueWith(res =>
                {
                    // A fault in the migration, the startup check or the version check ends in a
                    // generic alert, and dismissing it finishes the splash.
                    if (res.IsFaulted)
                    {
                        string exception = res.IsFaulted ? GetExceptionMessage(res.Exception) : String.Empty;
                        Factory.Loger.LogException("SPLASH_SCREEN", res.Exception);
                        RunOnUiThread(() =>
                        {
                            var alert = UIHelpers.CreateAlertDialog(this, this.Resources.GetString(Resource.String.SplashScreenAlertStart), this.Resources.GetString(Resource.String.SplashScreenAlertEnd));

                            alert.DismissEvent += (object sender, System.EventArgs evt) =>
                            {
                                Finish();
                            };
                            alert.Show();
                        });
                    }
                    else if (res.Result)
                    {
                        // This is called from the continuation's pool thread.
                        // PrepareAndStartActivity does its UI work through RunOnUiThread.
                        PrepareAndStartActivity();
                        
                    }
                    else
                    {
                        // An unsupported version gets its own alert, and dismissal again finishes
                        // the activity.
                        RunOnUiThread(() =>
                        {
                            var alert = UIHelpers.CreateAlertDialog(
                                this,
                                this.Resources.GetString(Resource.String.AppNotSupportedAlertStart),
                                this.Resources.GetString(Resource.String.AppNotSupportedAlertEnd));
                            alert.DismissEvent += (object sender, System.EventArgs evt) =>
                            {
                                Finish();
                            };
                            
                            alert.Show();
                        });
                    }
                });
            }
            else
            {
                // Offline devices skip the migration and version checks and go straight to login
                // and routing.
                PrepareAndStartActivity();
            }

            base.OnCreate(bundle);
        }

        void PrepareAndStartActivity()
        {
            #region try 2

            // The device id identifies this phone for automatic login on both provider paths.
            var autoLoginId = new PhoneIdentification();
            autoLoginId.Id = Factory.Device.DeviceId;
            autoLoginId.PlatformType = PlatformType.Droid;

            // The task returns the activity type to open next. It stays null when no destination
            // is found: a failed MW login, an unexpected application type, or a provider without
            // auto-login support.
            Task.Factory.StartNew<Type>(() =>
            {
                // start next activity, sign in or sign up
                Type resType = null;
                
                State.isPhone = IsPhone;
                
                var configuration = Factory.Configuration.GetConfig();                    
                
                bool newIssueNotification = false;
                // True when either the UpdatePublication or the PublisherMessage extra is
                // non-empty; that sends the user straight to a title detail screen.
                if (!((Intent.GetStringExtra("UpdatePublication") == null || Intent.GetStringExtra("UpdatePublication") == string.Empty) && (Intent.GetStringExtra("PublisherMessage") == null || Intent.GetStringExtra("PublisherMessage") == string.Empty)))
                {
                    newIssueNotification = true;
                }

                // A failure while loading products is logged and does not stop startup.
                try
                {
                    Factory.Products.ForApp();
                }
                catch(Exception ex)
                {
                    Factory.Loger.LogException("LOAD_PRODUCTS_ON_START", ex);
                }

                if (configuration.Authentication == AuthProviders.MW)
                {
                    var token = Factory.Users.AutoLogin(autoLoginId);

                    var offlineMode = Factory.Configuration.ApplicationSettings.OfflineMode;

                    // With offline mode on, auto-login is retried once with the flag turned off.
                    // The flag is set back to true afterwards, so the stored setting ends as it
                    // began.
                    if (token == null)
                    {
                        if (offlineMode == true)
                        {
                            Factory.Configuration.ApplicationSettings.OfflineMode = false;
                            token = Factory.Users.AutoLogin(autoLoginId);                            
                            Factory.Configuration.ApplicationSettings.OfflineMode = true;
                        }                        
                    }
                        // Subscriptions and Bootstrap run even when auto-login failed; routing
                        // still depends on token.
                        State.subscription = Factory.Publications.GetSubscriptionsByEmail();

                        Factory.Bootstrap();
                        if (token != null)
                        {
                            // With a token, Default apps go to a title screen and Management apps
                            // go to the home screen. Any other application type leaves resType
                            // null.
                            if (config.ApplicationType == ApplicationTypes.Default)
                            {
                                GetIssuesForPublications();
                                // For example, a notification launch, or a config with exactly one
                                // title, opens TitleDetail. Two or more titles without a
                                // notification open TitleList.
                                if(newIssueNotification == true || config.Titles.Count == 1)
                                {
                                    resType = typeof(NewUI.TitleDetail);
                                }
                                else
                                {
                                    resType = typeof(NewUI.TitleList);
                                }
                            }
                            else if (config.ApplicationType == ApplicationTypes.Management)
                            {
                                resType = typeof(HomeScreen);
                            }
                        }
                        else
                        {
                            resType = null;
                        }
                }
                else if(configuration.Authentication == AuthProviders.None)
                {
                    // Under no authentication, a users service without auto-login support leaves
                    // resType null.
                    if(Factory.Users is IUsersAutoLoginEnabled)
                    {

                        var autoLogin = Factory.Users as IUsersAutoLoginEnabled;

                        var credentials =  autoLogin.GetLastLoginUser();
                        // With no remembered user, the device auto-login still runs and issues are
                        // preloaded before the user is sent to LoginReg.
                        if(credentials == null)
                        {
                            Factory.Users.AutoLogin(autoLoginId);
                            GetIssuesForPublications();
                            resType = typeof(LoginReg);
                        }
                        else
                        {
                            // A remembered user is logged in again with the stored credentials and
                            // provider. If that fails, the user falls back to LoginReg rather than
                            // an alert.
                            var token = autoLogin.Login(credentials.ToUserCredential(),credentials.Provider);
                            if(token != null)
                            {
                                GetIssuesForPublications();
                                Factory.Bootstrap();
                                if(newIssueNotification == true || config.Titles.Count == 1)
                                {
                                    resType = typeof(NewUI.TitleDetail);
                                }
                                else
                                {
                                    resType = typeof(NewUI.TitleList);
                                }
                            }
                            else
                            {
                                resType = typeof(LoginReg);
                            }
                        }
                    }
                }
                                        
                        return resType;
            }).ContinueWith(res => 
            
                RunOnUiThread(() => 
                    {
                        // The continuation moves to the UI thread because it shows dialogs and
                        // starts activities.
                        if (res.IsFaulted)
                        {
                            string exception = res.IsFaulted ? GetExceptionMessage(res.Exception) : String.Empty;
                            Factory.Loger.LogException("SPLASH_SCREEN", res.Exception);
                            var alert = UIHelpers.CreateAlertDialog(this, this.Resources.GetString(Resource.String.SplashScreenAlertStart), this.Resources.GetString(Resource.String.SplashScreenAlertEnd));

                            alert.DismissEvent += (object sender, System.EventArgs evt) =>
                            {
                                Finish();
                            };
                            alert.Show();
                        }
                        else if( res.Result == null )
                        {
                            // A null result means no destination was chosen, so an
                            // invalid-remembered-login alert is shown and dismissing it closes the
                            // app's entry screen.
                            var alert = UIHelpers.CreateAlertDialog(this, this.Resources.GetString(Resource.String.InvaliRememberdLogin), this.Resources.GetString(Resource.String.ContactPublisher));

                            alert.DismissEvent += (object sender, System.EventArgs evt) =>
                            {
                                Finish();
                            };

                            alert.Show();
                        }
                        else
                        {
                            // On the first run the device registers with the push service. An
                            // already registered device resends its existing registration id to
                            // the notification service.
                            if (!PushClient.IsRegistered(BaseContext))
                            {
                                PushClient.Register(this, PushHandlerBroadcastReceiver.SENDER_IDS);
                                Android.Util.Log.Info("PUSH_REGISTERED", Class.Name);
                            }
                            else
                            {
                                Factory.Notifications.RegisterAsync(PushClient.GetRegistrationId(BaseContext), config.MCMMode);
                            }

                            RecycleBackground();
                            Intent intent = new Intent(this, res.Result);
                            // UpdatePublication takes precedence: it is parsed as an int and
                            // forwarded as NewIssueNotification, so "42" arrives as 42.
                            // PublisherMessage is forwarded only when there is no
                            // UpdatePublication extra.
                            string ValueToHomeScreen = Intent.GetStringExtra("UpdatePublication");
                            if (ValueToHomeScreen != null)
                            {
                                intent.PutExtra("NewIssueNotification", int.Parse(ValueToHomeScreen));
                            }
                            else
                            {
                                ValueToHomeScreen = Intent.GetStringExtra("PublisherMessage");
                                if (ValueToHomeScreen != null)
                                {
                                    intent.PutExtra("PublisherMessage", ValueToHomeScreen);
                                    Android.Util.Log.Info("PublisherMessage", ValueToHomeScreen);
                                }
                            }
                            StartActivity(intent);
                            // Finishing here, together with NoHistory, keeps the splash out of the
                            // back stack.
                            Finish();
                        }
                    })
                );

            #endregion

        }

        void RefreshNewPublishedIssue()
        {
            // The push notification puts the issue id as a string; no extra gives 0.
            int issueId = Convert.ToInt32(Intent.GetStringExtra("UpdatePublication"));
            // Only positive ids are fetched. The issue is not used further in this method, and a
            // failure is logged by message and ignored.
            if (issueId > 0)
            {
                try
                {
                    Issue new_issue = Factory.Issues.ById(issueId);
                }
                catch (Exception ex)
                {
                    Factory.Loger.LogMessage("RefreshNewPublishedIssue", ex.Message);
                }
            }
        }

        private void GetIssuesForPublications()
        {
            // Limits how many titles get their covers preloaded. Each title whose issue list loads
            // uses one unit, so only the first 100 such titles start cover downloads.
            int titlesToPreload = 100;
            // refresh the issue that was just published so it can be shown on loginreg
            RefreshNewPublishedIssue();
            
            foreach(int publicationId in config.Titles)
            {
                // Loads the publication; its return value is not used here.
                Factory.Publications.ById(publicationId);
                // get new issue for each title


                
                try
                {
                    
                    var issueList = new List<Issue>();
                    issueList = Factory.Issues.GetIssuesForPublication(publicationId, false);

                    if(titlesToPreload > 0)
                    {
                        
                        int coverCount = 5;
                        // At most five covers are fetched per title, so a title with 3 issues gets
                        // all 3.
                        if(issueList.Count < coverCount)
                        {
                            coverCount = issueList.Count;
                        }

                        for(int n = 0; n < coverCount; n++)
                        {
                            // Indexes count back from the end of the list. With 10 issues, n from
                            // 0 to 4 picks indexes 9 down to 5. Downloads are started and not
                            // awaited.
                            if(!Factory.Storage.IsIssueCoverDownloaded(issueList[issueList.Count - n - 1]))
                            {
                                Factory.CDN.DownloadIssueCoverAsync(issueList[issueList.Count - n - 1]);	
                            }
                        }

                        titlesToPreload--;
                    }
                }
                catch(Exception e)
                {
                    // A failure for one title is logged with its publication id, and the loop goes
                    // on to the next title.
                    Factory.Loger.LogException("SPLASH_SCREEN", e, true, new Dictionary<string, string>(){ {"PublicationId", publicationId.ToString()} });
                }
            }
        }

        public bool IsApplicationInForeground(Context context)
        {
            var activityManager = (ActivityManager)context.GetSystemService(ActivityService);
            // Returns true when any running service belongs to this package; it looks at services,
            // not at process importance.
            var services = activityManager.GetRunningServices(32767);

            if (services.Count == 0) return false;

            // loop the services to find out if the app is in foreground or background
            foreach (var process in services)
            {
                if (process.Service.PackageName.Equals(context.PackageName))
                {
                    return true;
                }
            }
            return false;
        }
        public bool IsApplicationSentToBackground(Context context)
        {
            var activityManager = (ActivityManager)context.GetSystemService(ActivityService);
            var processInfos = activityManager.RunningAppProcesses;
            if (processInfos.Count == 0) return false;

            // loop the processInfo to find out if the app is sent to background or not
            foreach (var process in processInfos)
            {
                // Returns true as soon as any running process has exactly the package name.
                if (process.ProcessName == context.PackageName)
                {
                    Android.Util.Log.Info("IsApplicationSentToBackground", "True");
                    return true;
                }
            }
            Android.Util.Log.Info("IsApplicationSentToBackground", "False");
            return false;
        }

        string GetExceptionMessage(AggregateException ex)
        {
            // Follows the first inner exception of the aggregate down to the deepest
            // InnerException and returns that message, so a wrapped network error yields the
            // network error's own text.
            Exception inner = ex.InnerExceptions[0];
            while (inner.InnerException != null)
            {
                inner = inner.InnerException;
            }
            return inner.Message;
        }

        void RecycleBackground()
        {
            RunOnUiThread(() =>
                  {
                      // Only the field reference is dropped, and this runs on the UI thread; the
                      // image view itself stays in the layout.
                      splashImageView = null;
                  });
        }
    }
}
