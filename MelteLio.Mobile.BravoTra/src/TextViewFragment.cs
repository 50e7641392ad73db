/*
 * An activity that shows an issue's text-view pages in a ViewPager. It starts at the page number
 * passed in the intent and, on leaving, returns the page then shown as the "page" result.
 * Issue.TextViewIncludedPages maps each pager position to a page number, both for placing the
 * pager and for its label. A settings popup changes zoom and color theme on the model's
 * ViewSettings, and a ColorTheme change comes back through PropertyChanged to restyle the toolbar
 * and popup. Taps on a page toggle the toolbar, turning to another page hides it, and a page load
 * error shows a dialog that closes the activity.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Webkit;
using Android.Widget;
using Android.Views;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Util;

using MelteLio.Mobile.BravoTra;
using Torritix.PrintStand.Mobile.ViewModels;
using Android.Graphics;
using Torritix.PrintStand.Mobile.Domain.Themes;
using Torritix.PrintStand.Mobile.Domain.Themes.TextViewStyles;

using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Services.Utils;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Views.Animations;
using System.ComponentModel;

namespace MelteLio.Mobile.BravoTra
{
	[Activity (Label = "TextViewFragment")]			
	public class TextViewFragment : BaseFragmentActivity
	{
		/// <summary>
		/// Holds the error dialog while it is open; its OK button clears this again.
		/// </summary>
		private Dialog currentOpenDialog;
        private RelativeLayout toolbar;
		private ViewPager viewPager;
		private TextViewPageAdapter adapter;
        private LinearLayout llTopMenu;
        private TextView tvPageNumber;
		private TextViewPageModel model;
        private Button btnPdfView;
		
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			SetContentView(Resource.Layout.TextViewLayout );

            toolbar = FindViewById<RelativeLayout>(Resource.Id.TVToolbar);
            tvPageNumber = FindViewById<TextView>(Resource.Id.TVPageNumber);
            viewPager = FindViewById<ViewPager>(Resource.Id.TVPager);
            btnPdfView = (Button)FindViewById(Resource.Id.TVbtnStepOut);
			 
			// Keys missing from the extras read as 0.
			int issueId = Intent.Extras.GetInt("IssueId");
			int currentPageNr = Intent.Extras.GetInt("CurrentPage");
			Issue issue = FactoryFacade.Factory.Issues.ById(issueId);
			
            model = new TextViewPageModel(issue, currentPageNr);
            model.ViewSettings.PropertyChanged += OnThemeChanged;
            // InitSettingsMenu must run before ToolbarToggle and ApplyStyle, which use
            // SettingsButton, the popup and llTopMenu that it sets up.
            InitSettingsMenu();
            // With false, this flips the toolbar's visibility from its layout state and sets the
            // PDF button to match.
            ToolbarToggle(false);
			
			adapter = new TextViewPageAdapter(this, model);
            // The adapter forwards errors and taps from every page fragment it creates.
            adapter.WebPageError += OnPageLoadedError;
            adapter.OnTapEvent += (object sender, EventArgs e) =>
                {
                    this.ToolbarToggle(false);
                };
			
            btnPdfView.Click += (object sender, EventArgs e) =>
                {
                    ExitTextView();
                };
            
			viewPager.Adapter = adapter;
			// Example: with included pages [2, 3, 5] and CurrentPage 3, the pager starts at
			// position 1. A page number not in the list gives -1, which SetPageNumber then uses as
			// an index.
			int adapterPosition = issue.TextViewIncludedPages.IndexOf(currentPageNr);
			viewPager.SetCurrentItem (adapterPosition, true);
			viewPager.PageSelected += (object sender, ViewPager.PageSelectedEventArgs e) =>
				{
                    this.SetPageNumber(e.Position);
                    // The argument is forceHide, so turning a page always hides the toolbar and
                    // closes the popup.
                    this.ToolbarToggle(true);
				};
            
            this.SetPageNumber(adapterPosition);
            this.ApplyStyle();
		}

        public override void OnBackPressed()
        {
            ExitTextView();
        }
		
        private void ExitTextView()
        {
            Intent intent = new Intent();
            // The pager position maps back to a page number. Example: position 2 in [2, 3, 5]
            // returns page 5.
            int pageNumber = model.Issue.TextViewIncludedPages[viewPager.CurrentItem];
            intent.PutExtra("page", pageNumber);
            SetResult(Result.Ok, intent);
            Finish();
        }
        
        public void OnPageLoadedError(object sender, WepPageErrorArgs error)
		{
            this.ShowDialog(GetString(Resource.String.WebPageLoadErrorTitle), GetString(Resource.String.WebPageLoadErrorMesage));
		}

        /// <summary>
        /// Each call builds a new dialog from the custom layout and replaces any earlier reference.
        /// </summary>
        public void ShowDialog(string messageTitle, string messageText)
        {
            currentOpenDialog = new Dialog(this, Resource.Style.CustomDialogStyle);
            currentOpenDialog.SetContentView(Resource.Layout.AlertMessageLayout);
            currentOpenDialog.Window.SetBackgroundDrawable(new ColorDrawable(Android.Graphics.Color.Transparent)); // set the background partial transparent
            TextView title = (TextView)currentOpenDialog.FindViewById(Resource.Id.AMLalertTitle);
            TextView text = (TextView)currentOpenDialog.FindViewById(Resource.Id.AMLalertText);
            Button okBtn = (Button)currentOpenDialog.FindViewById(Resource.Id.AMLokButton);
            okBtn.Click += (object sender, EventArgs e) =>
            {
                currentOpenDialog.Dismiss();
                currentOpenDialog = null;
                // OK also finishes the activity without calling SetResult, so the caller gets no
                // page result after a load error.
                this.Finish();
            };
            title.Text = messageTitle;
            text.Text = messageText;
            currentOpenDialog.Show();
        }
		
		protected override void OnStart()
		{
			base.OnStart();
            SettingsButton = FindViewById<Button>(Resource.Id.TVbtnSettings);
		}

		protected override void OnDestroy()
		{
			// The view settings are shared, so the handler added in OnCreate goes with the activity.
			model.ViewSettings.PropertyChanged -= OnThemeChanged;
			base.OnDestroy();
		}

		/// <summary>
		/// Builds the settings popup once. Its zoom and theme buttons only change
		/// model.ViewSettings, and the visible restyling follows from PropertyChanged.
		/// </summary>
		public void InitSettingsMenu()
        {
            SettingsButton = FindViewById<Button>(Resource.Id.TVbtnSettings);
            SettingsButton.Click += (object sender, EventArgs e) =>
            {
                // Selection toggles with each press, and SetButtonsStyleAndVisibility recolors the
                // button to match before the popup toggles.
                SettingsButton.Selected = !SettingsButton.Selected;
                SetButtonsStyleAndVisibility();

                TogglePopupMenu();
            };

            LayoutInflater layoutInflater = (LayoutInflater)GetSystemService(Context.LayoutInflaterService);
            LinearLayout popupView = (LinearLayout)layoutInflater.Inflate(Resource.Layout.TextViewSettingsPopUpMenu, null);

            Button btnZoomIn = popupView.FindViewById<Button>(Resource.Id.TVSPMbtnZoomIn);
            btnZoomIn.Click += (object sender, EventArgs e) =>
            {
                // Each tap changes the zoom by one step; the page fragments react to the ZoomLevel
                // change.
                model.ViewSettings.ZoomLevel = model.ViewSettings.ZoomLevel + 1;
            };

            Button btnZoomOut = popupView.FindViewById<Button>(Resource.Id.TVSPMbtnZoomOut);
            btnZoomOut.Click += (object sender, EventArgs e) =>
            {
                model.ViewSettings.ZoomLevel = model.ViewSettings.ZoomLevel - 1;
            };

            Button btnBlackTheme = popupView.FindViewById<Button>(Resource.Id.TVSPMbtnBlackTheme);
            btnBlackTheme.Click += (object sender, EventArgs e) =>
            {
                model.ViewSettings.ColorThemeCode = TextViewStyleCode.Black;
            };

            Button btnGrayTheme = popupView.FindViewById<Button>(Resource.Id.TVSPMbtnGrayTheme);
            btnGrayTheme.Click += (object sender, EventArgs e) =>
            {
                model.ViewSettings.ColorThemeCode = TextViewStyleCode.Gray;
            };

            Button btnColorTheme = popupView.FindViewById<Button>(Resource.Id.TVSPMbtnColorTheme);
            btnColorTheme.Click += (object sender, EventArgs e) =>
            {
                model.ViewSettings.ColorThemeCode = TextViewStyleCode.Color;
            };

			// Kept for ApplyStyle, which recolors the backgrounds of this menu's rows.
			llTopMenu = popupView.FindViewById<LinearLayout>(Resource.Id.TVSPMllTopMenu);

            // The popup is 250 units wide in ConvertInPixels' units, wraps its content height, and
            // is not focusable.
            PopUpMenuInstance = new PopupWindow(popupView, ConvertInPixels(250), ViewGroup.LayoutParams.WrapContent, false);
        }

        /// <summary>
        /// Walks the view tree and sets the theme's menu text color on every Button and TextView.
        /// Each call catches its own exception, so a color string that fails to parse leaves that
        /// view unchanged while its siblings are still visited.
        /// </summary>
        private void SetLayoutLabelsStyle(View item, TextViewStyle style)
        {
            try
            {
                if (item is ViewGroup)
                {
                    ViewGroup layout = item as ViewGroup;
                    for (int i = 0; i < layout.ChildCount; i++)
                    {
                        SetLayoutLabelsStyle(layout.GetChildAt(i), style);
                    }
                }
                else if (item is Button)
                {
                    Button btn = item as Button;
                    btn.SetTextColor(Color.ParseColor(style.SettingsMenuTextColor));
                }
                else if (item is TextView)
                {
                    TextView textView = item as TextView;
                    textView.SetTextColor(Color.ParseColor(style.SettingsMenuTextColor));
                }
            }
            catch (Exception)
            {
            }
        }

		/// <summary>
		/// Recolors the toolbar background and labels, then the popup rows and their labels, from
		/// the current ColorTheme.
		/// </summary>
		private void ApplyStyle()
		{
            toolbar.SetBackgroundColor (Color.ParseColor(model.ViewSettings.ColorTheme.TopBarBackgroundColor));
            SetLayoutLabelsStyle(toolbar, model.ViewSettings.ColorTheme);

            for (int i = 0; i < llTopMenu.ChildCount; i++)
            {
                View child = llTopMenu.GetChildAt(i);
                if (child is LinearLayout)
                {
					// A row's background is either a plain GradientDrawable or a layer list whose
					// layer with the plus id is the GradientDrawable to recolor.
					if (child.Background is GradientDrawable) {
                    	(child.Background as GradientDrawable).SetColor (Color.ParseColor(model.ViewSettings.ColorTheme.SettingsMenuBackgroundColor));
					}
					if (child.Background is LayerDrawable) {
						var drawable = child.Background as LayerDrawable;
						var gradientDrawable = (GradientDrawable) drawable.FindDrawableByLayerId(Resource.Id.plus);
						gradientDrawable.SetColor(Color.ParseColor(model.ViewSettings.ColorTheme.SettingsMenuBackgroundColor));
					}
                }
            }
            SetLayoutLabelsStyle(llTopMenu, model.ViewSettings.ColorTheme);
		}
		
		/// <summary>
		/// Example: with the toolbar visible, or with forceHide set, the toolbar is hidden, the
		/// popup closed and the settings button deselected; a hidden toolbar with forceHide false
		/// is shown instead.
		/// </summary>
		public void ToolbarToggle(bool forceHide = false)
        {
            if (toolbar.Visibility == ViewStates.Visible || forceHide)
            {
                this.HidePopUpMenu();
                toolbar.Visibility = ViewStates.Gone;
                SettingsButton.Selected = false;
            }
            else
            {
                toolbar.Visibility = ViewStates.Visible;
            }
            
            // The PDF button always ends up with the same visibility as the toolbar.
            btnPdfView.Visibility = toolbar.Visibility;
            this.SetButtonsStyleAndVisibility();
        }

        public void SetButtonsStyleAndVisibility()
        {
            Button bSettings = SettingsButton as Button;
            if (SettingsButton.Selected)
            {
                // A selected settings button uses a fixed dark gray in place of the theme's text
                // color.
                bSettings.SetTextColor(Resources.GetColor(Resource.Color.mw_dark_gray));
            }
            else
            {
                bSettings.SetTextColor(Color.ParseColor(model.ViewSettings.ColorTheme.SettingsMenuTextColor));
            }
        }
        
        /// <summary>
        /// Arrows mark which neighbors exist. With pages [2, 3, 5], position 0 shows "Page 2 &gt;",
        /// position 1 shows "&lt; Page 3 &gt;", and position 2 shows "&lt; Page 5", where the word
        /// comes from the Page string resource.
        /// </summary>
        private void SetPageNumber(int adapterNumber)
        {
			int pageNumber = model.Issue.TextViewIncludedPages[adapterNumber];
            string tvContent = string.Empty;
            if (adapterNumber == 0)
            {
                tvContent = "{0} {1} >";
            }
            else if (model.Issue.TextViewIncludedPages.Count == adapterNumber + 1)
            {
                tvContent = "< {0} {1}";
            }
            else
            {
                tvContent = "< {0} {1} >";
            }

            tvPageNumber.Text = String.Format(tvContent, this.Resources.GetString(Resource.String.Page), pageNumber);

        }
        
        private void OnThemeChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only ColorTheme changes restyle the activity; zoom changes are left to the page
            // fragments.
            if (e.PropertyName == "ColorTheme")
            {
                this.ApplyStyle();
            }
        }
	}
}
