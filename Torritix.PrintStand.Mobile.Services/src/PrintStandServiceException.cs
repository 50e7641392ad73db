/*
 * Exception for a failed service response that keeps the HTTP status code. The status, and any
 * detail text on a new line, goes into the message.
 */
using System;
using System.Net;

namespace Torritix.PrintStand.Mobile.Services
{
    public class PrintStandServiceException : Exception
    {
        public HttpStatusCode StatusCode
        {
            get;
            private set;
        }

        public PrintStandServiceException(HttpStatusCode statusCode) :
            base("Service returned bad status->" + statusCode)
        {
            this.StatusCode = statusCode;
        }

        public PrintStandServiceException(HttpStatusCode statusCode,string message) :
            base("Service returned bad status->" + statusCode + "\n" + message )
        {
            this.StatusCode = statusCode;
        }
    }
}
