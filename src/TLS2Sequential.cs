/*
 * Runs the same single-threaded loop as the blocking test, but on a background thread, because
 * Block keeps its default.
 */
namespace TLS
{
	[Test(2, "Sequential")]
	class TLS2Sequential : TestBase
	{
		private const int FACTOR = 100;

		public override int Factor { get { return FACTOR; } }

		public override bool Multithreaded { get { return false; } }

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
