/*
 * Runs a test's loop on one or more threads and reports when it ends. WorkMaster resets Done,
 * calls the subclass's Work and raises Finished. Work either calls DoWork itself or hands over one
 * action per processor from CreateActions. Both paths reach DoWorkCore, which repeats the delegate
 * Repetitions × Factor times unless Stop is set.
 */
using System;
using System.Threading;

using Common;

namespace TLS
{
	internal abstract class TestBase
	{
		protected class State
		{
			public long Done = 0;
		}

		public abstract int Factor { get; }

		public abstract bool Multithreaded { get; }

		public virtual bool Block { get { return false; } }

		/// <summary>
		/// This is the value Done should reach at the end, e.g. 1,000,000 × 50 × 4 processors gives
		/// 200,000,000 for a multithreaded test.
		/// </summary>
		public virtual long TotalWork { get { return Glob.Repetitions * Factor * (Multithreaded ? Environment.ProcessorCount : 1); } }

		public virtual long Done { get; protected set; }

		public void Run()
		{
			// Cleared once here, before any worker starts, so a stop requested during the run
			// holds.
			Glob.Stop = false;

			// A blocking test runs on the caller's thread and returns only after Finished. Other
			// tests run on a background thread, which does not keep the process alive.
			if (Block)
			{
				WorkMaster();
			}
			else
			{
				new Thread(WorkMaster) { IsBackground = true }.Start();
			}
		}

		private void WorkMaster()
		{
			Done = 0;
			Work();
			RaiseFinished();
		}

		protected abstract void Work();

		public event EventHandler Finished;

		protected void RaiseFinished()
		{
			EventHandler h = Finished;

			if (h != null)
			{
				h(null, EventArgs.Empty);
			}
		}

		#region DoWork
		private void DoWorkCore(Action<long, State> work, State state)
		{
			ThreadPriority prio = Thread.CurrentThread.Priority;
			// Workers run below normal priority, and the finally block restores the previous level
			// even if the work throws.
			Thread.CurrentThread.Priority = ThreadPriority.BelowNormal;

			try
			{
				for (long j = Glob.Repetitions * Factor, i = 0; i < j && !Glob.Stop; i++)
				{
					work(i, state);
				}
			}
			finally
			{
				Thread.CurrentThread.Priority = prio;
			}
		}

		#region Stateless
		public delegate void WorkDelegate(long i);

		public Action[] CreateActions(WorkDelegate work)
		{
			Action[] codes = new Action[Environment.ProcessorCount];

			for (int i = 0; i < codes.Length; i++)
			{
				codes[i] = () => DoWork(work);
			}

			return codes;
		}

		public void DoWork(WorkDelegate work)
		{
			DoWorkCore((i, state) => work(i), null);
		}

		#endregion

		#region Stateful

		public delegate void WorkDelegate<DATA>(long i, DATA state);

		private TLS<State> _TLS;

		protected TLS<State> TLS
		{
			get { return _TLS; }
			set { _TLS = value; }
		}

		protected Action[] CreateActions(WorkDelegate<State> work)
		{
			Action[] codes = new Action[Environment.ProcessorCount];

			for (int i = 0; i < codes.Length; i++)
			{
				codes[i] = () => DoWork(work);
			}

			return codes;
		}

		protected void DoWork(WorkDelegate<State> work)
		{
			// TLS.Current is read on the thread that runs this method, so each worker gets its own
			// State; TLS must be assigned before the actions run.
			DoWorkCore((i, state) => work(i, state), TLS.Current);
		}

		#endregion

		#endregion
	}
}
