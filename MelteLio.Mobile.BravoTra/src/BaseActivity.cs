/*
 * Base activity for the app's screens: it applies the saved theme, listens for service errors,
 * network changes and local "Notification" broadcasts, and gives each screen a settings popup
 * menu. OnCreate sets up the theme, the event subscriptions and the broadcast receiver; the
 * receiver passes each message to ShowDialog. OnStart builds the popup once, and its buttons drive
 * the help overlay, settings, theme and language changes, and login/logout. OnPause and OnResume
 * detach and reattach the event handlers, and OnDestroy unregisters the receiver. Theme and
 * language changes work by calling Recreate, and the theme survives it through the saved "ThemeId"
 * value.
 */
using System;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Net;
using System.Threading.Tasks;
using Android.OS;
using Android.Widget;
using Android.Views;
using ValvoLin.Utilities;
using Android.Util;
using Android.App;
using Android.Support.V4.Content;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Services;
using Torritix.PrintStand.Mobile.Services.Utils;
using MelteLio.Mobile.BravoTra.Utils;
using MelteLio.Mobile.BravoTra.Activities;
using MelteLio.Mobile.BravoTra.Activities.NewUI;

namespace MelteLio.Mobile.BravoTra
{
	[Activity(Label = "BaseActivity")]
	public abstract class BaseActivity : Activity, IFactoryEnabled
	{
		/// <summary>
		/// Fetched on first use in GetNetworkInfo and then reused.
		/// </summary>
		ConnectivityManager connectivityManager;

		/// <summary>
		/// True means the popup is hidden and the next toggle shows it; buttons that dismiss the
		/// popup set it back to true.
		/// </summary>
		public bool clicked = true;
		/// <summary>
		/// -1 means this instance has not picked a theme yet; it is saved in OnSaveInstanceState so
		/// a Recreate can restore it.
		/// </summary>
		public int themeId = -1;
		/// <summary>
		/// Request code that OnActivityResult uses to recognise the return from ChangeLanguage.
		/// </summary>
		int changeLanguageCode = 5;
		public PopupWindow popupMenu;
		public Button buttonLoginLogout;
		ImageButton buttonShowSettings;
		public bool helpShowed = false;
		public RelativeLayout rlHelp;

		private IServiceFactory factory;
		/// <summary>
		/// Falls back to ServiceFactory.Instance when no factory was set; subclasses may replace it
		/// through the protected setter.
		/// </summary>
		public IServiceFactory Factory
		{
			get
			{
				if (this.factory == null) this.factory = ServiceFactory.Instance;
				return this.factory;
			}
			protected set
			{
				this.factory = value;
			}
		}

		float scale;
		ImageView imageViewHelp;
		DisplayMetrics metrics;
		Type type;

		public bool IsActive
		{
			get;
			protected set;
		}

		public float width, height;
		public Dialog dialogRestorePurchases;
		public NotificationReciever notificationReceiver;
		LocalBroadcastManager broadcastManager;
		IntentFilter intentFilter;
		Dialog dialogNotification;

		/// <summary>
		/// The visible display frame starts below the status bar, so its top edge is the bar's
		/// height in pixels.
		/// </summary>
		protected int StatusBarHeight
		{
			get
			{
				var frame = new Rect();
				this.Window.DecorView.GetWindowVisibleDisplayFrame(frame);
				return frame.Top;
			}
		}

