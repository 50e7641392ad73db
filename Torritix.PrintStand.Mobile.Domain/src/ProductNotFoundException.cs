/*
 * Exception for a product lookup that fails. It can carry the platform app id that was looked up.
 */
using System;

namespace Torritix.PrintStand.Mobile.Domain
{
    public class ProductNotFoundException : Exception
    {
        private string appId;

        public string AppId {
            get { return appId; }
            private set { appId = value; }
        }

        public ProductNotFoundException(string message, string appId) : base(message) {
            this.AppId = appId;
        }

        /// <summary>
        /// This overload leaves AppId null.
        /// </summary>
        public ProductNotFoundException(string message) : base(message) {
        }
    }
}
