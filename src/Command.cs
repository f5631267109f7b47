/*
 * Defines a routed Break command that Ctrl+B triggers through its input gesture.
 */
using System.Windows.Input;

namespace TLS
{
	public static class Command
	{
		public static readonly RoutedCommand Break;

		static Command()
		{
			Break = new RoutedCommand();
			Break.InputGestures.Add(new KeyGesture(Key.B, ModifierKeys.Control));
		}
	}
}
