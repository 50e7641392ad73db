/*
 * A DataStoreException subtype that adds no state or behavior of its own, only forwarding a
 * message and an optional inner exception to its base constructors.
 */
using System;

namespace Torritix.PrintStand.Mobile.Services
{
    public class IdentifierDoesNotExistsException : DataStoreException
    {
        public IdentifierDoesNotExistsException( string message, Exception innerException )
            : base( message, innerException )
        {
        }

        public IdentifierDoesNotExistsException( string message )
            : base( message )
        {
        }
    }
}
