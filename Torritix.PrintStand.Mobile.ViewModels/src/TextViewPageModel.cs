/*
 * Page state for reading an issue in text view: the page shown, the issue, a URL, display settings
 * and a debug flag. Only PageNumber changes raise PropertyChanged. WillChangePage is raised only
 * when a caller invokes FirePageChangeEvent. Next and previous availability comes from the page's
 * position in the issue's included pages.
 */
using Torritix.PrintStand.Mobile.Domain;
using System;
using System.ComponentModel;

namespace Torritix.PrintStand.Mobile.ViewModels
{
	public class TextViewPageModel : INotifyPropertyChanged
	{ 
		public EventHandler<EventArgs> WillChangePage;
		private TextViewViewSettings viewSettings;

		public TextViewViewSettings ViewSettings 
		{
			get { return viewSettings; }
			set { viewSettings = value; }
		}
		
		string url;

		public string Url 
		{
			get { return url; }
			set { url = value; }
		}
		
		int pageNumber;

		public int PageNumber 
		{
			get { return pageNumber; }
			set 
			{
				if (pageNumber != value) 
				{
					pageNumber = value;
					if (PropertyChanged != null)
						PropertyChanged (this, new PropertyChangedEventArgs ("PageNumber"));
				}
			}
		}
		
		Issue issue;

		public Issue Issue 
		{
			get { return issue; }
			set { issue = value; }
		}
		
		bool inDebug;

		public bool InDebug 
		{
			get { return inDebug; }
			set { inDebug = value; }
		}
		
		public bool HasNextPage 
		{
			// Issue must be set before this is read. With 5 included pages, position 3 gives true
			// and position 4 gives false.
			get { return Issue.TextViewPositionForPageNumber(PageNumber) < Issue.TextViewIncludedPages.Count-1; }
		}

		public bool HasPreviousPage 
		{
			get { return Issue.TextViewPositionForPageNumber(PageNumber) > 0; }
		}
		
		public TextViewPageModel ()
		{
			// Every instance starts with the shared settings object that Default caches, not with
			// a copy of it.
			ViewSettings = TextViewViewSettings.Default;
		}
		
		public TextViewPageModel ( Issue issue , int pageNumber = 1 ) : this ()
		{
			Issue = issue;
			// The field starts at 0, so the default of 1 counts as a change; no handler can be
			// attached yet to see the event.
			PageNumber = pageNumber;
		}
		
		public void FirePageChangeEvent () 
		{
			if ( WillChangePage != null  ) 
				WillChangePage ( this , new EventArgs () );
		}
		
		/// <summary>
		/// Copies everything except PageNumber, which stays 0, and the handlers. ViewSettings stays
		/// the same shared instance.
		/// </summary>
		public TextViewPageModel Clone ()
		{
			return new TextViewPageModel { Issue = Issue , Url = Url , ViewSettings = ViewSettings , InDebug = InDebug };
		}
		
		public event PropertyChangedEventHandler PropertyChanged; 
			
	}
}
