/*
 * Times one run of a test and reports its progress and speed. Run resets a stopwatch and starts
 * the test. When the test raises Finished, the elapsed time is captured, both rates are written to
 * the TestInfo on its dispatcher thread, and Finished is raised again for listeners.
 */
using System;
using System.Diagnostics;

namespace TLS
{
	class Controller
	{
		public TestInfo TestInfo { get; private set; }

		public TestBase TestBase { get; private set; }

		private Stopwatch _Stopwatch = new Stopwatch();
		private TimeSpan _Start = TimeSpan.Zero;
		private TimeSpan _Finish = TimeSpan.Zero;

		public Controller(TestInfo test)
		{
			TestInfo = test;
			TestBase = TestInfo.Create();
			TestBase.Finished += TestBase_Finished;
		}

		/// <summary>
		/// Whole percent of the expected work, e.g. 50,000,000 done of 200,000,000 gives 25.
		/// </summary>
		public int Percent { get { return (int)(100 * TestBase.Done / TestBase.TotalWork); } }

		public void Run()
		{
			_Stopwatch.Reset();
			_Stopwatch.Start();
			_Start = _Stopwatch.Elapsed;
			TestBase.Run();
		}

		private void TestBase_Finished(object sender, EventArgs e)
		{
			_Finish = _Stopwatch.Elapsed;

			TestInfo.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => TestInfo.IterationsPerSecond = IterationsPerSecond));
			TestInfo.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => TestInfo.IterationsPerSecondPerCore = IterationsPerSecondPerCore));
			RaiseFinished();
		}

		public event EventHandler Finished;

		public void RaiseFinished()
		{
			EventHandler h = Finished;

			if (h != null)
			{
				h(null, EventArgs.Empty);
			}
		}

		private long IterationsPerSecond
		{
			// Example: 800,000,000 done in 4 s gives 200,000,000.
			get { return (long)(TestBase.Done / (_Finish - _Start).TotalSeconds); }
		}

		private long IterationsPerSecondPerCore
		{
			get
			{
				if (!TestBase.Multithreaded)
				{
					return IterationsPerSecond;
				}

				// A multithreaded test spreads its work over every processor, so the total rate is
				// divided by the processor count, e.g. 200,000,000 on 4 cores gives 50,000,000.
				return IterationsPerSecond / Environment.ProcessorCount;
			}
		}
	}
}
