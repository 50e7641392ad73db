/*
 * Talks to the remote bookmark REST API. Each method builds a RestRequest for a relative resource
 * under "svc/bookmarks", attaches the current user's token as the "mwr.sid" cookie and asks for
 * JSON. It then runs the request through PrintStandReponse<T>.ExecuteRest against the base URL
 * given at construction and returns the parsed result. The token is read through the
 * AuthorisationToken property on every request, so any call throws NotAuthorizedServiceException
 * once the user has no token.
 */
using System;
using System.Collections.Generic;
using ValvoLin.Utilities.Services;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Services.Utils;

namespace Torritix.PrintStand.Mobile.Services
{
    public class BookmarksService : ServiceBase,IBookmarksService
    {

        private string baseUrl;
        private IServiceFactory factory;

        /// <summary>
        /// Reads the token from the factory's user service on each access and throws when it is
        /// null, rather than letting a request go out without a session cookie.
        /// </summary>
        public string AuthorisationToken
        {
            get { 
                
                if (factory.Users.AuthorisationToken == null){
                    throw new NotAuthorizedServiceException();
                }
                return factory.Users.AuthorisationToken;
            }
        }

        public BookmarksService(IServiceFactory factory,string baseUrl)
        {
            this.factory = factory;
            // Reading the property here makes construction throw NotAuthorizedServiceException
            // when no user token is present, before baseUrl is stored.
            var t = AuthorisationToken;
            this.baseUrl = baseUrl;
        }

        public List<Bookmark> SearchBookmarks(SearchCriteria criteria)
        {
            RestRequest request = new RestRequest(Method.GET);
            request.Service = this;
            // The search text is placed in the URL path escaped as one segment; an empty string
            // yields "svc/bookmarks/search/".
            request.Resource = string.Format("svc/bookmarks/search/{0}", Uri.EscapeDataString(criteria.SearchString));
            request.AddParameter("mwr.sid", AuthorisationToken, ParameterType.Cookie);
            request.RequestFormat = DataFormat.Json;
            return PrintStandReponse<List<Bookmark>>.ExecuteRest(request, baseUrl);
        }


        public List<Bookmark> GetBookmarksByIssueAndPage(int IssueId, int PageNumber)
        {
            RestRequest request = new RestRequest(Method.GET);
            request.Service = this;
            // Issue and page become path segments; for example, issue 12 and page 3 give
            // "svc/bookmarks/12/3".
            request.Resource = string.Format("svc/bookmarks/{0}/{1}",IssueId,PageNumber);
            request.AddParameter("mwr.sid", AuthorisationToken, ParameterType.Cookie);
            request.RequestFormat = DataFormat.Json;
            return PrintStandReponse<List<Bookmark>>.ExecuteRest(request, baseUrl);
        }

        #region IBookmarksService Members

        public List<Bookmark> GetUsersBookmarks()
        {
            RestRequest request = new RestRequest(Method.GET);
            request.Service = this;
            request.Resource = string.Format("svc/bookmarks");
            request.AddParameter("mwr.sid", AuthorisationToken, ParameterType.Cookie);
            request.RequestFormat = DataFormat.Json;
            return PrintStandReponse<List<Bookmark>>.ExecuteRest(request, baseUrl);
        }

        #endregion

       

        #region IBookmarksService Members


        public Bookmark ById(object id)
        {
            RestRequest request = new RestRequest(Method.GET);
            request.Service = this;
            // The id is formatted through string.Format, so a null id formats as empty and gives
            // "svc/bookmarks/".
            request.Resource = string.Format("svc/bookmarks/{0}",id);
            request.AddParameter("mwr.sid", AuthorisationToken, ParameterType.Cookie);
            request.RequestFormat = DataFormat.Json;
            return PrintStandReponse<Bookmark>.ExecuteRest(request, baseUrl);
        }

        #endregion

        #region IEditEnabled<Bookmark> Members

        public Bookmark Save(Bookmark bookmark)
        {
            RestRequest request = new RestRequest(Method.POST);
            request.Service = this;
            request.Resource = "svc/bookmarks";
            request.AddParameter("mwr.sid", AuthorisationToken, ParameterType.Cookie);
            request.RequestFormat = DataFormat.Json;
            // The bookmark is serialised as the JSON body of the POST. The value returned is the
            // one parsed from the server's response, not the argument passed in.
            request.AddBody(bookmark);
            return PrintStandReponse<Bookmark>.ExecuteRest(request, baseUrl);
        }

        public void DeleteById(object id)
        {
            // Deletion is a GET to the delete/{id} path. The boolean in the response is parsed but
            // not returned to the caller.
            RestRequest request = new RestRequest(Method.GET);
            request.Service = this;
            request.Resource = String.Format("svc/bookmarks/delete/{0}",id);
            request.AddParameter("mwr.sid", AuthorisationToken, ParameterType.Cookie);            
            request.RequestFormat = DataFormat.Json;            
            PrintStandReponse<bool>.ExecuteRest(request, baseUrl);
        }

        public void Delete(Bookmark bookmark)
        {
            // Only the bookmark's Id is used, so no other field reaches the server.
            DeleteById(bookmark.Id);
        }

        #endregion

        
    }
}
