using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Services;
using Torritix.PrintStand.Mobile.Services.Utils;
using Torritix.PrintStand.Mobile.ViewModels;
using Xunit;

namespace Core.Tests
{
	public class ValidatorTests
	{
		public ValidatorTests()
		{
			// Rule names and messages are localized through the factory; here every key is its own text.
			FactoryFacade.Factory = (IServiceFactory)new LocaleOnlyFactory().GetTransparentProxy();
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
			Assert.True(codes.Validate(new UserCredential { Email = "reader@example.com", AccessToken = "A" }).IsValid);
			Assert.Single(codes.Validate(new UserCredential { Email = "code@example.com", AccessToken = "A" }).Messages);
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

		sealed class LocaleOnlyFactory : RealProxy
		{
			public LocaleOnlyFactory() : base(typeof(IServiceFactory))
			{
			}

			public override IMessage Invoke(IMessage msg)
			{
				var call = (IMethodCallMessage)msg;
				var result = call.MethodName == "get_ApplicationLocale" ? new KeyLocale() : null;
				return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
			}
		}

		sealed class KeyLocale : IApplicationLocale
		{
			public event EventHandler<LanguageChangedEventArgs> OnLanguageChanged
			{
				add { }
				remove { }
			}

			public string CurrentLocale { get; set; }

			public string DefaultLocale { get { return null; } }

			public string SystemLocale { get { return null; } }

			public List<LanguageSetting> AvailableLanguages { get { return null; } }

			public string StringForKey(string key)
			{
				return key;
			}
		}
	}
}
