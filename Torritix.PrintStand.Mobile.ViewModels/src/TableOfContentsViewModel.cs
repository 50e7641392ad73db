namespace Torritix.PrintStand.Mobile.ViewModels
{
	using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    using Domain;
    using Services;
    using Services.Utils;
    using ValvoLin.Utilities.Services;

	/// <summary>
	/// Table of Contents View Model.
	/// </summary>
	public class TableOfContentsViewModel : INotifyPropertyChanged, IDisposable
	{
        #region Private Members

        private TableOfContentsStyle style;
        private IServiceFactory factory;
        private Issue issue;
        private bool showAsDialog;
        private List<TableOfContentsItem> tocList;
        private string selectedToc;
        private bool allowsSelection = true;
        private bool showImageInCell = true;
        private bool visible;
        private ViewModelViewState viewModelViewState;

        #endregion

        #region Constructor and Init

        public TableOfContentsViewModel(IServiceFactory factory, Issue issue)
		{
            this.Factory = factory;
			this.Issue = issue;           
			this.SelectedToc = null;
			this.Visible = false;
            // Setup Event for Notification
            (factory.TableOfContents as ServiceBase).OnRepositoryDataChanged += new EventHandler<RepositoryChangedEventArgs>(RepositoryDataChanged);
		}

        #endregion

        #region Properties

        public bool AllowsSelection
        {
            get { return allowsSelection; }
            set { allowsSelection = value; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets or sets the style.
        /// </summary>
        /// <value>The style.</value>
        public TableOfContentsStyle Style
        {
            get
            {
                // A null style falls back to the default on read, so setting Style to null, as
                // Dispose does, resets it rather than leaving it empty.
                if (style == null)
                {
                    style = TableOfContentsStyle.Default;
                }
                return style;
            }
            set
            {
                if (value != style)
                {
                    style = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("Style"));
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the factory.
        /// </summary>
        /// <value>The factory.</value>
        public IServiceFactory Factory
        {
            get { return factory; }
            set { factory = value; }
        }

        /// <summary>
        /// Gets or sets the issue.
        /// </summary>
        /// <value>The issue.</value>
        public Issue Issue
        {
            get { return issue; }
            set { issue = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show as dialog.
        /// </summary>
        /// <value><c>true</c> if show as dialog; otherwise, <c>false</c>.</value>
        public bool ShowAsDialog
        {
            get { return showAsDialog; }
            set { showAsDialog = value; }
        }

        /// <summary>
        /// Gets or sets the toc list.
        /// </summary>
        /// <value>The toc list.</value>
        public List<TableOfContentsItem> TocList
        {
            get 
            { 
                if (tocList == null) 
                {
                    // The list loads lazily on first read; the -1 argument is passed through
                    // unchanged.
                    this.tocList = this.Factory.TableOfContents.GetTocForIssue(Issue.Id, -1);   
                }
                return tocList;
            }
            set 
            { 
                if (tocList != value) 
                {
                    tocList = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("TocList"));
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected toc.
        /// </summary>
        /// <value>The selected toc.</value>
        public string SelectedToc
        {
            get { return selectedToc; }
            set 
            { 
                // Unlike the other setters, this one raises PropertyChanged even when the value is
                // the same, so selecting the same entry again still notifies listeners.
                selectedToc = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("SelectedToc"));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show image in cell].
        /// </summary>
        /// <value><c>true</c> if [show image in cell]; otherwise, <c>false</c>.</value>
        public bool ShowImageInCell
        {
            get { return showImageInCell; }
            set { showImageInCell = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="TableOfContentsViewModel"/> is visible.
        /// </summary>
        /// <value><c>true</c> if visible; otherwise, <c>false</c>.</value>
        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }

        /// <summary>
        /// Gets or sets the state of the view model view.
        /// </summary>
        /// <value>The state of the view model view.</value>
        public ViewModelViewState ViewModelViewState
        {
            get
            {
                return viewModelViewState;
            }
            set
            {
                if (viewModelViewState != value)
                {
                    viewModelViewState = value;

                    // Raise the event to report that the state has changed
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("ViewModelViewState"));
                    }
                }
            }
        }

        /// <summary>
        /// Returns 0 when nothing is selected. The backing field is read directly, so TocList must
        /// already have been loaded; otherwise the lookup fails on a null list, and it also fails
        /// if no entry matches the selected id.
        /// </summary>
        public int CurrentPage
        {
            get
            { 
                // Make sure a TOC entry is selected
                if (selectedToc != null)
                {
                    // Find the Page Number for the TOC entry
                    return tocList.Find(p => p.Id == selectedToc).PageNumber;
                }
                else 
                { 
                    return 0;
                }
            }
        }

        #endregion

        #region Create Method

        /// <summary>
        /// Creates a table of contents view model.
        /// </summary>
        /// <param name="factory">The factory.</param>
        /// <param name="issue">The issue.</param>
        /// <param name="isDialog">if set to <c>true</c> [is dialog].</param>
        /// <returns></returns>
		public static TableOfContentsViewModel Create(IServiceFactory factory, Issue issue, bool isDialog = false)
		{
			// The initializer runs after the constructor, so ShowAsDialog is set only after the
			// repository handler has been attached.
			return new TableOfContentsViewModel(factory, issue)
			{
				ShowAsDialog = isDialog
			};
		}

        #endregion

        #region Event Methods

        /// <summary>
        /// Reloads the toc list when the repository data changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="ValvoLin.Utilities.Services.RepositoryChangedEventArgs"/> instance containing the event data.</param>
        private void RepositoryDataChanged(object sender, RepositoryChangedEventArgs args) 
        {
            // Assigning a new list raises TocList once through the setter, and the lines below
            // raise it a second time, so listeners receive two notifications for each change.
            this.TocList = this.Factory.TableOfContents.GetTocForIssue(Issue.Id, -1);            
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("TocList"));
            }
        }

        #endregion

        #region IDisposable methods

        /// <summary>
        /// Dispose method.
        /// </summary>
        public void Dispose()
        {
            // Remove Notification Event
            (Factory.TableOfContents as ServiceBase).OnRepositoryDataChanged -= RepositoryDataChanged;
            // Style is cleared through its setter, so PropertyChanged can still fire during
            // disposal.
            Style = null;
            Issue = null;
            tocList = null;
            selectedToc = null;
        }

        #endregion
    }
}
