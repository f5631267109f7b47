/*
 * Tests how the TLS tests are discovered and run: each named test is found by its attribute,
 * started, and waited for through its Finished event, after which its final Done count is checked.
 * Other tests cover the dependency property naming, an early end through Glob.Stop, and the
 * per-thread store.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;

using System.Windows;

using Xunit;

namespace TLS.Tests
{
	/// <summary>
	/// One class, so the runs that share Glob.Stop and all cores never run side by side.
	/// </summary>
	public class TestsTest
	{
		private static TestBase Create(string name)
		{
			// Single throws when no test, or more than one, carries the name, so a renamed
			// attribute fails here.
			return TestInfo.Tests.Single(t => t.Attribute.Name == name).Create();
		}

		/// <summary>
		/// Starts the test and waits for Finished; gives the id of the thread that raised it.
		/// </summary>
		private static int RunToEnd(TestBase test)
		{
			// Written by the handler before Set, so the read after WaitOne sees the raising
			// thread's id.
			int finishedOn = 0;
			ManualResetEvent finished = new ManualResetEvent(false);
			test.Finished += (s, e) =>
			{
				finishedOn = Thread.CurrentThread.ManagedThreadId;
				finished.Set();
			};
			test.Run();
			// Bounds a hung test to five minutes instead of blocking the run forever.
			Assert.True(finished.WaitOne(TimeSpan.FromMinutes(5)));
			return finishedOn;
		}

		[Fact]
		public void Discovery_ListsTheTestsInIndexOrderAndCreatesTheAttributedClass()
		{
			Assert.Equal(new[] { "Blocking", "Sequential", "Wrong", "Worse", "Right" }, TestInfo.Tests.Select(t => t.Attribute.Name));
			foreach (TestInfo info in TestInfo.Tests)
			{
				Assert.Equal(info.Type, info.Create().GetType());
			}
		}

		[Fact]
		public void Results_AreRegisteredUnderTheNamesThatBindingsRead()
		{
			foreach (FieldInfo field in typeof(TestInfo).GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(DependencyProperty)))
			{
				// A field named XProperty must hold a property registered as X, or bindings to X
				// find nothing.
				Assert.Equal(field.Name, ((DependencyProperty)field.GetValue(null)).Name + "Property");
			}
		}

		[Fact]
		public void Blocking_FinishesBeforeRunReturnsOnTheCallingThread()
		{
			TestBase test = Create("Blocking");

			// The calling thread only waits once Run returns, so Finished raised on it was raised
			// inside Run.
			Assert.Equal(Thread.CurrentThread.ManagedThreadId, RunToEnd(test));
			// Done ends at the last index, TotalWork - 1, not at the count of items.
			Assert.Equal(test.TotalWork - 1, test.Done);
		}

		[Fact]
		public void Sequential_FinishesOnAnotherThreadAtTheLastIndex()
		{
			TestBase test = Create("Sequential");

			// Finished raised on another thread shows that Run returned before the loop ended.
			Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, RunToEnd(test));
			Assert.Equal(test.TotalWork - 1, test.Done);
		}

		[Fact]
		public void Wrong_EndsAtOneWorkersLastIndexTimesTheCores()
		{
			TestBase test = Create("Wrong");
			RunToEnd(test);

			// With Repetitions * Factor = 10 and 4 cores, each worker's last index is 9, so Done
			// ends at 36.
			Assert.Equal((Glob.Repetitions * test.Factor - 1) * Glob.CoreCount, test.Done);
		}

		[Fact]
		public void Worse_EndsAtTotalWork()
		{
			TestBase test = Create("Worse");
			RunToEnd(test);

			Assert.Equal(test.TotalWork, test.Done);
		}

		[Fact]
		public void Right_SumsThePerThreadCountersToTotalWork()
		{
			TestBase test = Create("Right");
			RunToEnd(test);

			Assert.Equal(test.TotalWork, test.Done);
		}

		[Fact]
		public void Stop_EndsARunningTestEarly()
		{
			TestBase test = Create("Sequential");
			ManualResetEvent finished = new ManualResetEvent(false);
			test.Finished += (s, e) => finished.Set();

			test.Run();
			// Once Done moves, the loop is running.
			while (test.Done == 0)
			{
				Thread.Sleep(1);
			}
			Glob.Stop = true;

			Assert.True(finished.WaitOne(TimeSpan.FromMinutes(1)));
			// Ending below the last index shows the loop left before finishing.
			Assert.True(test.Done < test.TotalWork - 1);
		}

		[Fact]
		public void ThreadLocalStore_GivesOneObjectPerThread()
		{
			Common.TLS<object> tls = new Common.TLS<object>();
			object mine = tls.Current;
			object other = null;
			Thread thread = new Thread(() => other = tls.Current);
			thread.Start();
			thread.Join();

			Assert.Same(mine, tls.Current);
			Assert.NotSame(mine, other);
			// Results keeps one object for each thread that read Current, here this thread and the
			// started one.
			Assert.Equal(2, tls.Results.Count);
			Assert.Contains(mine, tls.Results);
			Assert.Contains(other, tls.Results);
		}
	}
}
