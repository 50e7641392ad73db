using ValvoLin.Utilities.SQLite;

namespace Torritix.PrintStand.Mobile.Domain
{
    /// <title>
    /// A Table to store the user's credential so the login credential can be auto
    /// reloaded at next app's startup
    /// </title>
    public class UserCredential
    {
        /// <summary>
        /// One row per user id; saving again for the same user uses the same key.
        /// </summary>
        [PrimaryKey]
        public string UserId { get; set; }

        public string Email { get; set; }
        
        /// <summary>
        /// Kept so the login can be reloaded at the next startup.
        /// </summary>
        public string Password { get; set; }
        
        public string AccessToken { get; set; }
    }
}
