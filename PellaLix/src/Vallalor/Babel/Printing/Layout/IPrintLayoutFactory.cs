/*
 * Returns a print layout chosen by a string type and a culture, and lists layout names as strings.
 */
using Vallalor.Babel.BO;
using System.Collections.Generic;
using System.Globalization;

namespace Vallalor.Babel.Printing.Layout
{
	public interface IPrintLayoutFactory
	{
		List<string> AvailableLayouts { get; }
		IPrintLayout GetPrintLayout(string type, CultureInfo cultureInfo);
	}
}
