/*
 * Lists the tests that reflection finds and holds their measured rates as dependency properties
 * for the UI. The static constructor stores every type with TestAttribute by Index, so Tests
 * enumerates in ascending index order. A duplicate index makes SortedList.Add throw during type
 * initialization.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Windows;

namespace TLS
{
	class TestInfo : DependencyObject
	{
		private static SortedList<int, TestInfo> _Tests = new SortedList<int, TestInfo>();
		public static ICollection<TestInfo> Tests { get { return _Tests.Values; } }

		static TestInfo()
		{
			Assembly asm = Assembly.GetExecutingAssembly();

			foreach (Type type in asm.GetTypes())
			{
				object[] attrs = type.GetCustomAttributes(typeof(TestAttribute), false);

				foreach (TestAttribute attr in attrs)
				{
					_Tests.Add(attr.Index, new TestInfo { Attribute = attr, Type = type });
				}
			}
		}

		public TestAttribute Attribute { get; set; }

		public Type Type { get; set; }

		public TestBase Create()
		{
			// The as cast gives null for a type that is not a TestBase.
			return Activator.CreateInstance(Type) as TestBase;
		}

		/// <summary>
		/// Registered under the name of its CLR wrapper, which is the name that bindings look up.
		/// </summary>
		public static readonly DependencyProperty IterationsPerSecondProperty =
			DependencyProperty.Register("IterationsPerSecond", typeof(long), typeof(TestInfo), new PropertyMetadata(0L));
		public long IterationsPerSecond
		{
			get { return (long)GetValue(IterationsPerSecondProperty); }
			set { SetValue(IterationsPerSecondProperty, value); }
		}

		/// <summary>
		/// The default is written as 0L because a metadata default must match the registered long
		/// type.
		/// </summary>
		public static readonly DependencyProperty IterationsPerSecondPerCoreProperty =
			DependencyProperty.Register("IterationsPerSecondPerCore", typeof(long), typeof(TestInfo), new PropertyMetadata(0L));
		public long IterationsPerSecondPerCore
		{
			get { return (long)GetValue(IterationsPerSecondPerCoreProperty); }
			set { SetValue(IterationsPerSecondPerCoreProperty, value); }
		}
	}
}
