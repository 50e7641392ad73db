/*
 * Loads configuration JSON from in-memory streams into the app's configuration type. It checks the
 * top-level values and how service settings are found by area and mode, falling back to the All
 * area. It also checks that broken or empty input raises the configuration exception.
 */
using System.IO;
using System.Text;
using Torritix.PrintStand.Mobile.Domain;
using ValvoLin.Utilities.Configuration;
using Xunit;

namespace Core.Tests
{
	public class ConfigurationTests
	{
		static Stream Json(string text)
		{
			// The bytes carry no byte order mark, and the new stream starts at position zero.
			return new MemoryStream(Encoding.UTF8.GetBytes(text));
		}

		[Fact]
		public void ServiceSettingsComeFromTheAreaOrFallBackToAll()
		{
			// The All area sets both modes. Issues sets only Online, with one parameter.
			var config = T2SConfiguration<TorritixConfiguration>.Load(Json(@"{
				""DatabaseName"": ""printstand.db"", ""Authentication"": ""None"", ""Platform"": 1,
				""Security"": { ""DataObfuscationEnabled"": true },
				""Services"": {
					""All"": { ""Online"": { ""Code"": ""remote"" }, ""Offline"": { ""Code"": ""local"" } },
					""Issues"": { ""Online"": { ""Code"": ""remote-issues"",
						""Parameters"": [ { ""Name"": ""UpdateInterval"", ""Value"": ""60000"" } ] } } } }"));

			Assert.Equal("printstand.db", config.DatabaseName);
			Assert.Equal(AuthProviders.None, config.Authentication);
			Assert.True(config.Security.DataObfuscationEnabled);

			// ServiceFactory's start-up read.
			var issues = config.Services.GetSetting(ServiceSettings.Code.ISSUES, ServiceSettings.Mode.REMOTE);
			Assert.Equal("remote-issues", issues.Code);
			// 60000 is read from the parameter's string value. The default comes back only for a
			// name the setting lacks.
			Assert.Equal(60000L, (long)issues.TryGetValue("UpdateInterval", 1800000L));
			Assert.Equal(1800000L, (long)issues.TryGetValue("Missing", 1800000L));
			// An area with its own setting keeps it even for a mode it leaves out.
			Assert.Null(config.Services.GetSetting(ServiceSettings.Code.Issues, ServiceSettings.Mode.Offline));
			// Users has no area of its own, so it falls back to the offline code from All.
			Assert.Equal("local", config.Services.GetSetting(ServiceSettings.Code.Users, ServiceSettings.Mode.Offline).Code);
		}

		[Fact]
		public void ABrokenOrEmptyDocumentIsAConfigurationError()
		{
			// Truncated JSON throws the configuration exception with an inner exception set. An
			// empty stream throws it too.
			var broken = Assert.Throws<T2SConfigurationException>(() => T2SConfiguration<TorritixConfiguration>.Load(Json("{ \"DatabaseName\": ")));
			Assert.NotNull(broken.InnerException);
			Assert.Throws<T2SConfigurationException>(() => T2SConfiguration<TorritixConfiguration>.Load(Json("")));
		}
	}
}