		/// <summary>
		/// Empty hook that subclasses override; it is subscribed in OnCreate and OnResume.
		/// </summary>
		public virtual void OnServiceError(object sender, ServiceErrorEventArgs e)
		{

		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			// State.themeId is shared across activities, so a theme chosen on one screen carries
			// over to screens opened later.
			if (State.themeId != -1)
			{
				SetTheme(State.themeId);
			}

			// After a theme toggle, the saved ThemeId takes precedence and is written back to
			// State for later activities.
			if (bundle != null && bundle.GetInt("ThemeId", defaultValue: -1) != -1)
			{
				themeId = bundle.GetInt("ThemeId");
				this.ApplicationContext.SetTheme(themeId);
				SetTheme(themeId);
				State.themeId = themeId;
			}

			this.IsActive = true;

			var configuration = this.Factory.Configuration.GetConfig();

			ServiceErrorListener.Instance.OnServiceError += this.OnServiceError;

			// Every local broadcast with the "Notification" action is routed to Receive, and from
			// there to ShowDialog.
			notificationReceiver = new NotificationReciever ();
			notificationReceiver.Receive += Receive;
			broadcastManager = LocalBroadcastManager.GetInstance (this);
			intentFilter = new IntentFilter ();
			intentFilter.AddAction ("Notification");
			broadcastManager.RegisterReceiver (notificationReceiver, intentFilter);

			// SplashScreen gets no network-change handler here.
			if (!(this is SplashScreen))
			{
				Factory.NetworkStateListener.OnNetworkStateChanged += OnNetworkStateChanged; 
			}

			if(bundle != null)
			{
				helpShowed = bundle.GetBoolean("helpShowed");
			}

			// Density factor used by ConvertInPixels.
			scale = this.Resources.DisplayMetrics.Density;

			type = this.GetType();

			// Stores the default display's size in pixels in width and height.
			metrics = new DisplayMetrics();
			WindowManager.DefaultDisplay.GetMetrics(metrics);
			width = metrics.WidthPixels;
			height = metrics.HeightPixels;
			metrics.Dispose();
		}


		void Receive(Context context, Intent intent)
		{
			if (intent.Action == "Notification") {
				String messageType = intent.Extras.GetString ("MessageType");
				string value = intent.Extras.GetString ("Value");
				string messageText = intent.Extras.GetString ("MessageText");
				ShowDialog (messageType, value, messageText);
			}

		}

		/// <summary>
		/// Replaces any dialog already showing. If value is non-empty, a background task runs
		/// first: on LoginReg or Login it auto-logs in, and it then fetches issues for every
		/// configured title. The continuation looks up the issue with id value and its publication,
		/// then fills in the text and shows the dialog on the UI thread. If value is empty, only a
		/// "PublisherMessage" is shown; other message types build the dialog but never show it.
		/// </summary>
		public void ShowDialog(string messageType, string value, string messageText)
		{
			if (dialogNotification != null && dialogNotification.IsShowing) {
				dialogNotification.Dismiss ();
			}
			dialogNotification = new Dialog (this, Resource.Style.myDialog);
			dialogNotification.SetContentView (Resource.Layout.NotificationLayout);
			dialogNotification.Window.SetBackgroundDrawable (new ColorDrawable (Color.Transparent));
			TextView titleView = (TextView)dialogNotification.FindViewById(Resource.Id.textViewTitle);
			TextView textViewMessageText = (TextView)dialogNotification.FindViewById(Resource.Id.textViewMessageText);
			Button okButton = (Button)dialogNotification.FindViewById(Resource.Id.okButton);

			titleView.Text = Factory.Configuration.GetConfig().ApplicationTitle;

			if (!(String.IsNullOrEmpty (value))) {

				Task.Factory.StartNew (() => {
					if (this is LoginReg || this is Login)
					{
						var userService = Factory.Users;
						PhoneIdentification phoneIdentification = new PhoneIdentification();
						phoneIdentification.Id = Factory.Device.DeviceId;
						phoneIdentification.PlatformType = Factory.Device.PlatformType;
						userService.AutoLogin(phoneIdentification);
					}

					for (int i = 0; i < Factory.Configuration.GetConfig ().Titles.Count; i++) {
						var issues = Factory.Issues.GetIssuesForPublication (Factory.Configuration.GetConfig ().Titles [i], true);
					}

					return Factory.Configuration.GetConfig().Titles[0];

				}).ContinueWith(r => {
					// ContinueWith runs after the refresh task finishes, so this lookup by id can
					// see issues fetched just above.
					var issue = Factory.Issues.ById(value);
					var publication = Factory.Publications.ById(issue.PublicationId);
					// The continuation does not run on the UI thread, so view updates are posted
					// back to it.
					this.RunOnUiThread(() => {
						if (messageType == "IssuePublished") {
							textViewMessageText.Text = publication.Title + "\n" + this.Resources.GetString (Resource.String.newissue) + "\n\n"
							+ this.Resources.GetString (Resource.String.edition) + " " + issue.Title + " " + this.Resources.GetString (Resource.String.isavailable);
						} else {
							textViewMessageText.Text = Resources.GetString (Resource.String.mainmessage) + messageText;
						}
						dialogNotification.Show ();
					});
				});

			} else {

				if(messageType == "PublisherMessage") 
				{
					textViewMessageText.Text = messageText;
					dialogNotification.Show ();
				}

			}

			// Each new dialog gets its own handler, which dismisses that dialog.
			okButton.Click += delegate
			{
				dialogNotification.Dismiss ();
			};
		}


