/*
 * Declares the login checks on UserCredential: the email must be present and well formed, and the
 * password must be present and 8 to 20 characters long.
 */
using Torritix.PrintStand.Mobile.Domain;

namespace Torritix.PrintStand.Mobile.ViewModels
{
	public class LoginValidator : AbstractValidator<UserCredential>
	{
		public LoginValidator ()
		{
			RuleFor ("Email" , lv => lv.Email )
				.NotEmpty();
			RuleFor ("Email" , lv => lv.Email )
				.IsEmail()
				;
				
			RuleFor ("Password" , lv => lv.Password )
				.NotEmpty();
			// The message call has to come before Length, because Length builds and registers the
			// rule straight away.
			RuleFor ("Password" , lv => lv.Password )
				.WithMessageWithArgs ("Password must be at least 8 chars long"  , ( f , k ) => string.Format ( f , k.Email ))
				.Length(8 , 20)
				;
		}
	}
}
