/*
 * Registers and unregisters a device registration id with a remote service at the URL given to the
 * constructor, using POST requests executed by PrintStandReponse. Registration carries the user
 * mode header and, when a user token exists, the session cookie; unregistration sends neither. The
 * async variants run the synchronous calls on a task.
 */
namespace Torritix.PrintStand.Mobile.Services
{
    using System;
    using Torritix.PrintStand.Mobile.Services;
    using Torritix.PrintStand.Mobile.Services.Utils;
    using Torritix.PrintStand.Mobile.Domain;
    using ValvoLin.Utilities;
    using System.Threading.Tasks;

    public class MCMHanshakeService : IMCMHanshakeService
    {
        private IServiceFactory parent;
        private string serviceUrl;

        public MCMHanshakeService(IServiceFactory parent, String serviceUrl)
        {
            this.parent = parent;
            this.serviceUrl = serviceUrl;
        }

        public bool Register(string registrationId, string userMode)
        {
            var request = new RestRequest(Method.POST);
            request.Resource = String.Format("/register/{0}", registrationId);
            request.AddHeader("UserMode", userMode);
            // The cookie is added only when a token exists, so registration is still sent when no
            // user is signed in.
            if (parent.Users.AuthorisationToken != null)
                request.AddParameter("mwr.sid", parent.Users.AuthorisationToken, ParameterType.Cookie);
            request.Body = new { };
            // No error or invalid-response handlers are passed, so failures raise no events from
            // this service.
            return PrintStandReponse<bool>.ExecuteRest(request, this.serviceUrl, null, null);
        }

        public bool Unregister(string registrationId)
        {
            var request = new RestRequest(Method.POST);
            request.Resource = String.Format("/unregister/{0}", registrationId);
            return PrintStandReponse<bool>.ExecuteRest(request, this.serviceUrl, null, null);
        }

        public async Task<bool> RegisterAsync(string registrationId, string userMode)
        {
            // Task.Factory.StartNew queues the blocking Register call on the thread pool, so the
            // caller's thread is not held during the network call.
            return await Task.Factory.StartNew<bool>(() =>
            {
                return this.Register(registrationId, userMode);
            });
        }

        public async Task<bool> UnregisterAsync(string registrationId)
        {
            return await Task.Factory.StartNew<bool>(() =>
            {
                return this.Unregister(registrationId);
            });
        }
    }
}
