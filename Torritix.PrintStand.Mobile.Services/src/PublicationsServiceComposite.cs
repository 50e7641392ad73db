/*
 * Publication lookups answer at once from the first slave service and refresh from the master
 * service in the background. The background task fetches the same query from the master, copies
 * the result into every slave through SyncIfSet when SyncMasterWithSlaves is on, and then raises
 * the repository-changed event so listeners can read again. ById limits its background refresh to
 * once per configured interval for each id. When the slave has no such publication, ById fetches
 * it from the master synchronously instead. Cover URLs and subscriptions go to the master
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValvoLin.Utilities.Services;
using Torritix.PrintStand.Mobile.Domain;
using System.Threading.Tasks;
using System.Collections;
using ValvoLin.Utilities.SQLite;

namespace Torritix.PrintStand.Mobile.Services
{
    public class PublicationsServiceComposite : CompositeServiceBase<IPublicationsService>, IPublicationsService
    {
        /// <summary>
        /// Supplies the device platform and the logger, and gives the database path and
        /// configuration to the constructors.
        /// </summary>
        IServiceFactory factory;
        /// <summary>
        /// Keeps the refresh timing that ById checks before starting a background master fetch.
        /// </summary>
        ServiceBaseWithSyncCheck syncCheck;
        /// <summary>
        /// Read once when the object is built, so later configuration changes do not reach the
        /// refresh intervals.
        /// </summary>
        TorritixConfiguration config;

        public PublicationsServiceComposite(IServiceFactory factory, IPublicationsService master)
            : base(master)
        {
            this.factory = factory;
            this.syncCheck = new ServiceBaseWithSyncCheck(factory.DatabasePath);
            this.config = factory.Configuration.GetConfig();
        }

        public PublicationsServiceComposite(IServiceFactory factory, IPublicationsService master, params IPublicationsService[] slaves)
            : base(master, slaves)
        {
            this.factory = factory;
            this.syncCheck = new ServiceBaseWithSyncCheck(factory.DatabasePath);
            this.config = factory.Configuration.GetConfig();
        }

        public string GetPublicationCoverUrl(int publicationId)
        {
            return MasterService.GetPublicationCoverUrl(publicationId);
        }

        public List<Publication> SearchPublications(SearchCriteria criteria)
        {
            // The caller gets this local result straight away and never waits for the master.
            List<Publication> pubs = SlaveServices[0].SearchPublications(criteria);

           
            // The task is started and not awaited, so fresher master data reaches callers only
            // later, through the repository-changed event.
            Task.Factory.StartNew(() =>
            {

                return MasterService.SearchPublications(criteria);

            }).ContinueWith((Task<List<Publication>> r) =>
            {
                if (r.IsFaulted)
                {
                    factory.Loger.LogException("PUBLICATIONS_SERVICE_COMPOSITE", r.Exception, true);
                    throw r.Exception;
                }
                else
                {
                    // Slaves are updated before the event fires, so a listener that reads the
                    // slave again sees the master's data.
                    SyncIfSet(r.Result);
                   

                    this.NotifyRepositoryDataChanged(this, new RepositoryChangedEventArgs());
                }

            });

            return pubs;

        }

        public Publication ById(object id)
        {
            // Each id has its own key, so publication 42 uses "PublicationById-42" and its refresh
            // interval is timed apart from the others.
            string cKey = "PublicationById-"+ id.ToString();
            try
            {

                Publication item = SlaveServices[0].ById(id);
                // On Windows a null from the slave means a synchronous master fetch. The master
                // result is stored and returned without the interval check.
                if (item == null && factory.Device.PlatformType == PlatformType.Windows)
                {
                    Publication pubById =  MasterService.ById(id);
                    SyncIfSet(new List<Publication>() { pubById });
                    return pubById;
                }


                // Within the interval the cached slave item is returned and no master call is
                // made.
                if (this.syncCheck.IsRefreshNeeded(cKey, this.config.ContentSyncIntervals.GetPublicationById))
                {

                    Task.Factory.StartNew(() =>
                    {

                        Publication pub = MasterService.ById(id);

                        SyncIfSet(new List<Publication>() { pub });
                        return pub;

                    }).ContinueWith((Task<Publication> r) =>
                    {
                        if (r.IsFaulted)
                        {
                            factory.Loger.LogException("REFRESH_PUBLICATION", r.Exception, true);
                        }
                        else
                        {
                            // The refreshed publication travels in the args under "item", so
                            // listeners can update that one entry. Search and category refreshes
                            // send empty args.
                            var args = new Dictionary<string,object>();
                            args.Add("item",r.Result);
                            this.NotifyRepositoryDataChanged(this, new RepositoryChangedEventArgs(args));
                        }

                    });

                }

                return item;

            }
            catch (IdentifierDoesNotExistsException e)
            {
                // A slave that reports a missing id falls back to the master on any platform.
                Publication pubById =  MasterService.ById(id);
                // A null master result is returned but not saved into the slaves.
                if (pubById != null)
                {
                    SyncIfSet(new List<Publication>() { pubById });
                }
                return pubById;
            }

        }

        public List<Publication> GetPublicationsByCategory(int categoryId, PublicationFilterTypes filter)
        {
            List<Publication> pubs = SlaveServices[0].GetPublicationsByCategory(categoryId, filter);

            Task.Factory.StartNew(() =>
            {
                return MasterService.GetPublicationsByCategory(categoryId, filter);

            }).ContinueWith((Task<List<Publication>> remRes) =>
            {
                if (remRes.IsFaulted)
                {
                    factory.Loger.LogException("PUBLICATIONS_SERVICE_COMPOSITE", remRes.Exception, true);
                    throw remRes.Exception;
                }
                else
                {
                    SyncIfSet(remRes.Result);

                    this.NotifyRepositoryDataChanged(this, new RepositoryChangedEventArgs());
                }

            });

            return pubs;

        }

        public List<Publication> GetUserPublications(User user)
        {
            throw new NotImplementedException();
        }

        public List<Subscription> GetSubscriptionsByEmail()
        {
            return MasterService.GetSubscriptionsByEmail();
        }

        /// <summary>
        /// Does nothing when syncing is off. Otherwise it saves every publication into each slave
        /// in turn. A slave that is not edit-enabled stops the loop with NotSupportedException, so
        /// later slaves are not updated.
        /// </summary>
        void SyncIfSet(IEnumerable<Publication> pubs)
        {
            if (this.SyncMasterWithSlaves)
            {

                foreach (var slave in this.SlaveServices)
                {
                    if (slave is IEditEnabled<Publication>)
                    {
                        var editableSlave = slave as IPublicationsServiceEditEnabled;



                        // Each slave is written inside a context that pairs it with the master. A
                        // failed save is logged and rethrown as ServiceSyncException carrying that
                        // context.
                        using (var sync = new ServiceSyncContext(this.MasterService, slave))
                        {
                            try
                            {
                                foreach (var pub in pubs)
                                {
                                    editableSlave.Save(pub);
                                }

                            }
                            catch (Exception e)
                            {
                                factory.Loger.LogException("PUBLICATIONS_SERVICE_COMPOSITE", e, true);
                                throw new ServiceSyncException(sync, "Sync Error", e);

                            }
                        };
                    }
                    else
                    {
                        NotSupportedException notSupported = new NotSupportedException("All Slaves must inherit from IEditEnabled interface");
                        factory.Loger.LogException("PUBLICATIONS_SERVICE_COMPOSITE", notSupported, true);
                        throw notSupported;
                    }
                }


            }
        }
        public Task<Publication> GetByIdAsync(int id)
        {
            // The id travels as task state and is unboxed inside the task, which then runs the
            // full ById path, fallback and refresh included.
            return Task.Factory.StartNew((object c) => { int pdId = (int)c; return ById(pdId); }, id);
        }

        public Task<List<Publication>> GetPublicationsByCategoryAsync(int categoryId, PublicationFilterTypes filter)
        {


            return Task.Factory.StartNew(() =>
            {
                // The background work runs the same slave-first path, so this task's result is
                // also the local data.
                return GetPublicationsByCategory(categoryId, filter);
            });
        }

        public Task<List<Publication>> SearchPublicationsAsync(SearchCriteria criteria)
        {
            return Task.Factory.StartNew((object c) => { SearchCriteria crt = c as SearchCriteria; return SearchPublications(criteria); }, criteria);
        }

        public Task<List<Publication>> GetUserPublicationsAsync(User user)
        {
            throw new NotImplementedException();
        }



        #region IRepositoryService implementation


        /// <summary>
        /// The explicit interface event forwards to the base event. Handlers added through the
        /// interface therefore share the list that NotifyRepositoryDataChanged raises.
        /// </summary>
        event EventHandler<RepositoryChangedEventArgs> IRepositoryService<Publication>.OnRepositoryDataChanged
        {
            add
            {
                base.OnRepositoryDataChanged += value;
            }
            remove
            {
                base.OnRepositoryDataChanged -= value;
            }
        }

        void IRepositoryService<Publication>.NotifyRepositoryDataChanged(object sender, RepositoryChangedEventArgs args)
        {
            this.NotifyRepositoryDataChanged(sender, args);
        }
        #endregion
}
}
