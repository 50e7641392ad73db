/*
 * Describes one file to fetch: a source URL, a temporary path written during the transfer, the
 * final path, and a token that alone decides equality and hashing.
 */
namespace ValvoLin.Utilities.Network
{
	public class DownloadItem
	{
        public string Url
        {
            get;
            set;
        }

        public string Destination
        {
            get;
            set;
        }
        
		public object Token
		{
			get;
			set;
		}

		public string TempDestination
		{
			get;
			set;
		}

        public override bool Equals(object obj)
        {
            // Exact type check, so an instance of a subclass never equals a DownloadItem.
            if (obj == null || obj.GetType() != typeof(DownloadItem))
            {
                return false;
            }

            var item = obj as DownloadItem;

            // Tokens are compared by value, so two equal tokens name the same item.
            return Equals(item.Token, Token);
        }

        public override int GetHashCode()
        {
            return Token.GetHashCode();
        }
	}

	
}
