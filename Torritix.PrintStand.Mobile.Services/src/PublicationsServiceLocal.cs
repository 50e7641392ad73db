/*
 * Stores publications in a local SQLite database together with their payment models, each model's
 * products and its settings row. Reads fill in payment models for every publication found. ById
 * and category lookups also fill in the last issue from an issue store built over the same
 * database path. Save replaces the publication's payment models and settings as a whole, then
 * updates or inserts the publication row depending on an existence check made beforehand. A
 * missing id comes back as IdentifierDoesNotExistsException, which the composite service catches
 * to fall back to its master.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using Torritix.PrintStand.Mobile.Domain;
using ValvoLin.Utilities.Services;
using System.Threading.Tasks;
using ValvoLin.Utilities.SQLite;

namespace Torritix.PrintStand.Mobile.Services
{
    public class PublicationsServiceLocal : ServiceBase, IPublicationsServiceEditEnabled
    {


        SQLiteFluent db;

        // LastIssue is no column of Publication: it is read back from the issue store, which a save
        // seeds with it only while it holds no issue of the title (the issue refresh owns those rows).
        IssuesServiceLocal issues;






        public PublicationsServiceLocal(string dbPath)
        {
            this.db = new SQLiteFluent(dbPath);
            // The issue store opens the same database file, so issues and publications live in one
            // file.
            this.issues = new IssuesServiceLocal(null, dbPath);
            // Creates the publication, payment model, settings and product tables when the service
            // is built, before any query here runs against them.
            this.db.OpenConnection((conn) =>
            {
                conn.CreateTable<Publication>();
                conn.CreateTable<ItemPaymentModel>();
                conn.CreateTable<PaymentModelSettings>();
                conn.CreateTable<Product>();


            });
        }

        #region IPublicationsService implementation

        public string GetPublicationCoverUrl(int publicationId)
        {
            throw new NotImplementedException();
        }

        public List<Publication> SearchPublications(SearchCriteria criteria)
        {

            return this.db.Transaction((conn) =>
            {

                // The search string is passed as a parameter and wrapped in wildcards, so "news"
                // matches any title containing it and an empty string matches every title. Search
                // results get payment models but no LastIssue.
                List<Publication> pubs = conn.Query<Publication>(@"select * from Publication 
																						 where Title like ?", "%" + criteria.SearchString + "%").ToList();


                pubs.ForEach(p => { p.PaymentModels = GetPublicationPaymentModels(conn, p.Id); });

                return pubs;
            });
        }

        public Publication ById(object id)
        {
            return this.db.OpenConnection((conn) =>
            {

                try
                {

                    // Get throws InvalidOperationException when no row has this key, which the
                    // catch below turns into a missing-id error.
                    var pub = conn.Get<Publication>(id);
                    pub.PaymentModels = GetPublicationPaymentModels(conn, pub.Id);
                    // Takes the last issue in the order the issue store returns them, or null when
                    // the title has none.
                    pub.LastIssue = issues.GetIssuesForPublication(pub.Id).LastOrDefault();
                    return pub;
                }
                catch (InvalidOperationException e)
                {
                    // Only these two empty-sequence messages mean a missing id. Any other
                    // InvalidOperationException becomes DataStoreException.
                    if (e.Message.Equals("The source sequence is empty") || e.Message.Equals("Sequence contains no elements"))
                    {
                        throw new IdentifierDoesNotExistsException("Id does not exists", e);
                    }
                    else
                    {
                        throw new DataStoreException("Error", e);
                    }
                }
                catch (DataStoreException e)
                {
                    throw new IdentifierDoesNotExistsException("Id does not exists", e);
                }




            });
        }

        public List<Publication> GetPublicationsByCategory(int categoryId, PublicationFilterTypes filter)
        {
            return this.db.Transaction((conn) =>
            {
                // Joins through CategoryPublication and keeps rows whose PaymentFilter contains
                // the filter's enum name as a substring.
                List<Publication> pubs = conn.Query<Publication>(string.Format(@"select Publication.* from CategoryPublication
						  join Publication on CategoryPublication.PublicationId = Publication.Id
						where CategoryPublication.CategoryId = {0} and  PaymentFilter like '%{1}%'", categoryId, filter.ToString())).ToList();


                pubs.ForEach(p => { p.PaymentModels = GetPublicationPaymentModels(conn, p.Id); p.LastIssue = issues.GetIssuesForPublication(p.Id).LastOrDefault(); });

                return pubs;
            });
        }

        public List<Publication> GetUserPublications(User user)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Subscriptions are not kept locally, so offline there are none.
        /// </summary>
        public List<Subscription> GetSubscriptionsByEmail()
        {
            return new List<Subscription>();
        }

        public Task<Publication> GetByIdAsync(int id)
        {
            return Task.Factory.StartNew((object c) => { int pdId = (int)c; return ById(pdId); }, id);
        }

        public Task<List<Publication>> GetPublicationsByCategoryAsync(int categoryId, PublicationFilterTypes filter)
        {
            return Task.Factory.StartNew(() => { return GetPublicationsByCategory(categoryId, filter); });
        }

        public Task<List<Publication>> SearchPublicationsAsync(SearchCriteria criteria)
        {
            return Task.Factory.StartNew((object c) => { SearchCriteria crt = c as SearchCriteria; return SearchPublications(criteria); }, criteria);
        }

        public Task<List<Publication>> GetUserPublicationsAsync(User user)
        {
            throw new NotImplementedException();
        }



        #endregion

        private bool Exists(Publication pub)
        {
            return db.Transaction((conn) =>
            {
                // Counts rows with this Id. Any count above zero means the publication is already
                // stored.
                SQLiteCommand cmd = conn.CreateCommand(string.Format("select count(*) from Publication where Id='{0}'", pub.Id));
                return cmd.ExecuteScalar<int>() > 0;


            });
        }


        #region IEditEnabled implementation

        public Publication Save(Publication item)
        {
            // The check runs in its own transaction before the write connection opens, and it
            // decides between Update and Insert below.
            bool pubExists = Exists(item);
            return this.db.OpenConnection<Publication>((conn) =>
            {
                // Payment models are written before the publication row, so the publication's own
                // insert or update comes after its models are replaced.
                SavePublicationPaymentModels(conn, item);
                if (item.LastIssue != null && issues.GetIssueCountForPublication(item.Id) == 0)
                    issues.Save(item.LastIssue);

                if (pubExists)
                {
                    conn.Update(item);
                }
                else
                {
                    conn.Insert(item);

                }



                return item;
            });
        }

        public void Delete(Publication item)
        {
            this.db.Transaction((conn) =>
            {
                conn.Delete(item);
                DeletePublicationPaymentModels(conn, item.Id);
            });
        }

        public void DeleteById(object id)
        {
            // Loading the item first means a missing id throws IdentifierDoesNotExistsException
            // before anything is deleted.
            Publication item = ById(id);
            this.db.Transaction((conn) =>
            {
                conn.Delete(item);
                DeletePublicationPaymentModels(conn, item.Id);
            });
        }





        #endregion

        List<ItemPaymentModel> GetPublicationPaymentModels(SQLiteConnection conn, int publicationId)
        {


            // Only models stored with ItemType 'Title' belong to a publication, which matches what
            // SavePublicationPaymentModels stamps on them.
            List<ItemPaymentModel> pmodel = conn.Query<ItemPaymentModel>(string.Format(@"select * from ItemPaymentModel where ItemId={0} and ItemType='Title'"
                                                                                  , publicationId));

            foreach (var pm in pmodel)
            {
                pm.Products = conn.Query<Product>(string.Format(@"select * from Product where ItemId='{0}' and PaymentModelId='{1}'", publicationId, pm.Id)).ToList();
            }


            // Settings for all models come from one query. Models 3 and 5 give "in ('3','5')", and
            // each model then takes the first matching row, or null if there is none.
            var modelIds = string.Join(",", pmodel.ConvertAll((p) => { return string.Format("'{0}'", p.Id); }));
            var setQr = string.Format("select * from PaymentModelSettings where PaymentModelId in ({0})", modelIds);
            var setts = conn.Query<PaymentModelSettings>(setQr);
            pmodel.ForEach(p => { p.Settings = setts.FirstOrDefault(p2 => p2.PaymentModelId == p.Id); });

            return pmodel;
        }

        void DeletePublicationPaymentModels(SQLiteConnection conn, int publicationId)
        {
            // Removes every model row keyed to this publication through ItemId and ItemType.
            conn.Execute(string.Format(@"delete from ItemPaymentModel where ItemId={0} and ItemType='Title'", publicationId));
            try
            {
                conn.Execute(string.Format(@"delete from ItemPaymentModel where PublicationId={0}", publicationId));
            }
            catch (Exception e)
            {
                //Sometimes this column should not exist.
            }
        }

        void SavePublicationPaymentModels(SQLiteConnection conn, Publication pub)
        {
            // The whole set is deleted and then inserted again, so models missing from the item
            // are dropped from the database.
            DeletePublicationPaymentModels(conn, pub.Id);
            pub.PaymentModels.ForEach((p) =>
            {
                // Stamps each model with the publication id and the Title type so that
                // GetPublicationPaymentModels finds it again.
                p.ItemId = pub.Id;
                p.ItemType = ProductItemType.Title.ToString();
            });

            conn.InsertAll(pub.PaymentModels);

            // Settings are linked to model ids only after InsertAll, so each settings row gets the
            // id the model holds once inserted.
            var settings = pub.PaymentModels.ConvertAll((p) =>
            {
                if (p.Settings != null)
                {
                    p.Settings.PaymentModelId = p.Id;
                }

                return p.Settings;
            });

            settings = settings.FindAll(p => p != null);

            var ids = settings.ConvertAll((p) => { return string.Format("'{0}'", p.PaymentModelId); });
            // Old settings for these models are deleted first, so each model keeps a single
            // settings row after the insert.
            conn.Execute(string.Format("delete from PaymentModelSettings where PaymentModelId in ({0})", string.Join(",", ids)));

            conn.InsertAll(settings);
        }

        #region IRepositoryService implementation

        /// <summary>
        /// Forwards to the base event, so subscribers through the interface receive the
        /// notifications that NotifyRepositoryDataChanged raises.
        /// </summary>
        event EventHandler<RepositoryChangedEventArgs> IRepositoryService<Publication>.OnRepositoryDataChanged
        {
            add
            {
                 base.OnRepositoryDataChanged +=value;
            }
            remove
            {
               base.OnRepositoryDataChanged -= value;
            }
        }

        void IRepositoryService<Publication>.NotifyRepositoryDataChanged(object sender, RepositoryChangedEventArgs args)
        {
           this.NotifyRepositoryDataChanged(sender,args);
        }
        #endregion
    }
}