		/// <summary>
		/// Detaches the handlers so a paused screen gets no error or network callbacks.
		/// </summary>
		protected override void OnPause()
		{
			base.OnPause();
			this.IsActive = false;
			ServiceFactory.Instance.NetworkStateListener.OnNetworkStateChanged -= OnNetworkStateChanged; 
			ServiceErrorListener.Instance.OnServiceError -= this.OnServiceError;
		}

		protected override void OnResume()
		{
			base.OnResume();

			IsActive = true;
			// Removing before adding keeps each handler attached once across repeated resumes;
			// removing a handler that is not attached does nothing.
			ServiceFactory.Instance.NetworkStateListener.OnNetworkStateChanged -= OnNetworkStateChanged; 
			ServiceFactory.Instance.NetworkStateListener.OnNetworkStateChanged += OnNetworkStateChanged; 
			ServiceErrorListener.Instance.OnServiceError -= this.OnServiceError;
			ServiceErrorListener.Instance.OnServiceError += this.OnServiceError;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			// Pairs with the registration in OnCreate.
			broadcastManager.UnregisterReceiver (notificationReceiver);
		}
			
		/// <summary>
		/// Builds the popup at 250 dp, converted to pixels. rlHelp comes from the activity's own
		/// layout, not the popup's, so that layout must contain it. Login/logout is shown only when
		/// Authentication is None. Restore is hidden when there are no products and no paid items,
		/// or on TitleList.
		/// </summary>
		void CreatePopupMenu()
		{
			var configuration = this.Factory.Configuration.GetConfig();

			var products = Factory.Products.ForApp();

			LayoutInflater layoutInflater = (LayoutInflater)GetSystemService(Context.LayoutInflaterService);
			int popupWidth = 250;
			int resourceLayout = Resource.Layout.PopupLayout;

			LinearLayout viewGroup = (LinearLayout)layoutInflater.Inflate(resourceLayout, null);

			popupMenu = new PopupWindow(viewGroup, ConvertInPixels(popupWidth), ViewGroup.LayoutParams.WrapContent, false);

			var buttonLoginSignUp = viewGroup.FindViewById<Button>(Resource.Id.buttonSettings);
			buttonLoginSignUp.Click += this.buttonSettings_Click;

			var buttonHelp = viewGroup.FindViewById<Button>(Resource.Id.buttonHelp);
			buttonHelp.Click += this.buttonHelp_Click;

			rlHelp = this.FindViewById<RelativeLayout>(Resource.Id.rlHelp);
			rlHelp.Click += this.rlHelp_Click;

			var buttonThemeChange = viewGroup.FindViewById<Button>(Resource.Id.buttonThemeChange);
			buttonThemeChange.Click += this.buttonThemeChange_Click;

			var ChangeLanguageButton = viewGroup.FindViewById<Button>(Resource.Id.ChangeLanguageButton);
			ChangeLanguageButton.Click += ChangeLanguageClick;

			buttonLoginLogout = viewGroup.FindViewById<Button>(Resource.Id.buttonLoginLogout);
			buttonLoginLogout.Click += this.buttonLoginLogout_Click;
			buttonLoginLogout.Visibility = configuration.Authentication == AuthProviders.None ? ViewStates.Visible : ViewStates.Gone;

			var _restorePurchases = viewGroup.FindViewById<Button>(Resource.Id.restore);

			if ((products.Count == 0 && !Factory.Purchases.HasPaidItems()) || this is TitleList)
			{
				_restorePurchases.Visibility = ViewStates.Gone;
			}
		}

