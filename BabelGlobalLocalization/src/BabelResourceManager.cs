/*
 * Looks up localized strings through an injected IStringLocalizer, resolving each lookup against a
 * culture held by the instance. ChangeLanguage replaces that culture and also sets the ambient
 * current cultures. The overloads without a culture forward to the culture-taking ones, which
 * temporarily swap CurrentUICulture around the indexer call.
 */
using Vallalor.Babel.Interface;
using Vallalor.Babel.Util;
using Microsoft.Extensions.Localization;
using System.Globalization;

namespace BabelGlobalLocalization;

public class BabelResourceManager : IBabelResourceManager
{
	private readonly IStringLocalizer localizer;
	private CultureInfo currentCulture;

	[Inject]
	public BabelResourceManager(IStringLocalizer<BabelResourceManager> localizer)
	{
		this.localizer = localizer;
		this.currentCulture = CultureInfo.CurrentUICulture;
	}
	public void ChangeLanguage(string languageCode)
	{
		currentCulture = new CultureInfo(languageCode);
		CultureInfo.CurrentUICulture = currentCulture;
		CultureInfo.CurrentCulture = currentCulture;
	}

	public string GetString(string param)
	{
		return GetString(param, currentCulture);
	}

	public string GetString(string param, params object?[] args)
	{
		return GetString(param, currentCulture, args);
	}

	public string GetString(string param, CultureInfo cultureInfo)
	{
		var coultureInfoBefore = CultureInfo.CurrentUICulture;
		// The localizer picks its resources from CurrentUICulture, so the culture is set only for
		// this lookup and the previous value is restored before returning.
		CultureInfo.CurrentUICulture = cultureInfo;
		var text = localizer[param];
		CultureInfo.CurrentUICulture = coultureInfoBefore;
		return text;
	}

	public string GetString(string param, CultureInfo cultureInfo, params object[] args)
	{
		var coultureInfoBefore = CultureInfo.CurrentUICulture;
		CultureInfo.CurrentUICulture = cultureInfo;
		var text = localizer[param, args];
		CultureInfo.CurrentUICulture = coultureInfoBefore;
		return text;
	}
}
