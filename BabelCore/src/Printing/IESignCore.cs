/*
 * Extends IESign with members that take Grid layouts for preview and signature setup, a Delivery
 * with a name, culture and factory, and a file path that yields a string plus an integer pair.
 */
using System.Globalization;

using Vallalor.Babel.BO;
using Vallalor.Babel.Printing.ESign;

namespace Vallalor.Babel.Printing
{
	public interface IESignCore : IESign
	{
		void InitDeliveryPreview (Grid baseLayout);
		void InitSignatureView (Grid baseLayout, ScrollView eSignScrollView);
		void SetESign (Delivery delivery, string name, CultureInfo cultureInfo, IESignFactory androidESignFactory);
		Tuple<string, Tuple<int, int>> GetImageFileAsCpclString (string filePath);
	}
}
