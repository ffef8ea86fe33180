/*
 * Registers localization services so resource files are looked up under a Resources folder.
 */
using Microsoft.Extensions.DependencyInjection;

namespace BabelGlobalLocalization;

public static class LocalizationService
{
	public static void AddLocalizationServices(this IServiceCollection services)
	{
		services.AddLocalization(options =>
		{
			options.ResourcesPath = "Resources";
		});
	}
}
