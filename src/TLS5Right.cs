/*
 * Each worker thread counts in its own State taken from TLS, and Done sums all the counters when
 * it is read.
 */
using System.Linq;

using Common;

namespace TLS
{
	[Test(5, "Right")]
	class TLS5Right : TestBase
	{
		private const int FACTOR = 200;

		public override int Factor { get { return FACTOR; } }

		public override bool Multithreaded { get { return true; } }

		public override long Done
		{
			get
			{
				TLS<State> tls = TLS;

				if (tls == null)
					return 0;

				return
					tls.Results.Sum(s => s.Done);
			}
			// This setter is empty, so the reset in WorkMaster has no effect; the count restarts
			// only because Work creates a new TLS.
			protected set
			{
			}
		}

		protected override void Work()
		{
			TLS = new TLS<State>();
			Parallel.Do(CreateActions(Update));
		}

		private void Update(long i, State state)
		{
			state.Done++;
		}
	}
}
