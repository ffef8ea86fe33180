// Stand-in for MauiIcons.Fluent (not served here). The app calls only UseFluentMauiIcons() and
// shows no icon font, so there is nothing to register.
using Microsoft.Maui.Hosting;

namespace MauiIcons.Fluent
{
	public static class FluentIconsExtensions
	{
		public static MauiAppBuilder UseFluentMauiIcons(this MauiAppBuilder builder)
		{
			return builder;
		}
	}
}