		/// <summary>
		/// Only activities whose layout has buttonShowSettings get the menu; the menu is built once
		/// per instance, and -= before += prevents a duplicate click handler when OnStart runs
		/// again.
		/// </summary>
		protected override void OnStart()
		{
			base.OnStart();

			buttonShowSettings = this.FindViewById<ImageButton>(Resource.Id.buttonShowSettings);
			if(buttonShowSettings != null)
			{
				buttonShowSettings.Click -= this.buttonShowSettings_Click;
				buttonShowSettings.Click += this.buttonShowSettings_Click;

				if(popupMenu == null)
				{
					CreatePopupMenu();
				}
			}
		}

		void rlHelp_Click (object sender, EventArgs e)
		{
			rlHelp.Visibility = ViewStates.Gone;
			helpShowed = false;
		}

		/// <summary>
		/// For a torritix user, logout and a fresh auto-login run in the background. In every case
		/// it opens LoginReg with the two extras and finishes this activity.
		/// </summary>
		void buttonLoginLogout_Click (object sender, EventArgs e)
		{
			var user = Factory.Users.GetUser ();

			var provider = user.Provider;

			// For a signed-in account, the logout and fresh auto-login run in the background while
			// the login screen opens straight away.
			if(provider == AuthProviders.torritix.ToString())
			{
				Task.Factory.StartNew(() => {

					Factory.Users.LogoutUser(Factory.Users.GetUser(), true);

					Factory.Users.AutoLogin(Factory.Device.PhoneIdentification);

				
				});


				// Set right away because the background logout may still be running.
				buttonLoginLogout.Text = "  Login";

			}
			var loginIntent = new Intent(this, typeof(LoginReg));
			
			loginIntent.PutExtra("Purchase", "purchase");
			loginIntent.PutExtra("LoginRegister", "loginRegister");
			
			this.StartActivity(loginIntent);
			Finish ();

		}

		/// <summary>
		/// Toggles the help overlay, loading its image before showing it; it also closes the popup
		/// and resets clicked so the next tap on the settings button opens the menu.
		/// </summary>
		void buttonHelp_Click (object sender, EventArgs e)
		{
			if(rlHelp.Visibility == ViewStates.Gone)
			{
				SetHelpScreenImage ();
				rlHelp.Visibility = ViewStates.Visible;
			}
			else
			{
				rlHelp.Visibility = ViewStates.Gone;
			}

			this.popupMenu.Dismiss();
			this.clicked = true;
			helpShowed = !helpShowed;
		}

		void buttonSettings_Click (object sender, EventArgs e)
		{
			Intent intent = new Intent(this, typeof(SettingsActivity));
			this.StartActivity(intent);
			this.popupMenu.Dismiss();
			this.clicked = true;
		}

		void buttonShowSettings_Click (object sender, EventArgs e)
		{
			this.TogglePopupMenu();
		}

		/// <summary>
		/// Shows the menu as a drop-down under buttonShowSettings; for users whose provider is not
		/// torritix it also relabels the login button.
		/// </summary>
		public void TogglePopupMenu()
		{
			if(this.clicked)
			{
				this.popupMenu.ShowAsDropDown(buttonShowSettings, 0, 0);

				if (Factory.Users.GetUser ().Provider != AuthProviders.torritix.ToString ()) {
					if (buttonLoginLogout != null)
						buttonLoginLogout.Text = this.Resources.GetString (Resource.String.loginsignup);
				} 

			}
			else
			{
				this.popupMenu.Dismiss();
			}
			this.clicked = !this.clicked;
		}

