/*
 * Holds registration form data, a User plus a password typed twice, and declares the checks for
 * it. Every rule sits in rule set "Screen1", so Validate must be called with that name or with no
 * set at all. Messages come back in the order the rules are declared here.
 */
using Torritix.PrintStand.Mobile.Domain;

namespace Torritix.PrintStand.Mobile.ViewModels
{
	public class RegistrationViewModel 
	{
		User user;

		public User User 
		{
			get { return user; }
			set { user = value; }
		}
		
		string password;

		public string Password 
		{
			get { return password; }
			set { password = value; }
		}
		
		string passwordAgain;

		public string PasswordAgain 
		{
			get { return passwordAgain; }
			set { passwordAgain = value; }
		}
		
		public RegistrationViewModel ()
		{
			// The User is created up front so that extractors such as m.User.Email can read it
			// without a null check.
			User = new Domain.User ();
		}
	} 

	public class RegistrationValidator : AbstractValidator<RegistrationViewModel>
	{
		public RegistrationValidator ()
		{
			RuleFor ("Email" , m => m.User.Email )
				.InRuleSet ( "Screen1" )
				.NotEmpty();
			RuleFor ("Email" , m => m.User.Email )
				.InRuleSet ( "Screen1" )
				.IsEmail()
				;
		
			RuleFor ( "First Name" , m => m.User.FirstName )
				.InRuleSet( "Screen1" )
				.NotEmpty();
			RuleFor ( "Last Name" , m => m.User.LastName )
				.InRuleSet( "Screen1" )

				.NotEmpty();
			
			RuleFor ( "Password" , m => m.Password )
				.InRuleSet( "Screen1" )
				.NotEmpty();
			RuleFor ( "Password" , m => m.Password )
				.InRuleSet( "Screen1" )
				.Length(8 , 20)
				;
				
			RuleFor ( "Verify Password" , m => m.PasswordAgain )
				.InRuleSet( "Screen1" )
				.NotEmpty()
				;
			// Validator ignores the extracted property and tests the whole model. So this passes
			// whenever both fields are equal, even when both are empty; the NotEmpty rules report
			// that case instead.
			RuleFor ( "Verify Password" , m => m.Password )
				.InRuleSet( "Screen1" )
				.WithMessage ( "Passwords don't match" )
				.Validator ( k => k.Password ==  k.PasswordAgain )
				;
		}
	}
}
