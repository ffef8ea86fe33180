/*
 * Shell subclass whose navigation layout comes from its XAML, loaded by InitializeComponent.
 */
using Microsoft.Maui.Controls;

namespace Vallalor.Babel
{
	public partial class AppShell : Shell
	{
		public AppShell()
		{
			InitializeComponent();
		}
	}
}
