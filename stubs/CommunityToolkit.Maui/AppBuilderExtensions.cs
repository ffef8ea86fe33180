// Stand-in for CommunityToolkit.Maui (not served here). The app calls only UseMauiCommunityToolkit()
// and uses none of the toolkit's controls, so there is nothing to register.
using Microsoft.Maui.Hosting;

namespace CommunityToolkit.Maui
{
	public static class AppBuilderExtensions
	{
		public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder)
		{
			return builder;
		}
	}
}
