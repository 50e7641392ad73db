/*
 * Presents one bookmark service built from a master service and the slave services held by the
 * base class. Every read and every save goes to the master first. When SyncMasterWithSlaves is on,
 * the bookmarks the master returned are then saved into each slave, so the slaves mirror what the
 * master served. Deletes go to the master and then to each slave whatever the flag says. The
 * authorisation token comes from the master alone.
 */
using System;
using System.Collections.Generic;
using ValvoLin.Utilities.Services;
using Torritix.PrintStand.Mobile.Domain;

namespace Torritix.PrintStand.Mobile.Services
{
    public class BookmarkServiceComposite : CompositeServiceBase<IBookmarksService>, IBookmarksService
    {
        private IServiceFactory factory;

        /// <summary>
        /// This constructor passes no slaves to the base and only stores the factory.
        /// </summary>
        public BookmarkServiceComposite(IServiceFactory factory, IBookmarksService masterService):base(masterService)
        {
            this.factory = factory;
            this.SyncMasterWithSlaves = true;
        }

        public BookmarkServiceComposite(IBookmarksService masterService, params IBookmarksService[] slaves)
            : base(masterService, slaves)
        {
            this.SyncMasterWithSlaves = true; 
        }

        public List<Bookmark> SearchBookmarks(SearchCriteria criteria)
        {
            List<Bookmark> bookmarks = this.MasterService.SearchBookmarks(criteria);
            SyncIfSet(bookmarks);
            return bookmarks;
        }

        public List<Bookmark> GetBookmarksByIssueAndPage(int IssueId, int PageNumber)
        {
            List<Bookmark> bookmarks = this.MasterService.GetBookmarksByIssueAndPage(IssueId, PageNumber);
            SyncIfSet(bookmarks);
            return bookmarks;
        }


        public Bookmark ById(object id)
        {
            Bookmark bookmark = this.MasterService.ById(id);
            // The single result is wrapped in a one-item list so it takes the same sync path as
            // the list results.
            SyncIfSet(new List<Bookmark>() { bookmark });
            return bookmark;
        }

        public List<Bookmark> GetUsersBookmarks()
        {
            List<Bookmark> bookmarks = this.MasterService.GetUsersBookmarks();
            SyncIfSet(bookmarks);
            return bookmarks;
        }

        public Bookmark Save(Bookmark bookmark)
        {
            bookmark = this.MasterService.Save(bookmark);
            SyncIfSet(new List<Bookmark>() { bookmark });
            return bookmark;
        }


        public string AuthorisationToken
        {
            get { return MasterService.AuthorisationToken; }
        }
          

        /// <summary>
        /// This string overload and the object overload below do the same master-then-slaves
        /// delete, and a string argument binds to this one.
        /// </summary>
        public void DeleteById(string id)
        {
            this.MasterService.DeleteById(id);
            foreach (var slave in SlaveServices)
                slave.DeleteById(id);
        } 

        private void SyncIfSet(List<Bookmark> items)
        {
            if (SyncMasterWithSlaves)
                SyncBookmarks(items);
        }

        /// <summary>
        /// Slaves are handled in order, each inside its own ServiceSyncContext that names the
        /// master and that slave. The first failing Save is rethrown as a ServiceSyncException
        /// carrying that context. Later slaves then get no copies, while earlier slaves keep what
        /// they already saved.
        /// </summary>
        private void SyncBookmarks(List<Bookmark> items)
        {
            foreach (var slave in SlaveServices)
            {
                using (var ctx = new ServiceSyncContext(this.MasterService, slave))
                {
                    try
                    {
                        foreach (var item in items)
                        {
                            slave.Save(item);
                        }
                    }
                    catch (Exception e)
                    {
                        throw new ServiceSyncException(ctx, "Sync Error", e);
                    }
                }
            }
        }


        /// <summary>
        /// If the master delete throws, no slave is touched. A slave that throws stops the loop at
        /// that slave.
        /// </summary>
        public void Delete(Bookmark item)
        {
            MasterService.Delete(item);
            SlaveServices.ForEach(p =>
                {
                    p.Delete(item);
                });
        }


        public void DeleteById(object id)
        {
            MasterService.DeleteById(id);
            SlaveServices.ForEach(p =>
            {
                p.DeleteById(id);
            });
        }
    }
}
