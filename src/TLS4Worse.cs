/*
 * Workers share one counter that Interlocked.Increment raises, so Done holds the iterations
 * counted across all threads; Work zeroes the counter before each run.
 */
using System.Threading;

namespace TLS
{
	[Test(4, "Worse")]
	class TLS4Worse : TestBase
	{
		private const int FACTOR = 3;

		public override int Factor { get { return FACTOR; } }

		public override bool Multithreaded { get { return true; } }

		long _Count;

		protected override void Work()
		{
			_Count = 0;
			Parallel.Do(CreateActions(Update));
		}

		private void Update(long i)
		{
			Done = Interlocked.Increment(ref _Count);
		}
	}
}
