using System.Collections.Generic;

namespace Torritix.PrintStand.Mobile.Services.Utils
{
	/// <summary>
	/// Keeps at most capacity values; adding beyond that drops the least recently read or written
	/// one. A miss returns the default value (null for reference types).
	/// </summary>
	public class LRUCache<TKey, TValue>
	{
		readonly int capacity;
		readonly Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>> map = new Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>>();
		readonly LinkedList<KeyValuePair<TKey, TValue>> order = new LinkedList<KeyValuePair<TKey, TValue>>();

		public LRUCache(int capacity)
		{
			this.capacity = capacity;
		}

		public TValue this[TKey key]
		{
			get
			{
				return Get(key);
			}
			set
			{
				Put(key, value);
			}
		}

		public TValue Get(TKey key)
		{
			lock (map)
			{
				LinkedListNode<KeyValuePair<TKey, TValue>> node;
				if (!map.TryGetValue(key, out node))
				{
					return default(TValue);
				}
				// The most recently used entry sits at the front.
				order.Remove(node);
				order.AddFirst(node);
				return node.Value.Value;
			}
		}

		public void Put(TKey key, TValue value)
		{
			lock (map)
			{
				LinkedListNode<KeyValuePair<TKey, TValue>> node;
				if (map.TryGetValue(key, out node))
				{
					order.Remove(node);
				}
				node = order.AddFirst(new KeyValuePair<TKey, TValue>(key, value));
				map[key] = node;
				while (order.Count > capacity)
				{
					map.Remove(order.Last.Value.Key);
					order.RemoveLast();
				}
			}
		}

		public void Purge()
		{
			lock (map)
			{
				map.Clear();
				order.Clear();
			}
		}
	}
}
