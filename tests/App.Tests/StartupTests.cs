/*
 * Checks that a first start with fresh data ends on the sign-in screen, which offers the guest
 * button.
 */
using Xunit;

namespace App.Tests
{
	public sealed class StartupTests : IClassFixture<Phone>
	{
		readonly Phone phone;

		public StartupTests(Phone phone)
		{
			this.phone = phone;
		}

		[Fact]
		public void FirstStartEndsOnTheSignInScreen()
		{
			var output = phone.Run("first", "wait", "screen");
			Assert.Contains("ACTIVITY LoginReg", output);
			Assert.Contains("#button_continueguest", output);
		}
	}
}
