/*
 * Provides the common base for the app's fragment activities: theme restoration, a settings popup
 * menu, a help overlay, push-notification dialogs, purchase restore, and language or theme
 * switches. OnCreate applies the saved theme, registers a local broadcast receiver for
 * "Notification" intents and records screen metrics. OnStart then finds the settings button and
 * builds the popup once, wiring each menu entry to a handler. OnResume attaches and OnPause
 * detaches the network-state and service-error handlers, and OnDestroy unregisters the broadcast
 * receiver. The clicked flag records whether the popup is open, and every path that dismisses the
 * popup leaves it true. Theme and help-overlay state survive recreation by going through
 * OnSaveInstanceState into the bundle that OnCreate reads back.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;
using Android.Widget;
using MelteLio.Mobile.BravoTra.Activities;
using MelteLio.Mobile.BravoTra.Activities.NewUI;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Services;
using Torritix.PrintStand.Mobile.Services.Utils;
using MelteLio.Mobile.BravoTra.Utils;
using Java.Lang;
using Object = Java.Lang.Object;
using System.Collections.Generic;
using ValvoLin.Utilities;
using ValvoLin.Utilities.Services;
using System.Threading.Tasks;

namespace MelteLio.Mobile.BravoTra
{
    /// <summary>
    /// Several handlers branch on whether the running instance is a TitleDetail or a Registration,
    /// so restore, theme switching, help images and auto-login behave differently per screen.
    /// </summary>
    public abstract class BaseFragmentActivity : FragmentActivity, IFactoryEnabled
    {
        private IServiceFactory factory;
        /// <summary>
        /// Screen density set in OnCreate; ConvertInPixels multiplies by it to turn dp into pixels.
        /// </summary>
        public float scale;
        private PopupWindow popupMenu;
     
        public Button buttonLoginLogout;
        private View buttonShowSettings;
        /// <summary>
        /// Starts true because the popup is closed before OnStart builds it.
        /// </summary>
        public bool clicked = true;
        /// <summary>
        /// Whether the help overlay should be showing; OnCreate restores it from the bundle so that
        /// OnStart can re-open the overlay after recreation.
        /// </summary>
        public bool helpShowed;
     
        public RelativeLayout rlHelp;
        /// <summary>
        /// Theme chosen on this screen, where -1 means none yet. OnSaveInstanceState stores it so
        /// that OnCreate can reapply it after Recreate.
        /// </summary>
        public int themeId = -1;
        /// <summary>
        /// Request code for the ChangeLanguage activity; OnActivityResult matches on it to recreate
        /// the screen.
        /// </summary>
        private int changeLanguageCode = 5;
        public bool language;
      
        private ImageView imageViewHelp;
        private DisplayMetrics metrics;
        private Type type;
        /// <summary>
        /// Display size in raw pixels, captured once in OnCreate.
        /// </summary>
        public float width, height;
        public Dialog dialogRestorePurchases;

        /// <summary>
        /// Receives local "Notification" broadcasts; registered in OnCreate and unregistered in
        /// OnDestroy.
        /// </summary>
        public NotificationReciever notificationReceiver;
        private LocalBroadcastManager broadcastManager;
        private IntentFilter intentFilter;
        private Dialog dialogNotification;

        #region Public properties
        /// <summary>
        /// If no factory was set through the protected setter, the first read falls back to the
        /// shared ServiceFactory.Instance.
        /// </summary>
        public IServiceFactory Factory
        {
            get
            {
                if (factory == null)
                    factory = ServiceFactory.Instance;
                return factory;
            }
            protected set { factory = value; }
        }

        /// <summary>
        /// True between OnResume and OnPause.
        /// </summary>
        public bool IsActive { get; protected set; }

        public PopupWindow PopUpMenuInstance
        {
            get { return popupMenu; }
            set { popupMenu = value; }
        }
        public View SettingsButton
        {
            get { return buttonShowSettings; }
            set { buttonShowSettings = value; }
        }
        /// <summary>
        /// True means the popup is currently closed and the next toggle will open it.
        /// </summary>
        public bool IsMenuClosed { get { return clicked; } }
        /// <summary>
        /// Starts false from the constructor; ShowDialog sets it when an IssuePublished
        /// notification arrives.
        /// </summary>
        protected bool NeedRefresh { get; set; }

        #endregion

        public BaseFragmentActivity()
            : base()
        {
            NeedRefresh = false;
        }
      
        #region Helpers

        /// <summary>
        /// Reads the top edge of the window's visible display frame, which is the pixel height
        /// covered above it by the status bar.
        /// </summary>
        protected int StatusBarHeight
        {
            get
            {
                Rect rectangle = new Rect();
                this.Window.DecorView.GetWindowVisibleDisplayFrame(rectangle);
                return rectangle.Top;
            }
        }

        #endregion
      
        public virtual void OnServiceError(object sender, ServiceErrorEventArgs e)
        {
            // Logs through the factory field rather than the property; OnCreate has already read
            // Factory, which fills that field.
            factory.Loger.LogException("SERVICE_EXCEPTION", e.Error, 
                true, null);
        }

        #region Lifecycle
        protected override void OnPause()
        {
            base.OnPause();
            this.IsActive = false;
            // Unsubscribed here and resubscribed in OnResume so only the activity in the
            // foreground reacts to network changes and service errors.
            ServiceFactory.Instance.NetworkStateListener.OnNetworkStateChanged -= OnNetworkStateChanged;
            ServiceErrorListener.Instance.OnServiceError -= OnServiceError;
        }

        protected override void OnResume()
        {
            base.OnResume();
            this.IsActive = true;
            ServiceFactory.Instance.NetworkStateListener.OnNetworkStateChanged += OnNetworkStateChanged;
            // Removing the handler before adding it keeps a single subscription, even though
            // OnCreate has already attached it.
            ServiceErrorListener.Instance.OnServiceError -= OnServiceError;
            ServiceErrorListener.Instance.OnServiceError += OnServiceError;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            
            // Pairs with the RegisterReceiver call in OnCreate.
            broadcastManager.UnregisterReceiver(notificationReceiver);
        }

        protected override void OnCreate(Bundle bundle)
        {          
            base.OnCreate(bundle);
            // A theme chosen earlier on any screen is held in State.themeId and applied before
            // anything else is built.
            if (State.themeId != -1)
                SetTheme(State.themeId);
            
            // A theme saved in this activity's own bundle wins: it is applied to the application
            // and the activity, then copied to State so later screens pick it up. Example: after
            // buttonThemeChange_Click sets DarkTheme and calls Recreate, the bundle carries
            // DarkTheme's id and this branch applies it.
            if (bundle != null && bundle.GetInt("ThemeId", -1) != -1)
            {
                themeId = bundle.GetInt("ThemeId");
                Application.SetTheme(themeId);
                SetTheme(themeId);

                State.themeId = themeId;
                helpShowed = bundle.GetBoolean("helpShowed", false);
            }

            TorritixConfiguration config = Factory.Configuration.GetConfig();

            ServiceErrorListener.Instance.OnServiceError += OnServiceError;

            // Notifications reach the activity through a LocalBroadcastManager receiver that
            // filters on the "Notification" action and routes to PushNotificationReceived.
            notificationReceiver = new NotificationReciever();
            notificationReceiver.Receive +=PushNotificationReceived;
            broadcastManager = LocalBroadcastManager.GetInstance(this);
            intentFilter = new IntentFilter();
            intentFilter.AddAction("Notification");
            broadcastManager.RegisterReceiver(notificationReceiver, intentFilter);

            // Density is 1.0 on mdpi screens and 2.0 on xhdpi screens; ConvertInPixels depends on
            // it being set here.
            scale = Resources.DisplayMetrics.Density;

            if (bundle != null)
            {
                helpShowed = bundle.GetBoolean("helpShowed", false);
            }

            // Kept so that OnConfigurationChanged can tell whether this is a Registration screen.
            type = GetType(); 

            // Copies the default display size in pixels into width and height, then releases the
            // metrics object.
            metrics = new Android.Util.DisplayMetrics();
            this.WindowManager.DefaultDisplay.GetMetrics(metrics);
            width = metrics.WidthPixels;
            height = metrics.HeightPixels;
            metrics.Dispose();
        }

        /// <summary>
        /// Reads the MessageType, Value and MessageText extras from a "Notification" intent and
        /// hands them to ShowDialog; the intent must carry an extras bundle.
        /// </summary>
        protected virtual void PushNotificationReceived(Context context, Intent intent)
        {
            if (intent.Action == "Notification")
            {
                string messageType = intent.Extras.GetString("MessageType");
                string value = intent.Extras.GetString("Value");
                string messageText = intent.Extras.GetString("MessageText");

                ShowDialog(messageType, value, messageText);
            }
        }

        /// <summary>
        /// Shows a notification dialog in one of three ways. With a non-empty value it loads the
        /// issue with that numeric id in the background and describes it. With an empty value and
        /// the PublisherMessage type it shows messageText directly. In every other case the dialog
        /// is built but not shown.
        /// </summary>
        public void ShowDialog(string messageType, string value, string messageText)
        {
            // Dismissing any dialog still on screen keeps at most one notification dialog visible;
            // the field then points at the new one.
            if (dialogNotification != null && dialogNotification.IsShowing)
            {
                dialogNotification.Dismiss();
            }
            dialogNotification = new Dialog(this, Android.Resource.Style.ThemeTranslucent);
            dialogNotification.SetContentView(Resource.Layout.NewPushNotification);
            dialogNotification.Window.SetBackgroundDrawable(new ColorDrawable(Android.Graphics.Color.Transparent));


            TextView textViewTitle = (TextView)dialogNotification.FindViewById(Resource.Id.dialog_title_text);
            TextView textViewMessageText = (TextView)dialogNotification.FindViewById(Resource.Id.dialog_message_text);
            Button btnOk = (Button)dialogNotification.FindViewById(Resource.Id.dialog_ok);
            btnOk.Click += delegate
            { 
                dialogNotification.Dismiss(); 
            };

            // The title is always the configured application title, whatever the message type.
            textViewTitle.Text = Factory.Configuration.GetConfig().ApplicationTitle;

            if (messageType == "IssuePublished")
            {
                NeedRefresh = true;
            }

            if (!string.IsNullOrEmpty(value))
            {
                // The issue lookup runs on a thread-pool task. On a Registration screen, an
                // auto-login as this device is first posted to the UI thread, and the lookup does
                // not wait for it.
                Task.Factory.StartNew(() =>
                    {
                        RunOnUiThread(() =>
                        {
                            if (this is Registration)
                            {
                                Factory.Users.AutoLogin(new PhoneIdentification
                                {
                                    Id = Factory.Device.DeviceId,
                                    PlatformType = Factory.Device.PlatformType
                                });
                            }
                        });
                        // value must parse as an integer. Otherwise Int32.Parse throws, the task
                        // faults, and reading r.Result in the continuation throws, so no dialog is
                        // shown.
                        return Factory.Issues.ById(Int32.Parse(value));
                    }).ContinueWith((r) =>
                    {
                        Issue issue = r.Result;

                        // The publication lookup also runs off the UI thread, inside the
                        // continuation; only the text update and Show are posted back to it.
                        Publication publication = Factory.Publications.ById(issue.PublicationId);
                        RunOnUiThread(() =>
                            {
                                if (messageType == "IssuePublished")
                                {
                                    // Example: for a publication titled Weekly and an issue titled
                                    // Spring, the text is Weekly, the new-issue string, a blank
                                    // line, the with-title string, Spring, then the
                                    // is-now-available string.
                                    textViewMessageText.Text = publication.Title + "\n" + this.Resources.GetString(Resource.String.new_issue_available) + "\n\n" + this.Resources.GetString(Resource.String.with_title) + " " + issue.Title + " " + this.Resources.GetString(Resource.String.is_now_available);
                                }
                                else
                                {
                                    textViewMessageText.Text = this.Resources.GetString(Resource.String.message_from) + messageText;
                                }
                                dialogNotification.Show();
                            });
                    });
            }
            else if(messageType == "PublisherMessage")
            {
                // Publisher messages with no value skip the lookup and show the raw text.
                textViewMessageText.Text = messageText;
                dialogNotification.Show();
            }
        }


        /// <summary>
        /// Reports a network status change through UIHelpers; derived activities may override it.
        /// </summary>
        protected virtual void OnNetworkStateChanged(object sender, NetworkStateChangedEventArgs args)
        {
            UIHelpers.DisplayNetworkStatusChange(this, args);
        }

        protected override void OnStart()
        {
            // Layouts without a buttonShowSettings view get no popup menu, and the whole menu
            // setup below is skipped.
            buttonShowSettings = FindViewById<ImageButton>(Resource.Id.buttonShowSettings);

            if (buttonShowSettings != null)
            {
                // Detaching before attaching keeps a single click handler when OnStart runs again
                // after the activity was stopped.
                buttonShowSettings.Click -= buttonShowSettings_Click;
                buttonShowSettings.Click += buttonShowSettings_Click;

                // The popup and its button wiring are built only once per activity instance, so
                // later OnStart calls reuse them.
                if (popupMenu == null)
                {
                    LayoutInflater layoutInflater = (LayoutInflater)GetSystemService(LayoutInflaterService);
                    View popUpView = layoutInflater.Inflate(Resource.Layout.popup_element, null);
                    // Width is 250 dp converted to pixels, for example 500 px at density 2.0.
                    // Height wraps the content, and the window is not focusable.
                    popupMenu = new PopupWindow(popUpView, ConvertInPixels(250), ViewGroup.LayoutParams.WrapContent, false);

                    Button buttonSettings = popUpView.FindViewById<Button>(Resource.Id.buttonSettings);
                    Button buttonHelp = popUpView.FindViewById<Button>(Resource.Id.buttonHelp);
                    Button buttonRestore = popUpView.FindViewById<Button>(Resource.Id.buttonRestore);
                    Button buttonChangeTheme = popUpView.FindViewById<Button>(Resource.Id.buttonChangeTheme);

                    Button buttonChangeLanguage = popUpView.FindViewById<Button>(Resource.Id.changeLanguage);

                    buttonLoginLogout = popUpView.FindViewById<Button>(Resource.Id.buttonLoginLogout);

                    // The help overlay belongs to the activity layout, not the popup, and rlHelp
                    // is only looked up when the settings button exists.
                    rlHelp = FindViewById<RelativeLayout>(Resource.Id.rlHelp);


                    buttonLoginLogout = popUpView.FindViewById<Button>(Resource.Id.buttonLoginLogout);

                    buttonSettings.Click += buttonSettings_Click;
                    buttonHelp.Click += buttonHelp_Click;
                    buttonChangeTheme.Click += buttonThemeChange_Click;
                    buttonChangeLanguage.Click += ChangeLanguageClick;
                    // Restore is offered only on TitleDetail, and there only when the app has
                    // products and the user has paid items; otherwise the button is removed from
                    // the layout.
                    if (this is TitleDetail)
                    {

                        List<Product> prods = Factory.Products.ForApp();
                        if (prods.Count > 0 && Factory.Purchases.HasPaidItems())
                        {
                            buttonRestore.Click += buttonRestorePurchases_Click;
                        }
                        else
                        {
                            buttonRestore.Visibility = ViewStates.Gone;
                        }

                    }
                    else
                    {
                        buttonRestore.Visibility = ViewStates.Gone;
                    }

                    rlHelp.Click += rlHelp_Click;

                    TorritixConfiguration config = Factory.Configuration.GetConfig();

                    // The login/logout entry appears only when the configuration uses no
                    // authentication provider.
                    if (config.Authentication == AuthProviders.None)
                    {
                        buttonLoginLogout.Click += buttonLoginLogout_Click;
                    }
                    else
                        buttonLoginLogout.Visibility = ViewStates.Gone;

                    // Re-opens the help overlay after recreation when the saved state said it was
                    // showing.
                    if (helpShowed)
                    {
                        SetHelpScreenImage();
                        rlHelp.Visibility = ViewStates.Visible;
                    }
                }
            }

            base.OnStart();
        }

        private void ChangeLanguageClick(object sender, EventArgs e)
        {
            // Opens ChangeLanguage expecting a result, then closes the popup; OnActivityResult
            // recreates the screen when it returns.
            Intent intent = new Intent(this, typeof(ChangeLanguage));
            StartActivityForResult(intent, changeLanguageCode);

            TogglePopupMenu();
        }

        /// <summary>
        /// Tapping the overlay hides it and clears helpShowed.
        /// </summary>
        private void rlHelp_Click(object sender, EventArgs e)
        {
            rlHelp.Visibility = ViewStates.Gone;
            helpShowed = false;
        }

        /// <summary>
        /// Both branches open LoginReg and finish this screen. A Torritix user is first logged out
        /// and auto-logged in as the device in the background.
        /// </summary>
        private void buttonLoginLogout_Click(object sender, EventArgs e)
        {
            // The provider string is compared with the AuthProviders enum name.
            string provider = Factory.Users.GetUser().Provider;
            if (provider == AuthProviders.torritix.ToString())
            {
                // Logout and device auto-login run in the background, and the screen switches to
                // LoginReg without waiting for them.
                Task.Factory.StartNew(() =>
                {
                    Factory.Users.LogoutUser(Factory.Users.GetUser(), true);
                    
                    Factory.Users.AutoLogin(Factory.Device.PhoneIdentification);
                });
                buttonLoginLogout.Text = "  Login";
                Intent intent = new Intent(this, typeof(LoginReg));
                intent.PutExtra("Purchase", "purchase");
                intent.PutExtra("LoginRegister", "loginRegister");
                StartActivity(intent);
                Finish();
            }
            else
            {
                Intent intent = new Intent(this, typeof(LoginReg));
                intent.PutExtra("Purchase", "purchase");
                intent.PutExtra("LoginRegister", "loginRegister");
                StartActivity(intent);
                Finish();
            }
        }

        /// <summary>
        /// Toggles the overlay, then closes the popup and marks it closed.
        /// </summary>
        private void buttonHelp_Click(object sender, EventArgs e)
        {
            if (rlHelp.Visibility == ViewStates.Gone)
            {
                SetHelpScreenImage();
                rlHelp.Visibility = ViewStates.Visible;
            }
            else
            {
                rlHelp.Visibility = ViewStates.Gone;
            }

            popupMenu.Dismiss();
            clicked = true;

            helpShowed = !helpShowed;
        }

        private void buttonSettings_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(SettingsActivity));
            StartActivity(intent);
            popupMenu.Dismiss();
            clicked = true;
        }

        /// <summary>
        /// When online, shows a full-screen translucent dialog with a wait message and a spinner
        /// before the restore starts.
        /// </summary>
        private void buttonRestorePurchases_Click(object sender, EventArgs e)
        {
            if (Factory.Reachability.IsOnline)
            {
                dialogRestorePurchases = new Dialog(this, Android.Resource.Style.ThemeTranslucent);
                dialogRestorePurchases.Window.SetContentView(Resource.Layout.restore_purchase_content);
                dialogRestorePurchases.Window.SetBackgroundDrawable(new ColorDrawable(Android.Graphics.Color.Transparent));

                RelativeLayout rootLayout = dialogRestorePurchases.Window.FindViewById<RelativeLayout>(Resource.Id.relativeLayout1);
                RelativeLayout contentLayout = dialogRestorePurchases.Window.FindViewById<RelativeLayout>(Resource.Id.progressBarCircularContainer);

                dialogRestorePurchases.Window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);

                TextView textView = new TextView(this);
                textView.Text = this.Resources.GetString(Resource.String.restore_purchases_wait);
                textView.TextSize = 18;
                RelativeLayout.LayoutParams textParams = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.WrapContent, RelativeLayout.LayoutParams.WrapContent);
                textParams.AddRule(LayoutRules.CenterHorizontal);
                textView.LayoutParameters = textParams;

                ProgressBar progressBar = new ProgressBar(this);
                RelativeLayout.LayoutParams layoutParams = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.WrapContent, RelativeLayout.LayoutParams.WrapContent);
                layoutParams.AddRule(LayoutRules.Below, textView.Id);
                layoutParams.AddRule(LayoutRules.CenterHorizontal);
                layoutParams.TopMargin = 50;

                progressBar.LayoutParameters = layoutParams;
                progressBar.Animate();

                contentLayout.AddView(textView);
                contentLayout.AddView(progressBar);

                
                dialogRestorePurchases.Show();
            }

            // Only TitleDetail sets itself as the in-app purchase manager and hooks the restore
            // callbacks. RestorePastPurchases then runs on a background task, and the result
            // arrives in OnRestoreComplete or OnRestoreError.
            if (this is TitleDetail)
            {
                factory.Purchases.SetInAppPurchaseManager(this as TitleDetail);
                factory.Purchases.OnRestoreComplete += OnRestoreComplete;
                factory.Purchases.OnRestoreError += OnRestoreError;

                Task.Factory.StartNew(() =>
                {
                    factory.Purchases.RestorePastPurchases();
                });
            }
            popupMenu.Dismiss();
            clicked = true;
        }

        /// <summary>
        /// Both callbacks detach both handlers, so a finished restore leaves no subscription behind
        /// and the next click subscribes afresh.
        /// </summary>
        private void OnRestoreError(List<string> messages, string status)
        {
            Factory.Purchases.OnRestoreComplete -= OnRestoreComplete;
            factory.Purchases.OnRestoreError -= OnRestoreError;
            if (dialogRestorePurchases != null)
                dialogRestorePurchases.Hide();

            Toast.MakeText(this, this.Resources.GetString(Resource.String.restore_purchase_failed), ToastLength.Long).Show();

            // The failure messages are joined with commas into one exception for the RESTORE_FAIL
            // log entry; for example, the messages a and b become a,b.
            factory.Loger.LogException("RESTORE_FAIL", new System.Exception(string.Join(",", messages)),
                true, null);
        }

        /// <summary>
        /// The cast to TitleDetail holds because these handlers are only subscribed on a
        /// TitleDetail. It reloads the grid at the pager's current page.
        /// </summary>
        public void OnRestoreComplete(List<string> messages, string status)
        {
            var a = this;
            Factory.Purchases.OnRestoreComplete -= OnRestoreComplete;
            factory.Purchases.OnRestoreError -= OnRestoreError;
            ((TitleDetail)a).LoadGridView(((TitleDetail)this).pager.CurrentItem);
            if (dialogRestorePurchases != null)
                dialogRestorePurchases.Hide();
            Toast.MakeText(this, this.Resources.GetString(Resource.String.cancel_purchase_succed), ToastLength.Long).Show();
        }

        /// <summary>
        /// Only TitleDetail switches theme. An unset themeId is taken from State, or else from the
        /// manifest's application theme. It then flips between DarkTheme and LightTheme, and
        /// Recreate lets OnSaveInstanceState and OnCreate apply the new value.
        /// </summary>
        private void buttonThemeChange_Click(object sender, EventArgs e)
        {
            if (this is TitleDetail)
            {
                if (themeId == -1)
                {
                    ApplicationInfo app;
                    if (State.themeId != -1)
                        themeId = State.themeId;
                    else{
                        app = this.PackageManager.GetApplicationInfo(this.PackageName, PackageInfoFlags.MetaData);
                        themeId = app.Theme;
                    }
                }

                if (themeId == Resource.Style.DarkTheme)
                    themeId = Resource.Style.LightTheme;
                else
                    themeId = Resource.Style.DarkTheme;

                this.Recreate();
            }

        }

        private void buttonShowSettings_Click(object sender, EventArgs e)
        {
            TogglePopupMenu();
        }

        /// <summary>
        /// When clicked is true the popup is closed, so it drops down under the settings button,
        /// and the login button reads logout unless the user is an autologin user. Otherwise the
        /// popup is dismissed. The flag flips either way.
        /// </summary>
        public void TogglePopupMenu()
        {
            if (clicked)
            {
                popupMenu.ShowAsDropDown(buttonShowSettings, 0, 0);

                if(buttonLoginLogout != null)
                {
                    if(Factory.Users.GetUser().Provider != AuthProviders.autologin.ToString())
                        buttonLoginLogout.Text = this.Resources.GetString(Resource.String.logout);
                }
            }
            else
            {
                popupMenu.Dismiss();
            }
            clicked = !clicked;
        }

        /// <summary>
        /// Closes the popup only when it is open, keeping clicked in step.
        /// </summary>
        public void HidePopUpMenu()
        {
            if (!clicked)
            {
                popupMenu.Dismiss();
                clicked = !clicked;
            }
        }

        /// <summary>
        /// Converts dp to pixels, rounding to the nearest whole pixel. For example, 250 at density
        /// 1.5 gives 375.5, which truncates to 375; at density 0.75 it gives 188.
        /// </summary>
        public int ConvertInPixels(int value)
        {
            return (int)(value * scale + 0.5f);
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            if (rlHelp != null)
            {
                // Saves whether the overlay is actually on screen, rather than the helpShowed
                // flag.
                outState.PutBoolean("helpShowed", rlHelp.IsShown);
            }
            // Writes -1 when no theme was chosen, and OnCreate ignores that value.
            outState.PutInt("ThemeId", themeId);
        }

        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            // While the overlay is visible, reloads the help image for the new configuration,
            // except on a Registration screen.
            if (type != typeof(Registration) && rlHelp.Visibility == ViewStates.Visible)
            {
                    SetHelpScreenImage();
               
            }

            // Assigning the current locale back to itself runs the CurrentLocale setter again
            // after the configuration change.
            string currentLocale = Factory.ApplicationLocale.CurrentLocale;
            Factory.ApplicationLocale.CurrentLocale = currentLocale; 
        }

        /// <summary>
        /// Only TitleDetail has a help screen here; it is asked for help screen 0.
        /// </summary>
        public void SetHelpScreenImage()
        {
            if (this is TitleDetail)
            {
                ((TitleDetail)this).SetHelpScreen(0);
            }
        }

        protected override void OnActivityResult(int requestCode,
           Result resultCode,
           Intent data)
        {

            base.OnActivityResult(requestCode,
               resultCode, data);

            // Any return from ChangeLanguage, whatever the result code, recreates the screen so
            // its resources are reloaded.
            if (requestCode.Equals(changeLanguageCode))
            {
                this.Recreate();
            }
        }
        #endregion
    }
}
