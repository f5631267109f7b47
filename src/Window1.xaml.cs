/*
 * Starts the selected test on a double-click or the stop button, shows its progress, and breaks
 * into the debugger on Ctrl+B. A thread-pool timer polls the current Controller every 100 ms.
 * Progress and Running are sent through the UI SynchronizationContext captured at construction,
 * because the timer and Finished can arrive on other threads.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Input;

using Common;

namespace TLS
{
	public partial class Window1
	{
		public bool Running
		{
			get { return (bool)GetValue(RunningProperty); }
			set
			{
				// Send waits until the UI thread has set the value, so Running is already updated
				// when the setter returns.
				_UIContext.Send(o => SetValue(RunningProperty, value), null);
			}
		}
		public static readonly DependencyProperty RunningProperty =
			DependencyProperty.Register("Running", typeof(bool), typeof(Window1), new PropertyMetadata(false));

		private class State
		{
			public string Value;
		}

		private Timer Timer;

		private SynchronizationContext _UIContext;
		private Controller _Controller;

		public Window1()
		{
			InitializeComponent();
			_ListBox.SelectedIndex = 0;
			_ListBox.MouseDoubleClick += _ListBox_MouseDoubleClick;

			_UIContext = SynchronizationContext.Current;

			btnStop.Click += btnStop_Click;
			CommandBindings.Add(new CommandBinding(Command.Break, (s, e) => Break()));

			Timer = new Timer(Timer_Tick, null, 0, 100);
		}

		private void _ListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			if (!Running)
			{
				StartTest();
			}
		}

		private void StartTest()
		{
			Running = true;
			_Controller = new Controller(_ListBox.SelectedItem as TestInfo);
			_Controller.Finished += _Controller_Finished;
			_Controller.Run();
		}

		private void btnStop_Click(object sender, RoutedEventArgs e)
		{
			if (Running)
			{
				Glob.Stop = true;
			}
			else
			{
				StartTest();
			}
		}

		private void _Controller_Finished(object sender, EventArgs e)
		{
			// A final update after the run shows where it stopped, e.g. below 100 after Stop.
			UpdateProgressSafe(_Controller.Percent);
			_Controller = null;
			Running = false;
		}

		private void Timer_Tick(object state)
		{
			// The field is copied to a local because _Controller_Finished can set it to null
			// between the check and the use.
			Controller c = _Controller;
			if (c == null)
			{
				return;
			}
			UpdateProgressSafe(c.Percent);
		}

		private void UpdateProgressSafe(int percent)
		{
			_UIContext.Send(o => UpdateProgress(percent), null);
		}

		private void UpdateProgress(int percent)
		{
			_ProgressBar.Value = percent;
		}

		private void Break() { Debugger.Break(); }
	}
}
