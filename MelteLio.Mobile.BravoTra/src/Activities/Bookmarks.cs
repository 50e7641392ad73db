/*
 * Shows the user's bookmarks in a list and lets them switch between flat, grouped, date and search
 * views, open a bookmarked page, or edit a bookmark's note. Each view switch builds a new
 * BookmarksListAdapter with a mode string and assigns it to the list, and the `adapter` field
 * always tracks the adapter currently on screen. Search reads the `searchType` set by the filter
 * buttons and the text in the search box. Opening a note dialog stores the bookmark in
 * `editedBookmark`, which the OK handler later saves. Back key, help overlay and configuration
 * changes are handled here instead of by recreating the activity.
 */
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

using MelteLio.Mobile.BravoTra.Adapters;
using MelteLio.Mobile.BravoTra.Utils;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Services.Utils;


namespace MelteLio.Mobile.BravoTra.Activities
{
    /// <summary>
    /// The listed orientation, keyboard and screen-size changes go to OnConfigurationChanged
    /// instead of restarting the activity, so fields such as `adapter`, `edit` and `searchType`
    /// keep their values across a rotation.
    /// </summary>
    [Activity(Label = "My Activity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class Bookmarks : BaseActivity
    {
        private Button buttonEdit;
        private Button buttonFlat;
        private Button buttonGrouped;
        private Button buttonDate;

        public ListView listViewBookmarks;
        private BookmarksListAdapter adapter;
        private EditText editTextNote;
        private EditText editTextSearch;
        private TorritixConfiguration config;
        private Dialog EditNoteDialog;
        /// <summary>
        /// Flipped by each Edit click; true means the current adapter was told to show its delete
        /// buttons.
        /// </summary>
        private bool edit = false;
        private TextView bookmarkNote;
        /// <summary>
        /// Filter passed to the search adapter: "All", "Titles" or "Notes". It starts as "All", so
        /// a search run before any filter click covers both titles and notes.
        /// </summary>
        private string searchType = "All";

        private Button buttonOk;
        private Button buttonCancel;
        private Button buttonFilterAll;
        private Button buttonFilterTitle;
        private Button buttonFilterNote;

        /// <summary>
        /// Set by CreateEditNoteDialog and read by buttonOk_Click, so it holds the bookmark whose
        /// note dialog is currently open.
        /// </summary>
        private Bookmark editedBookmark;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The login check runs before any layout is inflated or any data is loaded.
            UIHelpers.EnsureUserLogin(this, Resources.GetString(Resource.String.settingsMessageTitle));

            this.SetContentView(Resource.Layout.BookmarksLayout);

            this.listViewBookmarks = this.FindViewById<ListView>(Resource.Id.listViewBookmarks);
            // The list starts in "Flat" mode. This is the same mode buttonFlat_Click rebuilds.
            adapter = new BookmarksListAdapter(this, "Flat");
            this.listViewBookmarks.Adapter = adapter;

            // Read once here. Only its BlogUrl is used, as an extra on the reader intent.
            this.config = Factory.Configuration.GetConfig();

            this.buttonFlat = this.FindViewById<Button>(Resource.Id.buttonFlat);
            this.buttonGrouped = this.FindViewById<Button>(Resource.Id.buttonGrouped);
            this.buttonDate = this.FindViewById<Button>(Resource.Id.buttonDate);
            this.buttonEdit = this.FindViewById<Button>(Resource.Id.buttonEdit);
            Button buttonSearch = this.FindViewById<Button>(Resource.Id.buttonSearch);
            Button buttonSearchToggle = this.FindViewById<Button>(Resource.Id.buttonSearchToggle);
            Button buttonSearchClose = this.FindViewById<Button>(Resource.Id.buttonSearchClose);
            
            this.editTextSearch = this.FindViewById<EditText>(Resource.Id.editTextSearch);
            this.buttonFilterAll = this.FindViewById<Button>(Resource.Id.buttonFilterAll);
            this.buttonFilterTitle = this.FindViewById<Button>(Resource.Id.buttonFilterTitle);
            this.buttonFilterNote = this.FindViewById<Button>(Resource.Id.buttonFilterNote);

            this.buttonEdit.Click += new EventHandler(buttonEdit_Click);
            buttonSearchClose.Click += new EventHandler(buttonClose_Click);
            this.buttonFlat.Click += new EventHandler(buttonFlat_Click);
            this.buttonGrouped.Click += new EventHandler(buttonGrouped_Click);
            this.buttonDate.Click += new EventHandler(buttonDate_Click);
            buttonSearchToggle.Click += new EventHandler(buttonShowSearch_Click);
            buttonSearch.Click += new EventHandler(buttonSearch_Click);
            this.buttonFilterAll.Click += new EventHandler(buttonFilterAll_Click);
            this.buttonFilterTitle.Click += new EventHandler(buttonFilterTitle_Click);
            this.buttonFilterNote.Click += new EventHandler(buttonFilterNote_Click);
        }

        /// <summary>
        /// Looks up the bookmark's issue and document path. If the document is on the device, it
        /// hands a reader intent back through SetResult and finishes, so this activity never starts
        /// the reader itself. Otherwise it shows an alert that includes the issue title and stays
        /// open.
        /// </summary>
        public void ListViewBookmarksItemClick(View v, Bookmark bookmark)
        {
            Issue issue = Factory.Issues.ById(bookmark.IssueId);
            String path = Factory.Storage.GetIssueItemPath(issue, IssueFileItemTypes.Document);

            if (Factory.Storage.IsIssueDocumentDownloaded(issue))
            {
                var readerIntent = new Intent(this, typeof(PublicationDetail));
                readerIntent.PutExtra("documentPath", path);
                readerIntent.PutExtra("pageNumber", bookmark.PageNumber);
                readerIntent.PutExtra("BlogUrl", config.BlogUrl);
                // ClearTop travels with the result intent, alongside the page number and blog URL
                // extras.
                readerIntent.SetFlags(ActivityFlags.ClearTop);

                // The issue is also stored in shared State before finishing, so it is available
                // beside the intent extras.
                State.issue = issue;

                // if the publication was displayed, then just return to that
                SetResult(Result.Ok, readerIntent);
                this.Finish();
            }
            else
            {
                UIHelpers.ShowAlertDialog(this, string.Format(Resources.GetString(Resource.String.issueDetailDocumentNoDownloadedMessage), issue.Title), Resources.GetString(Resource.String.issueDetailDocumentNoDownloadedTitle));
            }
        }

        /// <summary>
        /// Both search rows are toggled from line1's state. A Gone line1 shows both rows, and
        /// anything else hides both, so the two rows stay in step.
        /// </summary>
        private void buttonShowSearch_Click(object sender, EventArgs e)
        {

            RelativeLayout line1 = FindViewById<RelativeLayout>(Resource.Id.line1);
            RelativeLayout line2 = FindViewById<RelativeLayout>(Resource.Id.line2);

            if (line1.Visibility == ViewStates.Gone)
            {
                line1.Visibility = ViewStates.Visible;
                line2.Visibility = ViewStates.Visible;
            }
            else
            {
                line1.Visibility = ViewStates.Gone;
                line2.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Builds a new fullscreen dialog on each call and remembers the bookmark for the OK
        /// handler. The note field is prefilled only when the bookmark has a note; with a null note
        /// it keeps the layout's default text.
        /// </summary>
        public void CreateEditNoteDialog(Bookmark bookmark, View v)
        {
            EditNoteDialog = new Dialog(this, Resource.Style.FullscreenTheme);
            this.editedBookmark = bookmark;
            EditNoteDialog.SetContentView(Resource.Layout.EditBookmarkNote);

            buttonOk = EditNoteDialog.FindViewById(Resource.Id.buttonOk) as Button;
            buttonCancel = EditNoteDialog.FindViewById(Resource.Id.buttonCancel) as Button;
            bookmarkNote = EditNoteDialog.FindViewById(Resource.Id.bookmarkNote) as TextView;
            editTextNote = EditNoteDialog.FindViewById(Resource.Id.editTextNote) as EditText;

            buttonOk.Click += new EventHandler(buttonOk_Click);
            buttonCancel.Click += new EventHandler(buttonCancel_Click);    

            if (bookmark.BookmarkNote != null)
            {
                this.editTextNote.Text = bookmark.BookmarkNote;
            }

            EditNoteDialog.Show();
        }

        /// <summary>
        /// The edited text is written into the bookmark object first. For a BookmarkLocal, the
        /// value returned by DownCast is what gets saved. The list is notified after the dialog is
        /// dismissed, so the row is redrawn with the new note.
        /// </summary>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            editedBookmark.BookmarkNote = editTextNote.Text;
            var bookmark = this.editedBookmark;

            if (editedBookmark is BookmarkLocal) { bookmark = ((BookmarkLocal)editedBookmark).DownCast(); }

            Factory.Bookmarks.Save(bookmark);
            EditNoteDialog.Dismiss();
            ((BookmarksListAdapter)listViewBookmarks.Adapter).NotifyDataSetChanged();
        }

        /// <summary>
        /// Cancelling does not touch the bookmark, because its note is assigned only in the OK
        /// handler.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            EditNoteDialog.Cancel();
        }

        /// <summary>
        /// Each filter button highlights itself, greys the other two and stores its filter. A
        /// search reruns at once only when the search box has text; with empty text, the filter
        /// only applies to the next search.
        /// </summary>
        private void buttonFilterAll_Click(Object sender, EventArgs e)
        {
            buttonFilterAll.SetBackgroundResource(Resource.Drawable.button);
            buttonFilterTitle.SetBackgroundResource(Resource.Drawable.buttonbarButtonGraySelected);
            buttonFilterNote.SetBackgroundResource(Resource.Drawable.buttonbarButtonGraySelected);
            searchType = "All";

            if (editTextSearch.Text != string.Empty)
            {
                SearchBookmarks();
                HideKeyboard();
            }
        }

        private void buttonFilterTitle_Click(Object sender, EventArgs e)
        {
            buttonFilterAll.SetBackgroundResource(Resource.Drawable.buttonbarButtonGraySelected);
            buttonFilterTitle.SetBackgroundResource(Resource.Drawable.button);
            buttonFilterNote.SetBackgroundResource(Resource.Drawable.buttonbarButtonGraySelected);
            searchType = "Titles";
           
            if (editTextSearch.Text != string.Empty)
            {
                SearchBookmarks();
                HideKeyboard();
            }
        }

        private void buttonFilterNote_Click(Object sender, EventArgs e)
        {
            buttonFilterAll.SetBackgroundResource(Resource.Drawable.buttonbarButtonGraySelected);
            buttonFilterTitle.SetBackgroundResource(Resource.Drawable.buttonbarButtonGraySelected);
            buttonFilterNote.SetBackgroundResource(Resource.Drawable.button);
            searchType = "Notes";

            if (editTextSearch.Text != string.Empty)
            {
                SearchBookmarks();
                HideKeyboard();
            }
        }

        /// <summary>
        /// All three view-mode buttons go back to their unselected drawables because search results
        /// replace the current view. With empty text, the reset is the only effect.
        /// </summary>
        private void buttonSearch_Click(object sender, EventArgs e)
        {
            this.buttonFlat.SetBackgroundResource(Resource.Drawable.buttonbarButtonFlat);
            this.buttonGrouped.SetBackgroundResource(Resource.Drawable.buttonbarButtonGrouped);
            this.buttonDate.SetBackgroundResource(Resource.Drawable.buttonbarButtonLeftRadius);

            if (editTextSearch.Text != string.Empty)
            {
                SearchBookmarks();
                HideKeyboard();
            }
        }

        /// <summary>
        /// Replaces the adapter with a "Search" one built from the current filter and text, then
        /// refreshes the list.
        /// </summary>
        private void SearchBookmarks()
        {
            adapter = new BookmarksListAdapter(this, "Search", searchType, editTextSearch.Text);
            this.listViewBookmarks.Adapter = adapter;
            ((BookmarksListAdapter)listViewBookmarks.Adapter).NotifyDataSetChanged();
        }

        /// <summary>
        /// Uses the search field's window token to close the soft keyboard, with no extra flags.
        /// </summary>
        private void HideKeyboard()
        {
            InputMethodManager inputManager = (InputMethodManager)GetSystemService(Context.InputMethodService);
            inputManager.HideSoftInputFromWindow(editTextSearch.WindowToken, 0);
        }

        /// <summary>
        /// The Date, Grouped and Flat handlers follow the same pattern. They select their own
        /// button, detach the old adapter from the list, and attach a new adapter for that mode.
        /// </summary>
        private void buttonDate_Click(object sender, EventArgs e)
        {
            this.buttonFlat.SetBackgroundResource(Resource.Drawable.buttonbarButtonFlat);
            this.buttonGrouped.SetBackgroundResource(Resource.Drawable.buttonbarButtonGrouped);
            this.buttonDate.SetBackgroundResource(Resource.Drawable.buttonbarButtonLeftRadiusSelected);
            adapter = null;
            listViewBookmarks.Adapter = null;
            adapter = new BookmarksListAdapter(this, "Date");
            this.listViewBookmarks.Adapter = adapter;
            ((BookmarksListAdapter)listViewBookmarks.Adapter).NotifyDataSetChanged();
        }

        private void buttonGrouped_Click(object sender, EventArgs e)
        {
            this.buttonFlat.SetBackgroundResource(Resource.Drawable.buttonbarButtonFlat);
            this.buttonGrouped.SetBackgroundResource(Resource.Drawable.buttonbarButtonGroupedSelected);
            this.buttonDate.SetBackgroundResource(Resource.Drawable.buttonbarButtonLeftRadius);
            adapter = null;
            listViewBookmarks.Adapter = null;
            adapter = new BookmarksListAdapter(this, "Grouped");
            this.listViewBookmarks.Adapter = adapter;
            ((BookmarksListAdapter)listViewBookmarks.Adapter).NotifyDataSetChanged();
        }

        private void buttonFlat_Click(object sender, EventArgs e)
        {
            this.buttonFlat.SetBackgroundResource(Resource.Drawable.buttonbarButtonFlatSelected);
            this.buttonGrouped.SetBackgroundResource(Resource.Drawable.buttonbarButtonGrouped);
            this.buttonDate.SetBackgroundResource(Resource.Drawable.buttonbarButtonLeftRadius);
            adapter = null;
            listViewBookmarks.Adapter = null;
            adapter = new BookmarksListAdapter(this, "Flat");
            this.listViewBookmarks.Adapter = adapter;
            ((BookmarksListAdapter)listViewBookmarks.Adapter).NotifyDataSetChanged();
        }

        /// <summary>
        /// Toggles `edit` and tells the current adapter to show or hide its delete buttons. It then
        /// reassigns and notifies the adapter so the visible rows are redrawn.
        /// </summary>
        private void buttonEdit_Click(object sender, EventArgs e)
        {
            edit = !edit;
            if (edit)
            {
                adapter.SetbuttonDeleteVisibility(true);
                this.listViewBookmarks.Adapter = adapter;
                ((BookmarksListAdapter)listViewBookmarks.Adapter).NotifyDataSetChanged();
            }
            else
            {
                adapter.SetbuttonDeleteVisibility(false);
                this.listViewBookmarks.Adapter = adapter;
                ((BookmarksListAdapter)listViewBookmarks.Adapter).NotifyDataSetChanged();
            }
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            Finish();
        }

        /// <summary>
        /// If help has not been shown yet, HelpScreen runs immediately. Otherwise a worker task
        /// waits about 550 ms and then runs HelpScreen through RunOnUiThread, because Android views
        /// may only be touched on the UI thread.
        /// </summary>
        public void SetHelpScreen()
        {
            if (!this.helpShowed)
            {
                HelpScreen(listViewBookmarks);
            }
            else
            {
                Task.Factory.StartNew(() =>
                {
                    Thread.Sleep(550);
                    return listViewBookmarks;

                }).ContinueWith((res) =>
                {
                    RunOnUiThread(() =>
                    {
                        HelpScreen(res.Result);
                    });
                });
            }
        }

        /// <summary>
        /// The no-content image is made Invisible rather than Gone when items exist, so it keeps
        /// its place in the layout.
        /// </summary>
        void HelpScreen(ListView listView)
        {
            ImageView noContentView = (ImageView)FindViewById(Resource.Id.image_no_content);
            View firstListItem = listView.GetChildAt(listView.FirstVisiblePosition);

            // The image is visible when the adapter has no items and hidden when it has some.
            if (listView.Adapter.Count == 0) { noContentView.Visibility = ViewStates.Visible; } else { noContentView.Visibility = ViewStates.Invisible; }

            firstListItem = null;
            noContentView = null;
        }

        /// <summary>
        /// Back is consumed on key down so the base class never acts on it; the real handling is in
        /// OnKeyUp.
        /// </summary>
        public override bool OnKeyDown(Android.Views.Keycode keyCode, KeyEvent e)
        {
            if (keyCode.Equals(Keycode.Back))
            {
                return true;
            }
            return base.OnKeyDown(keyCode, e);
        }

        /// <summary>
        /// On Back key up, a visible rlHelp is hidden and helpShowed is reset, leaving the activity
        /// open. If rlHelp is not visible, the activity finishes. Back is consumed either way.
        /// </summary>
        public override bool OnKeyUp(Android.Views.Keycode keyCode, KeyEvent e)
        {
            if (keyCode.Equals(Keycode.Back))
            {
                if (this.rlHelp.Visibility == ViewStates.Visible)
                {
                    this.rlHelp.Visibility = ViewStates.Gone;
                    this.helpShowed = false;
                }
                else
                {
                    Finish();
                }
                return true;
            }

            return base.OnKeyUp(keyCode, e);
        }

        /// <summary>
        /// Because configuration changes arrive here instead of restarting the activity, the help
        /// image is refreshed only when rlHelp exists and is currently visible.
        /// </summary>
        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);

            if (rlHelp != null)
            {
                if (this.rlHelp.Visibility == ViewStates.Visible)
                {
                    this.SetHelpScreenImage();
                }
            }
        }

        /// <summary>
        /// Disposes the adapter and list view and clears both fields after the base teardown.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            adapter.Dispose();
            adapter = null;
            listViewBookmarks.Dispose();
            listViewBookmarks = null;
        }
    }
}
