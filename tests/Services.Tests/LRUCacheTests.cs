/*
 * Checks a two-entry LRU cache: reading "a" leaves "b" as the oldest entry, so adding "c" evicts
 * "b", and Purge empties the cache.
 */
using Torritix.PrintStand.Mobile.Services.Utils;
using Xunit;

namespace Services.Tests
{
	public class LRUCacheTests
	{
		[Fact]
		public void TheLeastRecentlyUsedEntryIsDroppedWhenFull()
		{
			var cache = new LRUCache<string, string>(2);
			cache.Put("a", "A");
			cache["b"] = "B";
			Assert.Equal("A", cache.Get("a"));

			cache.Put("c", "C");

			Assert.Null(cache["b"]);
			Assert.Equal("A", cache["a"]);
			Assert.Equal("C", cache.Get("c"));

			cache.Purge();
			Assert.Null(cache.Get("a"));
		}
	}
}
