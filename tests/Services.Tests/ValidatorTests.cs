/*
 * Checks validators built on AbstractValidator, using a factory whose locale service is set so
 * that messages can be produced without real translations.
 */
using System;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.ViewModels;
using Xunit;

namespace Services.Tests
{
	/// <summary>The view models' validation rules, whose names and messages are localized through the factory.</summary>
	public sealed class ValidatorTests : IDisposable
	{
		/// <summary>
		/// The object initializer sets ApplicationLocale after the constructor has run.
		/// </summary>
		readonly TestFactory f = new TestFactory { ApplicationLocale = new LocalServicesTests.KeysAsText() };

		public void Dispose()
		{
			f.Dispose();
		}

		[Fact]
		public void ACorrectedItemPassesAndAWhenConditionSkipsItsRule()
		{
			var validator = new LoginValidator();
			var credential = new UserCredential { Email = "reader@example.com", Password = "short" };
			Assert.Single(validator.Validate(credential).Messages);

			credential.Password = "reader123";
			Assert.True(validator.Validate(credential).IsValid);

			var codes = new CodeValidator();
			// The first rule is skipped because the email differs, and "A" satisfies the second
			// rule, so the result is valid.
			Assert.True(codes.Validate(new UserCredential { Email = "reader@example.com", AccessToken = "A" }).IsValid);
			// The condition holds here, so the first rule requires "B" and fails. "A" passes the
			// second rule, leaving one message.
			Assert.Single(codes.Validate(new UserCredential { Email = "code@example.com", AccessToken = "A" }).Messages);
			// The first rule is skipped, and "C" fails the unconditional second rule, giving one
			// message.
			Assert.Single(codes.Validate(new UserCredential { Email = "reader@example.com", AccessToken = "C" }).Messages);
		}

		sealed class CodeValidator : AbstractValidator<UserCredential>
		{
			public CodeValidator()
			{
				RuleFor("Code", c => c.AccessToken)
					.When(c => c.Email == "code@example.com")
					.Equal("B");
				RuleFor("Code", c => c.AccessToken)
					.Equal("A");
			}
		}
	}
}
