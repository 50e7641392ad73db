/*
 * Shows the user's bookmarks as list rows, using one of four orderings chosen by the type string:
 * filtered to the open issue, grouped by publication, sorted by date, or matched against a search.
 * The constructor loads and orders the bookmarks, then preloads a thumbnail or the placeholder for
 * each one into an LRU cache. GetView fills recycled rows from that cache, and when an entry is
 * missing it starts a BitmapWorkerTask that decodes the image again and puts it back. The row
 * buttons send edit and open actions to the Bookmarks activity and send delete to the bookmark
 * service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Services;
using Torritix.PrintStand.Mobile.Services.Utils;
using ValvoLin.Utilities.Services;
using Object = Java.Lang.Object;
using MelteLio.Mobile.BravoTra.Activities;
using MelteLio.Mobile.BravoTra.AsyncWorkers;
using Android.Graphics;
using Android.Util;
using Android.Hardware;
using Android.App;
using System.Linq.Expressions;

namespace MelteLio.Mobile.BravoTra.Adapters
{
	public class BookmarksListAdapter : TorritixBaseAdapter
	{
		private Context context;
		private LocalBookmarksConverter bookmarksConverter;
		private List<BookmarkLocal> bookmarksTemp;
        /// <summary>
        /// The rows shown, in display order; the delete listener removes entries from it directly.
        /// </summary>
        public List<BookmarkLocal> bookmarks = new List<BookmarkLocal>();
        private List<Publication> publications = new List<Publication>();
        /// <summary>
        /// Filled only in "Grouped" mode, with one title per bookmark in the same order, so
        /// publicationNames[i] is the publication of bookmarks[i].
        /// </summary>
        private List<String> publicationNames = new List<string>();
		private bool buttonDeleteVisibility = false;
        private string type;
		private Dictionary<string, Bitmap> mMemoryCache;
		private Bitmap defaultImage;
		private Bitmap image;
		/// <summary>
		/// Maps a bookmark Id to whether a downloaded thumbnail exists for its page;
		/// BitmapWorkerTask reads it to choose between decoding the file and using the placeholder.
		/// </summary>
		private Dictionary<string, bool> images;
		private BitmapWorkerTask bitmapLoader;
		/// <summary>
		/// Holds one bitmap per bookmark Id; GetView reads it and BitmapWorkerTask writes back the
		/// entries it reloads.
		/// </summary>
		private LRUCache<string, Bitmap> memCache;



		/// <summary>
		/// filter and searchString are read only for "Search", and Enum.Parse throws
		/// ArgumentException if filter names no SearchBarScopeType member. Any type other than the
		/// four handled leaves bookmarks as the empty list from its initializer.
		/// </summary>
		public BookmarksListAdapter( Context context, string type, string filter = "All", string searchString = null )
		{
			this.bookmarksConverter = new LocalBookmarksConverter( ServiceFactory.Instance );

			this.context = context;
            this.bookmarksTemp = bookmarksConverter.ConvertBookmarks( Factory.Bookmarks.GetUsersBookmarks() );
            this.type = type;
            if (type == "Flat")
			{
				// "Flat" keeps only the bookmarks of the issue held in State.issue; with no issue
				// open (the home screen's button) it keeps them all.
				this.bookmarks = bookmarksTemp.FindAll(
                    p => State.issue == null || p.IssueId == Torritix.PrintStand.Mobile.Services.Utils.State.issue.Id);
			}
			else if ( type == "Grouped")
			{
                // Sorting by publication and then by issue keeps each publication's bookmarks
                // together, which GetView relies on to show a header only where the publication
                // changes.
                this.bookmarks = bookmarksTemp.OrderBy(s => Factory.Issues.ById(s.IssueId).PublicationId).ThenBy(s => s.IssueId).ToList();
			}
			else if( type == "Date" )
			{
				this.bookmarks = bookmarksTemp.OrderBy( s => s.Date ).ToList();
			}
            else if( type == "Search" )
            {
                this.bookmarks = this.bookmarksTemp.ApplyFilter( searchString, ( SearchBarScopeType )Enum.Parse( typeof( SearchBarScopeType ), filter ) );
            }

			defaultImage = BitmapFactory.DecodeResource( context.Resources, Resource.Drawable.bookmark_placeholder );
			// The argument is the bookmark count, which matches the one entry per bookmark that
			// the preload below puts.
			memCache = new LRUCache<string, Bitmap>( this.bookmarks.Count );
			// Must run after bookmarks is final, because it walks that list in order to build
			// publicationNames and the cache.
			this.InitializeMemoryCache( this.bookmarks.Count );
		} 

		public override int Count
		{
			get
			{
				return bookmarks.Count;
			}
		}

		public void InitializeMemoryCache( int count)
		{
            GC.Collect();

			mMemoryCache = new Dictionary<string, Bitmap>( count );
			images = new Dictionary<string, bool>( count );

			Bitmap defaultImage = BitmapFactory.DecodeResource( context.Resources, Resource.Drawable.bookmark_placeholder );

            int i = 0;

            foreach (BookmarkLocal bookmark in bookmarks)
			{
                var issue = Factory.Issues.ById (bookmark.IssueId);

				// Adding the title inside this same ordered loop keeps each title at the same
				// index as its bookmark.
				if( type == "Grouped" )
                {
					var publication = Factory.Publications.ById( issue.PublicationId );
					publicationNames.Add( publication.Title );
				}

				if( mMemoryCache.ContainsKey( bookmark.Id ) == false )
				{
					//Check if items are downloaded
                    if (Factory.Storage.IsIssueThumbnailDownloaded(issue, bookmark.PageNumber ) )
                    {
                        String path = Factory.Storage.GetIssueItemPath(
                            issue,
                            IssueFileItemTypes.PageThumbnail,
                            bookmark.PageNumber);
						memCache.Put( bookmark.Id , BitmapFactory.DecodeFile( path ) );
						// images.Add throws ArgumentException if two bookmarks share an Id.
						images.Add( bookmark.Id, true );
					}
					else
                    {
						memCache.Put( bookmark.Id, defaultImage );
						images.Add( bookmark.Id, false );
					}
				}
                i += 1;
			}

			publications.Clear();
		}


		public override Java.Lang.Object GetItem( int position )
		{
			return (Java.Lang.Object) bookmarks[ position ].Id;
		}

		public override long GetItemId( int position )
		{
			// Ids here are strings, so the row id is taken from their hash code.
			return ( bookmarks[ position ].Id ).GetHashCode();
		}

        public override View GetView( int position, View v, ViewGroup parent )
        {
			// Rows are recycled, so the code below resets every field and listener instead of
			// trusting what the reused view already shows.
			if( v == null )
			{
				LayoutInflater inflater = (LayoutInflater)context.GetSystemService( Context.LayoutInflaterService );
				v = inflater.Inflate( Resource.Layout.bookmarks_row, null );
			}
           

            // DisplayBookmark hides the header first, and the grouped check below turns it back on
            // only where it is needed, so a recycled header row does not keep its header.
            this.DisplayBookmark(position, v);

            var issue = Factory.Issues.ById( bookmarks[position].IssueId );

			if( type == "Grouped" )
			{
				// Example: if rows 0, 1 and 2 belong to publications A, A and B, headers appear on
				// rows 0 and 2.
				if( position == 0 )
				{
					this.DisplayHeader( position, v );
				}
				else
				{
					var previousBookmarkIssue = Factory.Issues.ById( bookmarks[ position - 1 ].IssueId );

					if( issue.PublicationId != previousBookmarkIssue.PublicationId )
					{
						this.DisplayHeader( position, v );
					}
				}
			}

            ImageView imageView = v.FindViewById<ImageView>(Resource.Id.bkmk_image);
            imageView.SetWillNotCacheDrawing(false);
            imageView.SetWillNotDraw(false);
			imageView.SetScaleType( ImageView.ScaleType.FitCenter );
			imageView.DrawingCacheQuality = DrawingCacheQuality.Low;


			// A null here means no bitmap is cached for this bookmark's Id.
			Bitmap bitmapTile = memCache.Get( this.bookmarks[position].Id );

			if( bitmapTile != null )
			{	
                imageView.SetImageBitmap( bitmapTile );
                bitmapTile = null;
			}
			else
			{
                // The placeholder shows at once while the task decodes the thumbnail in the
                // background, caches it and sets it on this image view.
                imageView.SetImageBitmap( this.defaultImage );

				// Only the most recent task is kept in the field; earlier tasks keep running on
				// their own.
				bitmapLoader = new BitmapWorkerTask( this.bookmarks, this.images, this.defaultImage, imageView, this.memCache );
				bitmapLoader.Execute( new string[]{ this.bookmarks[ position ].Id } );
                }
            return v;
        }

        private void DisplayHeader( int position, View v )
        {
            LinearLayout headerLayout = v.FindViewById<LinearLayout>(Resource.Id.issuesListHeaderLayout);
            headerLayout.Visibility = ViewStates.Visible;
            TextView title = v.FindViewById<TextView>( Resource.Id.issuesListTitleTextView );
			// Indexed by row position, which relies on publicationNames staying aligned with
			// bookmarks.
			title.Text = publicationNames[ position ];
        }

        private void DisplayBookmark( int position, View v )
        {
            LinearLayout headerLayout = v.FindViewById<LinearLayout>( Resource.Id.issuesListHeaderLayout );
            headerLayout.Visibility = ViewStates.Gone;

            TextView title = v.FindViewById<TextView>(Resource.Id.bkmk_title_text);
            title.Text = bookmarks[position].BookmarkName;

            TextView note = v.FindViewById<TextView>( Resource.Id.bookmarklist_txtNote );
            note.Text = bookmarks[position].BookmarkNote;

            TextView date = v.FindViewById<TextView>(Resource.Id.bookmarklist_txtPg);
			date.Text = context.Resources.GetString( Resource.String.pagenumberlabel ) + bookmarks[position].PageNumber;

        
            //Bind editing listeners
			Button btnEdit = v.FindViewById<Button>( Resource.Id.bookmarklist_btnDelete );
			// Listeners are bound again on every call with this position's bookmark, because a
			// recycled view still holds the previous row's listeners.
			btnEdit.SetOnClickListener( new EditButtonClickListener( v, bookmarks[ position ] ) );

            //Bind Delete listeners
			Button btnDelete = v.FindViewById<Button>( Resource.Id.bookmarklist_btnEdit );
            if (!buttonDeleteVisibility)
            {
                btnDelete.Visibility = ViewStates.Gone;
            }
            else
            {
                btnDelete.Visibility = ViewStates.Visible;
            }

            btnDelete.SetOnClickListener( new DeleteButtonClickListener( ServiceFactory.Instance, this, bookmarks[position], v ) );

            //Bind Linear layout onclick event (presents edition)
			LinearLayout layoutBookmark = v.FindViewById<LinearLayout>( Resource.Id.bookmarklist_item );
			layoutBookmark.Clickable = true;
			layoutBookmark.SetOnClickListener( new ItemClickListener( layoutBookmark, bookmarks[ position ] ) );

        }
		/// <summary>
		/// The flag only takes effect when rows are next bound, so the list needs a redraw before
		/// the change shows.
		/// </summary>
		public void SetbuttonDeleteVisibility( bool visibility )
        {
            this.buttonDeleteVisibility = visibility;

        }

		/// <summary>
		/// Base disposal runs first; after it the lists and caches are cleared and dropped and the
		/// placeholder bitmap is disposed, so the adapter cannot be used again.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );

			mMemoryCache.Clear();
			mMemoryCache = null;
			bookmarks.Clear();
			bookmarks = null;
            bookmarksTemp.Clear();
            bookmarksTemp = null;
			publications.Clear();
			publications = null;
			publicationNames.Clear();
			publicationNames = null;
			bitmapLoader = null;
			memCache = null;

			defaultImage.Dispose();
			defaultImage = null;
        }
		public class ItemClickListener :Java.Lang.Object, View.IOnClickListener
        {
			View v ;
			public Bookmark	bookmark{get;set;}
			public ItemClickListener(View v ,Bookmark bookmark)
            {
				this.v = v;
				this.bookmark = bookmark;
            }

			/// <summary>
			/// The row must have been inflated with a Bookmarks activity as its context, because
			/// any other context fails this cast with InvalidCastException.
			/// </summary>
			public void OnClick( View view )
            {
				(( Activities.Bookmarks )v.Context).ListViewBookmarksItemClick (v, bookmark);
            }
        }

		public class EditButtonClickListener: Java.Lang.Object, View.IOnClickListener
        {
			View v;
			public BookmarkLocal	bookmark{get;set;}
			public EditButtonClickListener(View v, BookmarkLocal bookmark)
            {
				this.v = v;
				this.bookmark = bookmark;
            }

			public void OnClick( View view )
            {
				(( Activities.Bookmarks )v.Context).CreateEditNoteDialog (bookmark, v);
            }
        }
		public class DeleteButtonClickListener: Java.Lang.Object, View.IOnClickListener
        {
			private List<BookmarkLocal>	bookmarks{get;set;}
			View v;
            BookmarkLocal bookmark;
            BookmarksListAdapter parent;
			IServiceFactory factory;


			public DeleteButtonClickListener(IServiceFactory factory, BookmarksListAdapter parent, BookmarkLocal bookmark, View v)
            {
				this.factory = factory;
				this.parent = parent;
                this.bookmark = bookmark;
                this.v = v;
            }

			public void OnClick( View view )
            {
				Bookmark plainBookmark = bookmark;

				if (bookmark != null)
				{
					// The service is given a plain Bookmark, converted from the local wrapper with
					// DownCast.
					plainBookmark = bookmark.DownCast();
				}

				factory.Bookmarks.Delete(plainBookmark);

				// List.Remove uses Equals, so this removes the same bookmark object this row was
				// bound to, unless BookmarkLocal overrides Equals. In "Grouped" mode its publication
				// title goes too, so publicationNames stays in step with the rows.
				int index = parent.bookmarks.IndexOf(bookmark);
				parent.bookmarks.Remove(bookmark);
				if (parent.type == "Grouped") { parent.publicationNames.RemoveAt(index); }
				// Both notifications follow the removal so that the list binds its rows again
				// against the shorter data.
				parent.NotifyDataSetChanged();
				parent.NotifyDataSetInvalidated();
            }
        }
    }
}
