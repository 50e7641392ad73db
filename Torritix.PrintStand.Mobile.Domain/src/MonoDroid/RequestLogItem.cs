/*
 * Plain record of one request and its result: creation time, URI, request body, response text and
 * numeric status. It carries no SQLite mapping attributes, unlike the entity classes beside it.
 */
using System;

namespace Torritix.PrintStand.Mobile.Domain.MonoDroid
{
    public class RequestLogItem
    {
        private DateTime dateCreated;
        private string uri;
        private string requestBody;
        private string responseString;
        private int responseStatus;

        public RequestLogItem()
        {
        }

        public DateTime DateCreated
        {
            get { return dateCreated; }
            set { dateCreated = value; }
        }

        public string Uri
        {
            get { return uri; }
            set { uri = value; }
        }

        public string RequestBody {
            get { return requestBody; }
            set { requestBody = value; }
        }

        public string ResponseString
        {
            get { return responseString; }
            set { responseString = value; }
        }

        /// <summary>
        /// Holds 0 until it is assigned, because the backing int field is never initialised.
        /// </summary>
        public int ResponseStatus
        {
            get { return responseStatus; }
            set { responseStatus = value; }
        }
    }
}
