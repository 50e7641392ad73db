/*
 * Reports issue downloads and opens to the remote stats endpoints. Each call posts the issue id as
 * a JSON body, with the session token in the "mwr.sid" cookie and the device platform version in a
 * header. It returns the issue when the service answers true, and null otherwise.
 * AuthorisationToken throws NotAuthorizedServiceException when the users service has no token.
 */
using System;
using ValvoLin.Utilities.Services;
using Torritix.PrintStand.Mobile.Domain;
using ValvoLin.Utilities.Serialization;
using ValvoLin.Utilities;
using Torritix.PrintStand.Mobile.Services.Utils;

namespace Torritix.PrintStand.Mobile.Services
{
    public class StatisticsServiceRemote : ServiceBase , IStatisticsService
    {
        public string AuthorisationToken
        {

            get
            {
                // Only null is rejected here, so an empty token is passed through.
                if (this.factory.Users.AuthorisationToken == null)
                {
                    throw new NotAuthorizedServiceException();
                }
                else
                {
                    return factory.Users.AuthorisationToken;
                }
            }
        }

        private IServiceFactory factory;
        string baseUrl;

        public StatisticsServiceRemote(IServiceFactory factory, string baseUrl) 
        {
            this.factory = factory;
            // The token is read only to make construction throw when no user is signed in, and the
            // value is discarded.
            var token = AuthorisationToken;

            this.baseUrl = baseUrl;
        }

        public Issue NotifyIssueDownload(Issue issue)
        {
            Domain.RestRequest request = new RestRequest(Method.POST);
            request.Service = this;
            request.Resource = "svc/stats/downloads";

            request.AddParameter("mwr.sid", this.AuthorisationToken, ParameterType.Cookie);
            request.RequestFormat = DataFormat.Json;
            request.AddBody(new Serialized<int>(issue.Id));
            request.AddHeader("PlatformVersion", factory.Device.PlatformVersionNumber);
            
            var result = PrintStandReponse<bool>.ExecuteRest(request, baseUrl);

            // Null tells callers the server did not confirm the count. StatisticsWithLocalCache
            // decrements its pending opens only on a non-null result.
            return result == true ? issue : null;
        }

        /// <summary>
        /// networkState is not sent, so the server records one open per call whether or not the
        /// open happened offline.
        /// </summary>
        public Issue NotifyIssueOpened(Issue issue, bool networkState)
        {
            Domain.RestRequest request = new RestRequest(Method.POST);

            request.Resource = "svc/stats/opens"; 
            request.AddParameter("mwr.sid", this.AuthorisationToken, ParameterType.Cookie);
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("PlatformVersion", factory.Device.PlatformVersionNumber);
            request.AddBody(new Serialized<int>(issue.Id));

            var result = PrintStandReponse<bool>.ExecuteRest(request, baseUrl);
               
            return result == true ? issue : null;
        }

        public Issue NotifyPageSwipe(Issue issue, int pageTo)
        {
            throw new NotImplementedException();
        }
    }
}
