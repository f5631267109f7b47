using System.Windows;

namespace TLS
{
	public partial class App : Application
	{
	}
}
