/*
 * Single-threaded test that runs on the calling thread, because Block is true, and stores the loop
 * index as progress.
 */
namespace TLS
{
	[Test(1, "Blocking")]
	class TLS1Blocking : TestBase
	{
		private const int FACTOR = 100;

		public override int Factor { get { return FACTOR; } }

		public override bool Multithreaded { get { return false; } }

		public override bool Block { get { return true; } }

		protected override void Work()
		{
			DoWork(Update);
		}

		private void Update(long i)
		{
			Done = i;
		}
	}
}
