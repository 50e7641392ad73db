/*
 * Provides a dot-style page indicator and a table-of-contents list (adapter plus fragment) built
 * on a TableOfContentsViewModel, and a base activity that handles theme switching, the settings
 * popup menu, help overlay, push-style notification dialogs and network status messages.
 * TocFragment binds a TableOfContentsAdapter to the model's TocList. The adapter styles the row
 * whose id equals SelectedToc and tags it "selected", and the fragment finds that tag on click to
 * restyle the old and new rows. In the activity, OnCreate applies a theme from State or the saved
 * bundle and registers receivers and listeners, OnPause and OnResume detach and reattach them, and
 * OnStart builds the popup menu once. A theme change stores themeId and calls Recreate, and
 * OnSaveInstanceState writes it back as "ThemeId" for the next OnCreate.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Net;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Services;
using Torritix.PrintStand.Mobile.Services.Utils;
using Torritix.PrintStand.Mobile.ViewModels;
using MelteLio.Mobile.BravoTra.Activities;
using MelteLio.Mobile.BravoTra.Utils;
using ValvoLin.Utilities;
using ValvoLin.Utilities.Services;

namespace MelteLio.Mobile.BravoTra
{
	/// <summary>
	/// Draws one bold "." TextView per page into the given LinearLayout and colours the one at
	/// SelectedItem; SelectedItem may be set before or after TotalItems, since rebuilding reads the
	/// current selection.
	/// </summary>
	public class PageIndicator
	{ 
		private readonly Android.Graphics.Color selectedColor; 
		private readonly Android.Graphics.Color unselectedColor;
		private readonly int itemSize;
		private Context context;
		private LinearLayout layout;
		/// <summary>
		/// Index most recently assigned to SelectedItem, used to recolour that dot grey on the next
		/// assignment; starts at 0.
		/// </summary>
		private int previousItem;
		private int selectedItem;
		private int totalItems;
		List<TextView> items = new List<TextView> ();
		public List<TextView> Items {
			get { return this.items; }
		}

		public int SelectedItem
		{
			get
			{
				return selectedItem;
			}
			set
			{
				// The value is stored even when it is out of range, but dots are recoloured only
				// when it is below Items.Count; e.g. with 3 dots and previousItem 1, setting 2
				// greys dot 1 and colours dot 2.
				selectedItem = value;
				if (value < Items.Count)
				{
					if (previousItem < Items.Count)
					{ 
						Items [previousItem].SetTextColor (unselectedColor);
					}
					Items [value].SetTextColor (selectedColor);
				}
				previousItem = value;
			}
		}

		public int TotalItems
		{
			get { return totalItems; }
			set
			{
				totalItems = value;
				// The layout and Items are emptied together, so setting TotalItems again leaves
				// Items indexes matching the dots on screen.
				layout.RemoveAllViews ();
				Items.Clear ();
				for (int i = 0; i < totalItems; i++)
				{
					var item = new TextView (layout.Context);
					item.Text = ".";
					item.TextSize = itemSize;
					item.Typeface = Android.Graphics.Typeface.DefaultBold;
					// Picking the colour from SelectedItem here keeps a selection made before the
					// rebuild, e.g. SelectedItem 2 then TotalItems 5 colours the third dot.
					var color = i != SelectedItem ? unselectedColor : selectedColor; 
					item.SetTextColor (color);
					Items.Add (item);
					layout.AddView (item);
				}
			}
		}

		public PageIndicator(LinearLayout layout)
		{
			this.layout = layout;
			selectedColor = Android.Graphics.Color.ParseColor ("#F05924");
			unselectedColor = Android.Graphics.Color.ParseColor ("#999999");

			// Text size is 36 on tablets and 18 otherwise, converted by UIHelpers.ConvertInPixels
			// before being used as each dot's TextSize.
			int value = UIHelpers.IsTablet (layout.Context) ? 36 : 18;
			itemSize = UIHelpers.ConvertInPixels (value, layout.Context);
		}
	}

	/// <summary>
	/// Supplies table-of-contents rows from model.TocList and acts as the image loader's callback
	/// target, so thumbnails requested in LoadImage can be filled in later through UpdatedImage.
	/// </summary>
	public class TableOfContentsAdapter : BaseAdapter<TableOfContentsItem>, Android.Dialog.IImageUpdated
	{
		TableOfContentsViewModel model;
		LayoutInflater inflater;
		public Android.Views.View SelectedView { get; set; }
		Context context;
		/// <summary>
		/// Maps each thumbnail uri to the ImageView that last requested it; a second request for
		/// the same uri replaces the earlier view. Set to null in Dispose.
		/// </summary>
		Dictionary<System.Uri, ImageView> imagesContainer = new Dictionary <System.Uri, ImageView> ();

		public TableOfContentsAdapter(Context context, TableOfContentsViewModel model)
		{
			this.model = model;
			this.context = context;
			inflater = (LayoutInflater)context.GetSystemService (Context.LayoutInflaterService);
		}

		public override int Count {
			// A null TocList yields 0 rows instead of failing.
			get { return model.TocList == null ? 0 : model.TocList.Count; }
		}

		public override TableOfContentsItem this [int index] {
			get { return model.TocList [index]; }
		}

		public override long GetItemId (int position)
		{
			return position;
		}

		/// <summary>
		/// A new row is inflated on every call and convertView is not reused. Thumbnails load only
		/// outside dialog mode, and SelectedView ends up as the last row built whose element id
		/// equals SelectedToc.
		/// </summary>
		public override Android.Views.View GetView (int position, Android.Views.View convertView, ViewGroup parent)
		{
			var element = this [position];
			var view = convertView;
			// Dialog mode uses the tablet list-item layout; otherwise the regular one.
			var resourceId = model.ShowAsDialog ? Resource.Layout.TableOfContentTabletListItem : Resource.Layout.TableOfContentListItem;
			view = inflater.Inflate (resourceId, null);

			ApplyTextForView (view, element);
			ApplyStyleForView (view, element);

            if (!model.ShowAsDialog)
            {
				LoadImage(view, element.PageNumber);
            }
            if (this.model.SelectedToc == element.Id)
            {
                SelectedView = view;
            }
			return view;
		}

		/// <summary>
		/// Clears the uri map and purges the loader before dropping references; afterwards
		/// UpdatedImage sees a null map and does nothing.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			imagesContainer.Clear();
			imagesContainer = null;
			Android.Dialog.ImageLoader.Purge();
			inflater = null;
			context = null;
			model = null;
			base.Dispose (disposing);
		}

		/// <summary>
		/// Builds the thumbnail path for the page, records the view under that uri, then requests
		/// the image with this adapter as callback; a non-null drawable is shown at once, otherwise
		/// the view is left as is until UpdatedImage runs for the uri.
		/// </summary>
		public void LoadImage(Android.Views.View view, int pageNumber)
		{
			var ivHero = view.FindViewById<ImageView>(Resource.Id.ivHero);
			var url = model.Factory.Storage.GetIssueItemPath (model.Issue, IssueFileItemTypes.Thumbnail, pageNumber);
			// System.Uri needs an absolute URI here, so GetIssueItemPath must return one or this
			// constructor throws.
			var uri = new System.Uri (url);
			imagesContainer [uri] = ivHero;
			var defaultImage = Android.Dialog.ImageLoader.DefaultRequestImage (uri, this);

			if (defaultImage != null)
			{
				ivHero.SetImageDrawable (defaultImage);
			}
		}

		public void ApplyTextForView(Android.Views.View view, TableOfContentsItem element)
		{
			var tvPageNumber = view.FindViewById<TextView> (Resource.Id.tvPageNumber);
			var tvDescription = view.FindViewById<TextView> (Resource.Id.tvDescFirst);
			tvPageNumber.Text = element.PageNumber.ToString();
			tvDescription.Text = element.Title;
		}

		/// <summary>
		/// With a null element, or one that is not SelectedToc, the row gets the normal text
		/// colour, a transparent background and a light grey page-number box. Otherwise it gets the
		/// selected colours and the "selected" tag. The unselected branch leaves Tag untouched, so
		/// callers resetting a row clear it themselves.
		/// </summary>
		public void ApplyStyleForView(Android.Views.View view, TableOfContentsItem element = null)
		{
			var llTableOfContentItem = view.FindViewById<LinearLayout> (Resource.Id.llTableOfContentItem);
			var tvPageNumber = view.FindViewById<TextView> (Resource.Id.tvPageNumber);
			var tvDescription = view.FindViewById<TextView> (Resource.Id.tvDescFirst);
			var commonDivideColor = context.Resources.GetColor(Android.Resource.Color.Transparent);

			if (element == null || element.Id != model.SelectedToc)
			{
				llTableOfContentItem.SetBackgroundColor (commonDivideColor);
				var color = model.Style.TextColor.toAndroidColor();

				tvPageNumber.SetTextColor (color);
				tvPageNumber.SetBackgroundColor (Android.Graphics.Color.ParseColor ("#F2F2F2"));
				tvDescription.SetTextColor (color);
			}
			else
			{
				llTableOfContentItem.SetBackgroundColor (model.Style.SelectedBackgroundColor.toAndroidColor());
				var textColor = model.Style.SelectedTextColor.toAndroidColor();

				tvPageNumber.SetTextColor (textColor);
				tvPageNumber.SetBackgroundColor (commonDivideColor);
				tvDescription.SetTextColor (textColor);
				// TocFragment.GetSelectedItem looks for this tag among visible rows to find the
				// row to reset on the next click.
				view.Tag = "selected";
			}
		}

        public void UpdatedImage(System.Uri uri)
        {
            // Looks up the view waiting for this uri; uris not in the map, or calls after Dispose,
            // do nothing. The re-request passes no callback and sets whatever drawable it returns.
            ImageView cachedImage = imagesContainer != null && imagesContainer.ContainsKey(uri) ? imagesContainer[uri] : null;
            if (cachedImage != null)
            {
                cachedImage.SetImageDrawable(Android.Dialog.ImageLoader.DefaultRequestImage(uri, null));
            }
        }

    }


	/// <summary>
	/// Shows the table of contents in a ListView, moves the highlight on item clicks outside dialog
	/// mode, and sizes its container by device and orientation.
	/// </summary>
	public class TocFragment
		: Android.Support.V4.App.Fragment
	{
		#region Fields.
		// Model.
		public TableOfContentsViewModel Model { get; private set; }
		ListView lvTocList;

		private static EventHandler gh;


		// Constants.
		private int FRAGMENT_WIDTH = 400;

		#endregion Fields.

		#region Methods.

		/// <summary>
		/// An instance made this way has no Model; Create and the model constructor are the paths
		/// that set it, and OnCreateView reads Model.
		/// </summary>
		public TocFragment()
		{
		}

		public TocFragment(TableOfContentsViewModel model)
			: base()
		{
			Model = model;
		}

		public static TocFragment Create(TableOfContentsViewModel model)
		{
			return new TocFragment(model);
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}
		public override void OnResume()
		{
			base.OnResume();
		}

		/// <summary>
		/// lvTocList must be assigned before ApplyLayoutStyle, which styles its divider; inflating
		/// with attachToRoot false leaves attaching to the fragment manager.
		/// </summary>
		public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// Load the fragment
			var fragment = inflater.Inflate(Resource.Layout.Fragment_Table_Of_Contents_Layout, container, false);

			// Retrieve table of contents list.
			lvTocList = fragment.FindViewById<ListView>(Resource.Id.lvTocList);
			lvTocList.Adapter = new TableOfContentsAdapter(Activity, Model);
			List<TableOfContentsItem> tocItems = Model.TocList;
				

			if (!Model.ShowAsDialog)
            {
				// The click handler is attached only outside dialog mode, so a dialog-mode list
				// cannot change the selection.
				lvTocList.ItemClick += HandleItemClick;
            }

			// Apply layout style.
			ApplyLayoutStyle(fragment);
			DisableClickEvents(fragment);

			return fragment;
		}

		/// <summary>
		/// Attaching a Click handler makes the container clickable, so touches on its empty area
		/// are consumed by this no-op handler instead of reaching views behind the fragment.
		/// </summary>
		private void DisableClickEvents(View view)
		{
			LinearLayout parent = view.FindViewById<LinearLayout> (Resource.Id.llTocFragmentContainer);
			parent.Click += (sender, e) =>
			{
				return;
			};
		}

		private void ApplyLayoutStyle(View view)
		{
			// Set background for fragment.
			LinearLayout parent = view.FindViewById<LinearLayout>(Resource.Id.llTocFragmentContainer);
			parent.SetBackgroundColor(Model.Style.BackgroundColor.toAndroidColor());

			// Apply style for list view.
			lvTocList.Divider = new ColorDrawable(Model.Style.GridLineColor.toAndroidColor());
			// Divider is 1 dp converted to pixels.
			lvTocList.DividerHeight = UIHelpers.ConvertInPixels(1, Activity);
			AdjustMenuSize(view);
		}

		/// <summary>
		/// Uses this.View, which is null before OnCreateView; the private overload then returns
		/// without changing anything.
		/// </summary>
		public void AdjustMenuSize()
		{
			AdjustMenuSize(this.View);
		}

		private void AdjustMenuSize(View view)
		{
			if (view != null)
			{
				LinearLayout parent = view.FindViewById<LinearLayout>(Resource.Id.llTocFragmentContainer);
				if (parent != null)
				{
					int width = this.GetFragmentSize();
					// Width comes from GetFragmentSize; height always fills the parent.
					parent.LayoutParameters = new LinearLayout.LayoutParams(width, ViewGroup.LayoutParams.MatchParent);
				}
			}
		}

		/// <summary>
		/// Dialog mode returns MatchParent. Otherwise a phone in portrait gets the full display
		/// width in pixels (e.g. 1080 on a 1080-pixel-wide screen), while tablets, or any device in
		/// landscape, get 400 dp converted to pixels. Needs the fragment attached, since it reads
		/// Activity.
		/// </summary>
		public int GetFragmentSize()
		{
			// Retrieve screen orientation.
			Android.Content.Res.Orientation orientation = this.Activity.Resources.Configuration.Orientation;
			bool isLandscapePhoneOrientation = orientation == Android.Content.Res.Orientation.Landscape;

			// Retireve device is a tablet or not.
			bool isTablet = UIHelpers.IsTablet(Activity);

			// Retrieve width for the fragment.
			int commonWidth;
            if (Model.ShowAsDialog)
            {
                commonWidth = ViewGroup.LayoutParams.MatchParent;
            }
            else
            {
                // Despite its name, isLandscapePhoneOrientation is true for landscape on tablets
                // too; only a non-tablet in non-landscape gets the full width.
                commonWidth = ((!isTablet) && (!isLandscapePhoneOrientation)) ? Activity.WindowManager.DefaultDisplay.Width : UIHelpers.ConvertInPixels(FRAGMENT_WIDTH, Activity);
            } 
			return commonWidth;
		}	

		//Event for List item selection.
		void HandleItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{	
			// SelectedToc is updated first so the clicked row is styled as selected. The previous
			// row is found before the clicked row is tagged, so the search cannot return the new
			// row; if the same row is clicked twice it is reset, then styled as selected again.
			var adapter = lvTocList.Adapter as TableOfContentsAdapter;	
			Model.SelectedToc = Model.TocList[e.Position].Id;

			//clean style in prev item.
			var prevElement = GetSelectedItem();
			if (prevElement != null)
			{
				// With no element the row gets unselected colours; the background and tag are then
				// cleared here because that branch does not clear Tag.
				adapter.ApplyStyleForView(prevElement);
				prevElement.SetBackgroundColor(Resources.GetColor(Android.Resource.Color.Transparent));
				prevElement.Tag = null;
			}
			//change style in clicked item.
			adapter.ApplyStyleForView(e.View, 	Model.TocList[e.Position]);
		}

		/// <summary>
		/// Scans only rows currently attached to the ListView, so a selected row scrolled out of
		/// view is not found and nothing is reset.
		/// </summary>
		private View GetSelectedItem()
		{
			int count = lvTocList.ChildCount;
			for (int i = 0; i < count; i++)
			{
				View child = lvTocList.GetChildAt(i);
				if (child.Tag != null && child.Tag.ToString() == "selected")
				{
					return child;
				}
			}
			return null;
		}

		public void RefreshData()
		{
			// Needs OnCreateView to have set lvTocList. Rebuilt rows take their highlight from
			// SelectedToc again through GetView.
			var adapter = lvTocList.Adapter as TableOfContentsAdapter;
			if (adapter != null)
			{
				adapter.NotifyDataSetChanged();
			}
		}

		public override void OnDestroy()
		{
			// Unsubscribe for item click.
			if (lvTocList != null) { lvTocList.ItemClick -= HandleItemClick; }
			base.OnDestroy();
		}
		#endregion Methods.
	}

	/// <summary>
	/// Base for the app's activities: applies the saved theme, shows notification dialogs from
	/// local broadcasts, follows network and service errors while resumed, and drives the settings
	/// popup menu and help overlay.
	/// </summary>
	[Activity(Label = "BaseFragmentActivityV4")]
	public class BaseFragmentActivityV4 : FragmentActivity, IFactoryEnabled
	{
		/// <summary>
		/// True from OnCreate/OnResume until OnPause.
		/// </summary>
		public bool IsActive { get; protected set; }
		private ConnectivityManager connectivityManager;
		private IServiceFactory factory;
		/// <summary>
		/// Display density set in OnCreate and used by ConvertInPixels; it is 0 before OnCreate
		/// runs.
		/// </summary>
		private float scale;
		public PopupWindow popupMenu;
		public Button buttonLoginLogout;
		ImageButton buttonShowSettings;
		/// <summary>
		/// True means the next TogglePopupMenu shows the popup; false means it dismisses it.
		/// </summary>
		public bool clicked = true;
		/// <summary>
		/// -1 means no theme chosen in this instance; saved as "ThemeId" and ignored by OnCreate
		/// when still -1.
		/// </summary>
		public int themeId = -1;
		/// <summary>
		/// Request code for the ChangeLanguage activity, matched in OnActivityResult.
		/// </summary>
		private int changeLanguageCode = 5;
		public bool helpShowed = false;
		public RelativeLayout rlHelp;
		ImageView imageViewHelp;
		private DisplayMetrics metrics;
		private Type type;
		public float width;
		public float height;
		public Dialog dialogRestorePurchases;
		public NotificationReciever notificationReceiver;
		LocalBroadcastManager broadcastManager;
		IntentFilter intentFilter;

		/// <summary>
		/// Falls back to ServiceFactory.Instance on first access unless a subclass has set its own
		/// factory.
		/// </summary>
		public IServiceFactory Factory 
		{
			get 
			{
				if (factory == null)
				{
					factory = ServiceFactory.Instance;
				}
				return factory;
			}
			protected set
			{
				factory = value;
			}
		}

		protected int StatusBarHeight
		{
			get
			{
				var rectangle = new Rect();
				this.Window.DecorView.GetWindowVisibleDisplayFrame(rectangle);
				// The top of the window's visible frame, i.e. the space taken above it by the
				// status bar.
				return rectangle.Top;
			}
		}

		/// <summary>
		/// No-op hook for subclasses; subscribed to ServiceErrorListener while the activity is
		/// active.
		/// </summary>
		public virtual void OnServiceError(object sender, ServiceErrorEventArgs e)
		{ }

		protected override void OnCreate(Android.OS.Bundle bundle)
		{
			base.OnCreate(bundle);

			// A theme kept in State is applied first; a non-default ThemeId in the bundle, as
			// saved before Recreate, then overrides it and is copied back to State.
			if (State.themeId != -1)
			{
				SetTheme(State.themeId);
			}
			if (bundle != null)
			{
				if (bundle.GetInt("ThemeId", -1) != -1)
				{
					themeId = bundle.GetInt("ThemeId");
					ApplicationContext.SetTheme(themeId);
					this.SetTheme(themeId);
					State.themeId = themeId;
				}
			}

			IsActive = true;
			var config = Factory.Configuration.GetConfig();

			// Subscribe for ServiceError.
			ServiceErrorListener.Instance.OnServiceError += this.OnServiceError;

			// Create new Notification Receiver.
			notificationReceiver = new NotificationReciever ();
			notificationReceiver.Receive += Receive;

			// Create new Broadcast manager with Intent filter.
			broadcastManager = LocalBroadcastManager.GetInstance (this);
			intentFilter = new IntentFilter ();
			intentFilter.AddAction ("Notification");
			// The receiver only sees local broadcasts with the "Notification" action; OnDestroy
			// unregisters it.
			broadcastManager.RegisterReceiver (notificationReceiver, intentFilter);

			// Subscribe for event about changing network type.
			this.Factory.NetworkStateListener.OnNetworkStateChanged += this.OnNetworkStateChanged;

			// Restore previous state.
			if (bundle != null)
			{
				helpShowed = bundle.GetBoolean("helpShowed", false);
			}

			// Density, class type and display size in pixels are captured once per creation; a
			// rotation or other recreation recomputes them.
			scale = Resources.DisplayMetrics.Density;
			type = this.GetType();

			// Get display matrics.
			metrics = new DisplayMetrics();
			WindowManager.DefaultDisplay.GetMetrics(metrics);
			width = metrics.WidthPixels;
			height = metrics.HeightPixels;
			metrics.Dispose();
		}

		//Receive Action.
		void Receive(Context context, Intent intent)
		{
			// Check recieved action.
			if (intent.Action == "Notification")
			{
				// Handle notification action.
				var messageType = intent.Extras.GetString("MessageType");
				// Notification intents carry MessageType, Value and MessageText extras, which go
				// straight to ShowDialog; other actions are ignored.
				var value = intent.Extras.GetString("Value");
				var messageText = intent.Extras.GetString("MessageText");

				// Show notification dialog.
				ShowDialog(messageType, value, messageText);
			}
		}

		// Show notification dialog.
		public void ShowDialog(String messageType, String value, String messageText)
		{
			// With a non-empty value the issues of every configured title are loaded in the
			// background, then the issue and its publication are looked up and the dialog is shown
			// on the UI thread. With an empty value only a "PublisherMessage" shows the dialog,
			// and any other type builds it without showing it.
			Dialog dialogNotification = new Dialog(this, Resource.Style.Dialog_Fullscreen);
			dialogNotification.SetContentView(Resource.Layout.NotificationAlert);
			dialogNotification.Window.SetBackgroundDrawable(new ColorDrawable(Android.Graphics.Color.Transparent));

			// Add controls on view.
			TextView textViewAlertTitle = (TextView)dialogNotification.FindViewById(Resource.Id.textViewAlertTitle);
			TextView textViewMessageText = (TextView)dialogNotification.FindViewById(Resource.Id.textViewMessageText);
			Button buttonOk = (Button)dialogNotification.FindViewById(Resource.Id.buttonOk);
			textViewAlertTitle.Text = Factory.Configuration.GetConfig().ApplicationTitle;

			if (!string.IsNullOrEmpty(value))
			{
				Task.Factory.StartNew(() =>
					{
						// Get all issues for all publications.
						for (int i = 0; i < Factory.Configuration.GetConfig().Titles.Count; i++)
						{
							var title = Factory.Configuration.GetConfig().Titles[i];
							Factory.Issues.GetIssuesForPublication(title, true);
						}
						return Factory.Configuration.GetConfig().Titles[0];	
					}).ContinueWith((r) =>
						{
							// This continuation runs after the loop has loaded issues for every
							// title, so ById can find the issue; it does not run on the UI thread,
							// hence RunOnUiThread for the view changes.
							var issue = Factory.Issues.ById(value);
							var publication = Factory.Publications.ById(issue.PublicationId);
							RunOnUiThread(() =>
								{
									if (messageType == "IssuePublished")
									{
										// Produces the publication title, the newIssue text, a
										// blank line, then textFor, the issue title and
										// isNowAvailable separated by spaces.
										textViewMessageText.Text = 
											publication.Title
												+ "\n"
												+ Resources.GetString(Resource.String.newIssue)
												+ "\n\n"
												+ Resources.GetString(Resource.String.textFor)
												+ " " 
												+ issue.Title
												+ " "
												+ Resources.GetString(Resource.String.isNowAvailable);
									}
									else
									{
										textViewMessageText.Text = Resources.GetString(Resource.String.title)
												+ messageText;
									}
									dialogNotification.Show();
								});
						});	
			}
			else if (messageType == "PublisherMessage")
			{
				textViewMessageText.Text = messageText;
				dialogNotification.Show();
			}
			// Add OK button listener.
			buttonOk.Click += (sender, e) =>
				{
					dialogNotification.Dismiss();
				};
		}

		protected override void OnPause()
		{
			base.OnPause();
			// Detaching here keeps a paused activity from showing network or service-error
			// messages.
			IsActive = false;

			// Unsubscribe for service error.
			ServiceFactory.Instance.NetworkStateListener.OnNetworkStateChanged -= this.OnNetworkStateChanged;
			ServiceErrorListener.Instance.OnServiceError -= this.OnServiceError;
		}

		protected override void OnResume()
		{
			base.OnResume();
			IsActive = true;
			// Resubscribe for network state and service error.
			ServiceFactory.Instance.NetworkStateListener.OnNetworkStateChanged -= this.OnNetworkStateChanged;
			ServiceFactory.Instance.NetworkStateListener.OnNetworkStateChanged += this.OnNetworkStateChanged;
			ServiceErrorListener.Instance.OnServiceError -= this.OnServiceError;
			ServiceErrorListener.Instance.OnServiceError += this.OnServiceError;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			// Unregister reciever.
			broadcastManager.UnregisterReceiver(notificationReceiver);
		}

		/// <summary>
		/// Inflates the popup layout (a separate one for PublicationDetail) into a 250 dp-wide,
		/// non-focusable PopupWindow and wires its buttons. rlHelp is looked up in the activity's
		/// own layout, not the popup, so every activity reaching this must contain it.
		/// </summary>
		private void CreatePopupMenu()
		{
			var config = Factory.Configuration.GetConfig();

			var productsForApp = Factory.Products.ForApp();

			LayoutInflater layoutInflater = (LayoutInflater)GetSystemService(Context.LayoutInflaterService);

			int layoutId = this is Activities.PublicationDetail ? Resource.Layout.MenuPopUpOwnedIssue : Resource.Layout.MenuPopUp;
			View popupView = (LinearLayout)layoutInflater.Inflate(layoutId, null);

			// ConvertInPixels(250) at density 1.5 gives 250 * 1.5 + 0.5 = 375.5, truncated to 375
			// pixels.
			popupMenu = new PopupWindow(popupView, ConvertInPixels(250), ViewGroup.LayoutParams.WrapContent, false);

			// Set up button for settings activity.
			Button buttonSettings = popupView.FindViewById<Button>(Resource.Id.buttonSettings);
			buttonSettings.Click += buttonSettings_Click;

			// Set up button for help.
			Button buttonHelp = popupView.FindViewById<Button>(Resource.Id.buttonHelp);
			buttonHelp.Click += buttonHelp_Click;
			rlHelp = FindViewById<RelativeLayout>(Resource.Id.rlHelp);
			rlHelp.Click += rlHelp_Click;

			// Set up button for theme change.
			Button buttonThemeChange = popupView.FindViewById<Button>(Resource.Id.buttonThemeChange);
			buttonThemeChange.Click += buttonThemeChange_Click;

			Button changeLanguageButton = popupView.FindViewById<Button> (Resource.Id.buttonChangeLanguage);
			changeLanguageButton.Click += ChangeLanguageClick;

			// Set up button for Login button
			buttonLoginLogout = popupView.FindViewById<Button>(Resource.Id.buttonLoginLogout);
			buttonLoginLogout.Click += buttonLoginLogout_Click;
			// The login button is visible only when the configured authentication is
			// AuthProviders.None.
			buttonLoginLogout.Visibility = config.Authentication == AuthProviders.None ? ViewStates.Visible : ViewStates.Gone;

			// Set up button restore purchases.
			Button buttonRestorePurchases = popupView.FindViewById<Button>(Resource.Id.buttonRestorePurchases);

			// Restore purchases stays visible if the app has any products or the user has paid
			// items.
			if (productsForApp.Count == 0 &&  !Factory.Purchases.HasPaidItems())
			{
				buttonRestorePurchases.Visibility = ViewStates.Gone;
			}
		}

		protected override void OnStart()
		{
			base.OnStart();

			// Get main screen button.
			buttonShowSettings = FindViewById<ImageButton>(Resource.Id.buttonShowSettings);
			if (buttonShowSettings != null)
			{
				// OnStart can run many times per activity, so the handler is removed before being
				// added; the popup is built only once, and only when the screen has the settings
				// button.
				buttonShowSettings.Click -= buttonShowSettings_Click;
				buttonShowSettings.Click += buttonShowSettings_Click;

				if (popupMenu == null)
				{
					CreatePopupMenu();
				}
			}
		}

		void rlHelp_Click(object sender, System.EventArgs e)
		{
			this.rlHelp.Visibility = ViewStates.Gone;
			this.helpShowed = false;
		}

		void buttonLoginLogout_Click(object sender, System.EventArgs e)
		{
			// When the user's provider string equals AuthProviders.torritix, logout and auto-login
			// run in the background without being awaited. In every case LoginReg is opened and
			// this activity finishes.
			var provider = Factory.Users.GetUser().Provider;
			if (provider == AuthProviders.torritix.ToString())
			{
				Task.Factory.StartNew (() => 
					{
						Factory.Users.LogoutUser (Factory.Users.GetUser (), true);
						Factory.Users.AutoLogin (Factory.Device.PhoneIdentification);
					});

				this.buttonLoginLogout.Text = "  Login";
			}

			var myIntent = new Intent(this, typeof(Activities.LoginReg));
			myIntent.PutExtra("Purchase", "purchase");
			myIntent.PutExtra("LoginRegister", "loginRegister");
			if (this is Activities.PublicationDetail)
			{
				myIntent.PutExtra("LoginFromPdf", "loginFromPdf");
			}
			this.StartActivity(myIntent);
			this.Finish();
		}

		void buttonHelp_Click(object sender, System.EventArgs e)
		{
			// FreeMemory runs before the help image is set, giving subclasses a chance to release
			// memory first.
			this.FreeMemory();

			if (rlHelp.Visibility == ViewStates.Gone)
			{
				this.SetHelpScreenImage();
				rlHelp.Visibility = ViewStates.Visible;
			}
			else
			{
				rlHelp.Visibility = ViewStates.Gone;	
			}
			popupMenu.Dismiss();

			clicked = true;
			// helpShowed is flipped here and read back from the bundle after recreation.
			helpShowed = !helpShowed;
		}

		void buttonSettings_Click(object sender, System.EventArgs e)
		{
			var myIntent = new Intent(this, typeof(MelteLio.Mobile.BravoTra.Activities.SettingsActivity));
			this.StartActivity(myIntent);
			popupMenu.Dismiss();
			clicked = true;
		}

		void buttonShowSettings_Click(object sender, System.EventArgs e)
		{
			TogglePopupMenu ();
		}

		/// <summary>
		/// Requires popupMenu to exist, which OnStart ensures only when the settings button is
		/// present; the menu's own buttons reset clicked to true after dismissing it.
		/// </summary>
		public void TogglePopupMenu()
		{
			if (clicked)
			{
				popupMenu.ShowAsDropDown(buttonShowSettings, 0, 0);
				var user = Factory.Users.GetUser();
				if (user.Provider != AuthProviders.Normal.ToString() && this.buttonLoginLogout != null)
				{
					this.buttonLoginLogout.Text = this.Resources.GetString(Resource.String.loginButtonText);
				}
			}
			else
			{
				popupMenu.Dismiss();
			}

			clicked = !clicked;
		}

		void buttonThemeChange_Click(object sender, System.EventArgs e)
		{
			// The current theme is resolved from this instance, then State, then the application's
			// manifest theme. Day switches to Night and any other theme to Day; Recreate then
			// saves themeId through OnSaveInstanceState, and OnCreate applies it.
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

			if (themeId == Resource.Style.DayTheme)
			{
				themeId = Resource.Style.NightTheme;
			}
			else
			{
				themeId = Resource.Style.DayTheme;
			}
			Recreate();
		}

		void ChangeLanguageClick(object sender, System.EventArgs e)
		{
			var myIntent = new Intent (this, typeof(ChangeLanguage));
			StartActivityForResult (myIntent, changeLanguageCode);
		}

		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);

			// The activity is recreated whenever the ChangeLanguage activity returns, whatever its
			// result code.
			if(requestCode.Equals(changeLanguageCode))
			{
				Recreate ();
			}
		}

		void OnNetworkStateChanged(object sender, NetworkStateChangedEventArgs args)
		{
			UIHelpers.DisplayNetworkStatusChange(this, args);
		}

		public int ConvertInPixels(int value)
		{
			// Adding 0.5 before truncating rounds positive values to the nearest pixel, e.g. 10 at
			// density 2.625 gives 26.25 + 0.5 = 26.75, so 26.
			return (int)(value * scale + 0.5f);
		}

		public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
		{
			base.OnConfigurationChanged(newConfig);
			var appLocale = Factory.ApplicationLocale;
			var currentLocale = appLocale.CurrentLocale;
			// Re-assigns the current locale to itself after the system configuration changes.
			appLocale.CurrentLocale = currentLocale;
		}

		protected override void OnSaveInstanceState(Bundle outState)
		{
			base.OnSaveInstanceState(outState);
			if (this is Activities.PublicationDetail)
			{
				// helpShowed is saved only for PublicationDetail and reflects whether the help
				// overlay is actually on screen.
				outState.PutBoolean("helpShowed", rlHelp.IsShown);
			}
			outState.PutInt("ThemeId", themeId);
		}

		public void SetHelpScreenImage()
		{
			// Forces a garbage collection before PublicationDetail loads its help image.
			GC.Collect();
			if (this is Activities.PublicationDetail)
			{
				((Activities.PublicationDetail)this).SetHelpScreen();
			}

		}

		protected ConnectionStatus GetNetworkInfo(NetworkConnectionType connectionType)
		{
			// The ConnectivityManager is fetched once and cached.
			if (connectivityManager == null)
			{
				connectivityManager = (ConnectivityManager)GetSystemService(Context.ConnectivityService);
			}

			// Wifi maps to the Wifi type and every other connection type, including Carrier, to
			// Mobile. A connected network ranks above connecting, and connecting above
			// disconnected.
			NetworkInfo networkInfo = connectivityManager.GetNetworkInfo(
				connectionType == NetworkConnectionType.Wifi ? ConnectivityType.Wifi : ConnectivityType.Mobile);

			// A device without this network type (e.g. no mobile radio) has no info for it.
			if (networkInfo == null)
			{
				return ConnectionStatus.Disconnected;
			}

			if (networkInfo.IsConnected)
			{
				return ConnectionStatus.Connected;
			}

			if (networkInfo.IsConnectedOrConnecting)
			{
				return ConnectionStatus.Connecting;
			}

			return ConnectionStatus.Disconnected;
		}

		/// <summary>
		/// A Wi-Fi link that is still connecting already counts as connected.
		/// </summary>
		protected virtual bool IsConnectedOnWifi()
		{
			var wifiStatus = GetNetworkInfo(NetworkConnectionType.Wifi);
			return wifiStatus != ConnectionStatus.Disconnected;
		}

		protected virtual bool IsConnectedToNetwork()
		{
			var wifiStatus = GetNetworkInfo(NetworkConnectionType.Wifi);
			// The carrier network is queried only when Wi-Fi is disconnected; either one connected
			// or connecting returns true.
			return wifiStatus != ConnectionStatus.Disconnected 
				|| GetNetworkInfo(NetworkConnectionType.Carrier) != ConnectionStatus.Disconnected;
		}
		/// <summary>
		/// Empty by default; subclasses may override it to release memory before the help overlay
		/// is shown.
		/// </summary>
		public virtual void FreeMemory()
		{
		}
	}
}
