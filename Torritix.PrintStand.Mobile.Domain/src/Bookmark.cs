/*
 * Bookmark holds the stored fields of a bookmark, with Id marked as primary key and read from and
 * written to JSON as "_id". BookmarkLocal copies those seven fields from a Bookmark and adds an
 * Issue and a page image path. DownCast copies the fields back out. BookmarkSection groups
 * BookmarkLocal items under a title.
 */
using ValvoLin.Utilities.SQLite;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Torritix.PrintStand.Mobile.Domain.Annotations;

namespace Torritix.PrintStand.Mobile.Domain
{
	/// <summary>
	/// A remote data model to back the BookmarkLocal class.
	/// </summary>
	public class Bookmark
	{
		public Bookmark ()
		{
		}
			
		[PrimaryKey]
		[JsonProperty("_id")]
        public string Id { get; set; }
        public string UserId { get; set; }
        public DateTime Date { get; set; }  
		public int IssueId { get; set; }		
		public string BookmarkName { get; set; }
		public int PageNumber { get; set; }
		public string BookmarkNote { get; set; }
    }

    public class BookmarkLocal : Bookmark
    {
    	private Issue _issue;
    	private string _pageImagePath;

		/// <summary>
		/// Each base property is copied by hand, so a field added to Bookmark must also be added
		/// here and in DownCast, or it is dropped.
		/// </summary>
		public BookmarkLocal (Bookmark bookmark)
		{
			BookmarkName = bookmark.BookmarkName;
			BookmarkNote = bookmark.BookmarkNote;
			Date = bookmark.Date;
			Id = bookmark.Id;
			IssueId = bookmark.IssueId;
			UserId = bookmark.UserId;
			PageNumber = bookmark.PageNumber;
		}

    	public Issue Issue
    	{
    		get { return _issue; }
    		set { _issue = value; }
    	}

    	public string PageImagePath
    	{
    		get { return _pageImagePath; }
    		set { _pageImagePath = value; }
    	}

    	/// <summary>
    	/// Returns a new object whose runtime type is Bookmark, so Issue and PageImagePath are not
    	/// carried along.
    	/// </summary>
    	public Bookmark DownCast()
    	{
    		var bookmark = new Bookmark ();
			bookmark.BookmarkName = BookmarkName;
			bookmark.BookmarkNote = BookmarkNote;
			bookmark.Date = Date;
			bookmark.Id = Id;
			bookmark.IssueId = IssueId;
			bookmark.UserId = UserId;
			bookmark.PageNumber = PageNumber;
    		return bookmark;
    	}

	}

	public class BookmarkSection
	{
		private string _title;

		public string Title 
		{
			get{ return _title; } 
			set{ _title = value; }
		}
		private IList<BookmarkLocal> _bookmarks;

		public IList<BookmarkLocal> Bookmarks 
		{
			get{ return _bookmarks; } 
			set{ _bookmarks = value; }
		}
		public BookmarkSection(){}
	}
}
