using System;
using ValvoLin.Utilities.SQLite;
using Newtonsoft.Json;

namespace Torritix.PrintStand.Mobile.Domain
{
    /// <title>
    /// The end user of PrintStand app
    /// </title>
    public class User
    {
        /// <summary>
        /// A new instance counts as logged in until the flag is cleared.
        /// </summary>
        public User()
        {
            IsLogedIn = true;
        }
        /// <title>
        /// Unique identifier
        /// </title>
        [PrimaryKey]
        [JsonProperty("_id")]
        public string Id { get; set; }
        
        /// <title>
        /// Email
        /// </title>
        public string Email { get; set; }
        
        /// <title>
        /// Given name
        /// </title>
        public string FirstName { get; set; }
        
        /// <title>
        /// The last/family name of the user
        /// </title>
        public string LastName { get; set; }
        
        /// <title>
        /// Date of birth, when available
        /// </title>
        public DateTime DOB { get; set; }

        /// <title>
        /// Gender of the user
        /// </title>
        [Ignore]
        public Genders Gender { get; set; }

        /// <title>
        /// Specifies whether user wish to get logged in upon app launch
        /// </title>
        public bool AutoLogin { get; set; }

        /// <title>
        /// Specifies the account provider, e.g. an email account
        /// </title>
        public string Provider { get; set; }

        /// <summary>
        /// Stored column, unlike Gender, which is ignored by the table mapping.
        /// </summary>
        public AgeRanges AgeRange { get; set; }

        public DateTime LastLoginDate { get; set; }

        public bool RememberCredentials { get; set; }

        /// <summary>
        /// Arrays are not stored; this list lives in memory only.
        /// </summary>
        [Ignore]
        public int[] PreferedCategories { get; set;}

        public bool IsLogedIn { get; set; }

        /// <summary>
        /// True only when the first name exactly matches a fixed value, case-sensitive.
        /// </summary>
        public bool IsDebugUser
        {
            get { return FirstName == "Debug4Live789165"; }
        }

        /// <summary>
        /// False if either name is null, empty or whitespace.
        /// </summary>
        public bool HasFirstNameAndLastName
        {
            get { return !(string.IsNullOrWhiteSpace(FirstName) || string.IsNullOrWhiteSpace(LastName)); }
        }
    }
}
