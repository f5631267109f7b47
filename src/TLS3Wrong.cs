/*
 * Each worker thread writes its own loop index times the core count into the shared Done, e.g.
 * index 1,000 on 4 cores gives 4,000.
 */
namespace TLS
{
	[Test(3, "Wrong")]
	class TLS3Wrong : TestBase
	{
		private const int FACTOR = 50;

		public override int Factor { get { return FACTOR; } }

		public override bool Multithreaded { get { return true; } }

		protected override void Work()
		{
			Parallel.Do(CreateActions(Update));
		}

		private void Update(long i)
		{
			Done = i * Glob.CoreCount;
		}
	}
}
