/*
 * Fetches publications and subscriptions from a REST service at baseUrl and fills in cover URLs
 * locally. Each call builds a RestRequest and runs it through PrintStandReponse.ExecuteRest.
 * Lookup results then get CoverImageUrl from GetPublicationCoverUrl on each non-null publication.
 * The Async variants run the synchronous calls on the task pool. Only the users service is kept
 * from the constructor, and its token is sent as the "mwr.sid" cookie for subscriptions. The
 * explicitly implemented repository event and notify method forward to ServiceBase.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValvoLin.Utilities;
using ValvoLin.Utilities.Services;
using Torritix.PrintStand.Mobile.Domain;
using Newtonsoft.Json;
using ValvoLin.Utilities.Serialization;
using Torritix.PrintStand.Mobile.Services.Utils;

namespace Torritix.PrintStand.Mobile.Services
{
    public class PublicationsServiceRemote : ServiceBase, IPublicationsService
    {
        private readonly string baseUrl;  
        private readonly IUsersService users;
        
        public PublicationsServiceRemote(string baseUrl, IStorageService storageRepo, IUsersService usersRepo, IContentDeliveryService cdn)
        {
            this.baseUrl = baseUrl;
            this.users = usersRepo;
        }

        /// <summary>
        /// The search string goes into the URL path escaped as one segment, so the service sees it
        /// exactly as the caller typed it.
        /// </summary>
        public List<Domain.Publication> SearchPublications(Domain.SearchCriteria criteria)
        {
            var request = new RestRequest(Method.GET)
            {
                Service = this,
                Resource = string.Format("svc/publications/search/{0}", Uri.EscapeDataString(criteria.SearchString)),
                RequestFormat = DataFormat.Json
            };

            var result = PrintStandReponse<List<Domain.Publication>>.ExecuteRest(request, this.baseUrl);
            // Null entries in the returned list are left as they are. Only real publications get a
            // cover URL.
            foreach (var pub in result)
            {
                if (pub != null)
                {
                    pub.CoverImageUrl = GetPublicationCoverUrl(pub.Id);
                }
            }
            return result;
        }

        /// <summary>
        /// The id goes into the path through its ToString value without escaping, unlike the search
        /// string.
        /// </summary>
        public Domain.Publication ById(object id)
        {
            var request = new RestRequest(Method.GET)
            {
                Service = this,
                Resource = string.Format("svc/publications/{0}", id),
                RequestFormat = DataFormat.Json
            };

            var pub = PrintStandReponse<Domain.Publication>.ExecuteRest(request, this.baseUrl);
            if (pub != null)
            {
                pub.CoverImageUrl = GetPublicationCoverUrl(pub.Id);
            }
            return pub;
        }

        // api/resources/titles/{id}/cover
        public string GetPublicationCoverUrl(int publicationId)
        {
            // baseUrl is joined into the format string itself, so any braces in it would be read
            // as placeholders. Example: publication 5 gives baseUrl + "/resources/titles/5/cover".
            return string.Format(this.baseUrl + "/resources/titles/{0}/cover", publicationId);
        }

        public List<Publication> GetUserPublications(Domain.User user)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The server finds the user by the session cookie.
        /// </summary>
        public List<Subscription> GetSubscriptionsByEmail()
        {
            var request = new RestRequest(Method.GET)
            {
                Service = this,
                Resource = "svc/subscriptions",
                RequestFormat = DataFormat.Json
            };
            // The session token from the users service goes in the "mwr.sid" cookie that the
            // server uses to identify the user.
            request.AddParameter("mwr.sid", users.AuthorisationToken, ParameterType.Cookie);
            return PrintStandReponse<List<Subscription>>.ExecuteRest(request, this.baseUrl);
        }


        public List<Publication> GetPublicationsByCategory(int categoryId, PublicationFilterTypes filter = PublicationFilterTypes.Paid)
        {
            var request = new RestRequest(Method.GET)
            {
                Service = this,
                Resource = string.Format("svc/categories/{0}/publications", categoryId),
                Parameters = { new Parameter { Name = "paymentFilter", Value = filter.ToString(), Type = ParameterType.GetOrPost } },
            };


            request.RequestFormat = DataFormat.Json;

            var result = PrintStandReponse<List<Publication>>.ExecuteRest(request, this.baseUrl);
            foreach (var pub in result)
            {
                if (pub != null)
                {
                    pub.CoverImageUrl = GetPublicationCoverUrl(pub.Id);
                }
            }
            return result;
        }


        public Task<List<Domain.Publication>> SearchPublicationsAsync(Domain.SearchCriteria criteria)
        {
            // Any exception from the synchronous call surfaces through the returned task, not at
            // this call.
            return Task.Factory.StartNew(() => SearchPublications(criteria));
        }

        public Task<List<Publication>> GetPublicationsByCategoryAsync(int categoryId, PublicationFilterTypes filter)
        {
            return Task.Factory.StartNew(() => GetPublicationsByCategory(categoryId, filter));
        }

        public Task<List<Publication>> GetUserPublicationsAsync(User user)
        {
            return Task.Factory.StartNew(() => GetUserPublications(user));
        }

      
        public Task<Publication> GetByIdAsync(int id)
        {
            return Task.Factory.StartNew(() => ById(id));
        }

        /// <summary>
        /// Ids become repeated query parameters. Example: ids 3 and 8 give
        /// "svc/publications/multi?id=3&amp;id=8". No ids give "svc/publications/multi?". Values
        /// are not escaped, and a null id throws on ToString.
        /// </summary>
        public List<Publication> ByIdMulti(params object[] ids)
        {
            var request = new RestRequest(Method.GET)
            {
                Service = this,
                RequestFormat = DataFormat.Json
            };

            var parms = new List<string>();
            foreach (var id in ids)
            {
                parms.Add("id=" + id.ToString());
            }
            request.Resource = string.Format("svc/publications/multi?{0}", string.Join("&", parms.ToArray()));

            var result = PrintStandReponse<List<Publication>>.ExecuteRest(request, this.baseUrl);
            foreach (var pub in result)
            {
                if (pub != null)
                {
                    pub.CoverImageUrl = GetPublicationCoverUrl(pub.Id);
                }
            }
            return result;
        }


        /// <summary>
        /// The explicit interface event adds and removes handlers on the event ServiceBase exposes,
        /// so both share one subscriber list.
        /// </summary>
        event EventHandler<RepositoryChangedEventArgs> IRepositoryService<Publication>.OnRepositoryDataChanged
        {
            add { base.OnRepositoryDataChanged += value; }
            remove { base.OnRepositoryDataChanged -= value; }
        }

        void IRepositoryService<Publication>.NotifyRepositoryDataChanged(object sender, RepositoryChangedEventArgs args)
        {
            base.NotifyRepositoryDataChanged(sender, args);
        }
    }

}
