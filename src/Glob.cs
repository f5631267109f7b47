/*
 * Holds the base iteration count for each thread and a stop flag that worker loops poll.
 */
using System;

namespace TLS
{
	static class Glob
	{
		public static readonly long Repetitions = 1000 * 1000;
		public static readonly int CoreCount = Environment.ProcessorCount;

		public static volatile bool Stop = false;
	}
}
