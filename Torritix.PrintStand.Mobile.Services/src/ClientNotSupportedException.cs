/*
 * Exception type for the services layer, derived from ServiceException, with empty, message-only
 * and message-plus-inner-exception constructors that pass straight to the base.
 */
using System;
using ValvoLin.Utilities.Services;

namespace Torritix.PrintStand.Mobile.Services
{
    public class ClientNotSupportedException : ServiceException
    {
        public ClientNotSupportedException()
        {
        }
        public ClientNotSupportedException(string message)
            : base(message)
        {
        }
        public ClientNotSupportedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
