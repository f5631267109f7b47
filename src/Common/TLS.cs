/*
 * Gives each managed thread its own lazily created DATA object and lets any thread collect them
 * all. Lookups read the shared dictionary without a lock, while adding a thread copies the
 * dictionary under a lock and swaps in the copy, so a published dictionary is never modified.
 */
using System.Collections.Generic;
using System.Threading;

namespace Common
{
	public class TLS<DATA>
		where DATA : class, new ()
	{
		public DATA Current
		{
			get
			{
				int tid = Thread.CurrentThread.ManagedThreadId;

				DATA result = null;
				if(!_List.TryGetValue(tid, out result))
				{
					lock (_Key)
					{
						if (!_List.TryGetValue(tid, out result))
						{
							result = new DATA();
							Dictionary<int, DATA> newList = new Dictionary<int, DATA>(_List);
							newList.Add(tid, result);
							Thread.MemoryBarrier();
							_List = newList;
						}
					}
				}

				return result;
			}
		}

		public ICollection<DATA> Results
		{
			get
			{
				lock (_Key)
				{
					// The values are copied into a new list so callers can enumerate while threads
					// keep registering; the DATA objects inside are shared, not copied.
					return new List<DATA>(_List.Values);
				}
			}
		}

		private volatile Dictionary<int, DATA> _List = new Dictionary<int,DATA>();
		private volatile object _Key = new object();
	}
}