		/// <summary>
		/// Resolves the current theme from this instance, then from State, then from the manifest's
		/// application theme, and flips Light to Dark or anything else to Light. Example: a
		/// manifest DarkTheme becomes LightTheme. Recreate then saves themeId, and OnCreate applies
		/// it.
		/// </summary>
		void buttonThemeChange_Click (object sender, EventArgs e)
		{
			if (themeId == -1)
			{
				if (State.themeId != -1)
				{
					themeId = State.themeId;
				}
				else
				{
					themeId = this.PackageManager.GetApplicationInfo(this.PackageName, PackageInfoFlags.Gids).Theme;
				}
			}
			if (themeId == Resource.Style.LightTheme)
			{
				themeId = Resource.Style.DarkTheme;
			}
			else
			{
				themeId = Resource.Style.LightTheme;
			}

			Recreate();
		}

		/// <summary>
		/// OnActivityResult recreates the activity when this request returns, whatever the result
		/// code.
		/// </summary>
		void ChangeLanguageClick(object sender, EventArgs e)
		{
			Intent intent = new Intent(this, typeof(ChangeLanguage));
			StartActivityForResult(intent, this.changeLanguageCode);
		}

		void OnNetworkStateChanged(object sender, NetworkStateChangedEventArgs args)
		{
			UIHelpers.DisplayNetworkStatusChange(this, args);
		}

		/// <summary>
		/// Converts dp to pixels, rounding to nearest: 250 dp at density 1.5 gives 375 + 0.5, which
		/// truncates to 375.
		/// </summary>
		public int ConvertInPixels(int value)
		{
			return (int)(value * this.scale + 0.5f);
		}

		public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
		{
			base.OnConfigurationChanged(newConfig);

			// Writes the current locale back through its setter after each configuration change.
			string language = this.Factory.ApplicationLocale.CurrentLocale;
			this.Factory.ApplicationLocale.CurrentLocale = language;
		}


		protected override void OnSaveInstanceState (Bundle outState)
		{
			base.OnSaveInstanceState (outState);
			// Read back in OnCreate when the activity is recreated.
			outState.PutInt("ThemeId", this.themeId);
		}

		public void  SetHelpScreenImage()
		{

			BaseActivity activity = this;

			// Runs a garbage collection before the subclass loads its help image; activities other
			// than TitleList and Bookmarks do nothing here.
			GC.Collect();

			if(activity is TitleList)
			{
				(activity as TitleList).SetHelpScreen();
			}
			else if(activity is Bookmarks)
			{
				(activity as Bookmarks).SetHelpScreen();
			}
		}

		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);

			if (requestCode.Equals(this.changeLanguageCode))
			{
				Recreate();
			}
		}

		/// <summary>
		/// Wifi maps to the Wifi network type and any other value to Mobile. The result is
		/// Connected, then Connecting, otherwise Disconnected.
		/// </summary>
		protected ConnectionStatus GetNetworkInfo(NetworkConnectionType connectionType)
		{
			if (connectivityManager == null)
			{
				connectivityManager = (ConnectivityManager)this.GetSystemService(Context.ConnectivityService);
			}
			var info = connectivityManager.GetNetworkInfo(connectionType == NetworkConnectionType.Wifi ? Android.Net.ConnectivityType.Wifi : Android.Net.ConnectivityType.Mobile);
			// A device without this network type (e.g. no mobile radio) has no info for it.
			if (info == null) return ConnectionStatus.Disconnected;

			if (info.IsConnected) return ConnectionStatus.Connected;
			if (info.IsConnectedOrConnecting) return ConnectionStatus.Connecting;

			return ConnectionStatus.Disconnected;
		}

		/// <summary>
		/// A connection that is still being set up also counts as being on Wifi.
		/// </summary>
		protected virtual bool IsConnectedOnWifi()
		{
			var status = this.GetNetworkInfo(NetworkConnectionType.Wifi);
			return status != ConnectionStatus.Disconnected;
		}

		/// <summary>
		/// True unless both Wifi and mobile report Disconnected, so Connecting on either counts as
		/// connected.
		/// </summary>
		protected virtual bool IsConnectedToNetwork()
		{
			var wifiState = this.GetNetworkInfo(NetworkConnectionType.Wifi);
			var mobileState = this.GetNetworkInfo(NetworkConnectionType.Carrier);

			return !(wifiState == ConnectionStatus.Disconnected && mobileState == ConnectionStatus.Disconnected);
		}
	}
}
