/*
 * Marks a test class with its name and with the index that keys and orders it.
 */
using System;

namespace TLS
{
	class TestAttribute : Attribute
	{
		public int Index { get; set; }
		public string Name { get; set; }

		public TestAttribute(int index, string name)
		{
			Index = index;
			Name = name;
		}
	}
}
