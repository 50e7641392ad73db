/*
 * Local database access to users, their subscribed publications and the auto-login user; it is
 * disposable and also offers Close.
 */
using System;
using System.Collections.Generic;
using Torritix.PrintStand.Mobile.Domain;

namespace Torritix.PrintStand.Mobile.Services {
    public interface IClientDBService : IDisposable {

        User GetUserById(string id);

        void SaveUser(User user);

        User GetAutoLoginUser();

        List<Publication> GetSubscribedPublications(User user);

        void Close();
    }
}
