using System;
using System.Collections.Generic;
using System.Linq;
using ValvoLin.Utilities.SQLite;
using Newtonsoft.Json;

namespace Torritix.PrintStand.Mobile.Domain
{
    [Serializable()]   
	public class ItemPaymentModel
    {
        public ItemPaymentModel() 
        {
            Products = new List<Product>();
            Settings = null;
        }

		[JsonProperty("_id")]
        [PrimaryKey]
        public string Id { get; set; }
		
		public string Name { get; set; }
		
		public PaymentStrategies PaymentStrategy { get; set; }

		/// <summary>
		/// pricing
		/// </summary>
		public decimal? Price { get; set; }

		[Ignore]
        public List<Product> Products { get; set; }

		/// <summary>
		/// Three letter currency code
		/// </summary>
		/// <value>
		/// specified by the iso 4217 international standard
		/// http://en.wikipedia.org/wiki/ISO_4217
		/// </value>
		public string CurrencyCode { get; set; }

		//details unique and frequent enough to separate
		[Ignore]
		public PaymentModelSettings Settings { get; set; }
		
		/// <summary>
		/// Code used to locate settings in App.config
		/// </summary>
		/// <value>iOS, Android, iTunes or GooglePlay</value>
		public string Code { get; set; }
		
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Torritix.PrintStand.Mobile.Domain.ItemPaymentModel"/> is active.
		/// </summary>
		/// <value><c>true</c> if is active; otherwise, <c>false</c>.</value>
		public bool IsActive { get; set; }
		
		public int ItemId { get; set; }
		
		public string ItemType { get; set; }
		
		/// <summary>
		/// Get the product used for a specific application and platform
		/// </summary>
		/// <returns>A product for the right platform</returns>
		/// <param name="appId">The app identifier.</param>
		/// <param name="platform">The platform.</param>
		/// <param name="skipInactive">If set to <c>true</c> skip inactive.</param>
		/// <exception cref="ProductNotFoundException">Thrown when the product is not found</exception>
		public Product ProductForApp(string appId, PlatformType platform, bool skipInactive = true)
		{
			// Returns the first match in list order; with skipInactive, an unpublished match is
			// passed over and later ones are still checked.
			foreach (var product in Products)
			{
				if (product.AppId == appId && product.PlatformType == platform)
				{
					if (skipInactive)
					{
						if (product.IsPublished)
						{
							return product;
						}
					}
					else
					{
						return product;
					}
				}
			}
			// Thrown for any failed match, including when every match is unpublished.
			throw new ProductNotFoundException (string.Format ("Product not found for App {0}", appId), appId);
		}
		
		/// <summary>
		/// Determines whether this item is consumable in a purchase.
		/// </summary>
		/// <returns><c>true</c> if this item is consumable in the specified purchase; otherwise, <c>false</c>.</returns>
		/// <param name="purchase">Purchase.</param>
		/// <param name="purchasable">Purchasable.</param>
		public bool IsConsumableInPurchase(UserProductPurchase purchase, IPurchasable purchasable)
		{
			// Only time-based subscriptions can cover an item; every other strategy gives false.
			if (PaymentStrategy == Domain.PaymentStrategies.TimeBasedSubscription)
			{
				// -1 means not covered unless a branch below sets an offset.
				var offSetDay = -1d;
				if(purchase.ConsumedItems.Count > 0)
				{
					// Days from the first consumed item's publish date; an item published earlier
					// gives a negative offset and is not covered.
					offSetDay = (purchasable.DatePublished - purchase.ConsumedItems[0].ItemDatePublished).TotalDays;
				}
				else
				{
					if(purchase.IsTransfered)
					{
						// Transferred purchases get an extra 31 days, so an item published up to a
						// month before the purchase still counts.
						offSetDay = (purchasable.DatePublished - purchase.DateAdded).TotalDays + 31d;
					}
					else
					{
						if(purchasable.GetType() == typeof(Domain.Issue))
						{
							var issue = (Domain.Issue)purchasable;
							if(issue.IsNewest)
							{
								// Without consumed items, only the newest issue is measured from
								// the purchase date, with the same 31 day allowance.
								offSetDay = (purchasable.DatePublished - purchase.DateAdded).TotalDays + 31d;
							}
						}
					
					}
				}
				// Months are reckoned as 30.5 days; with Length 12, offsets up to 366 days are
				// covered. Settings must be set here, or this throws.
				if (offSetDay < 0 || (offSetDay / 30.5) > Settings.Length)
				{
					return false;
				}
				else
				{
					return true;
				}
			}
			return false;
		}
	}

		public class LoginLogItem
		{
			public LoginLogItem ()
			{
							
			}
				
			/// <summary>
			/// Gets or sets the token associated with the login.
			/// </summary>
			/// <remarks>
			/// This is the primary key.  Could either be the users Personal Media Access ID, or a token retrieved from a login service.
			/// </remarks>
			[PrimaryKey]
			public string Token { get; set; }
				
			/// <summary>
			/// Gets or sets the User Id.
			/// </summary>
			[Indexed]
			public string UserId { get; set; }
			
			
			/// <summary>
			/// Gets or sets the access token.
			/// </summary>
			/// <remarks>
			/// Access token could be FB, or google token as well as the pma.
			/// </remarks>
			/// <value>The access token.</value>
			public string AccessToken { get; set; }

			public string Email { get; set; }
			
			public string Password { get; set; }
			
			public string Provider { get; set; }
			
			public DateTime LastLoginTime { get; set; }
			
			public bool IsRememberCredential { get; set; }
			
			public UserCredential ToUserCredential () 
			{
								
				// Auto-login sends the stored token as the access token; other providers send
				// email and password.
				if(Provider == AuthProviders.autologin.ToString())
				{
					return new UserCredential
			  			{   
			      			AccessToken = Token
			  			};
				}
			  	return new UserCredential
			  	{   
			      	Email = Email,
			      	Password = Password  
			  	}; 
			}
    	}
}
