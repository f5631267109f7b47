using System;

namespace TLS
{
	/// <summary>
	/// Runs the given actions in parallel and returns when all have ended.
	/// </summary>
	static class Parallel
	{
		public static void Do(params Action[] actions)
		{
			System.Threading.Tasks.Parallel.Invoke(actions);
		}
	}
}
