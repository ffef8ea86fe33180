using Vallalor.Babel.BO;
using Vallalor.Babel.Config;
using Vallalor.Babel.Printing;
using Vallalor.Babel.Printing.ESign;
using Vallalor.Babel.Util;
using PellaLix.Session.Service;
using System;

namespace Vallalor.Babel.Platforms.Windows.Printing;

/// <summary>
/// ESign class is showing the ESign for windows, without any last time functionality
/// </summary>
public class WindowsESign : IESignCore, IESign {
  /// <summary>
  /// Initializes a new instance of the <see cref="WindowsESign" /> class.
  /// </summary>
  [InjectAttribute]
  public WindowsESign() { }

  /// <summary>
  /// Gets number of pages, currently just 1 for single page on one A4
  /// </summary>
  public int NumberOfPages => 1;

  /// <summary>
  /// Clears the signature, currently not necessary
  /// </summary>
  public void ClearSignature() {}

  /// <summary>
  /// Finishes print, does nothing in windows
  /// </summary>
  /// <returns>Async task</returns>
  public Task<bool> FinishAsync() { return Task.FromResult(true); }


  /// <summary>
  /// Gets the image file as cpcl string for printer
  /// </summary>
  /// <param name="filePath">The file path.</param>
  /// <returns>CPCL string</returns>
  public Tuple<string, Tuple<int, int>> GetImageFileAsCpclString(string filePath) { return null; }

  /// <summary>
  /// Initializes the delivery preview on ESign view
  /// </summary>
  /// <param name="baseLayout">The base layout.</param>
  public void InitDeliveryPreview(Microsoft.Maui.Controls.Grid baseLayout) {}

  /// <summary>
  /// Initializes the signature view.
  /// </summary>
  /// <param name="baseLayout">The base layout.</param>
  public void InitSignatureView(Microsoft.Maui.Controls.Grid baseLayout) { }

  /// <summary>
  /// Initializes the signature view.
  /// </summary>
  /// <param name="baseLayout">The base layout.</param>
  /// <param name="eSignScrollView">The e sign scroll view.</param>
  /// <exception cref="NotImplementedException"></exception>
  public void InitSignatureView(Microsoft.Maui.Controls.Grid baseLayout, Microsoft.Maui.Controls.ScrollView eSignScrollView) {
    // This overload throws, while the single-argument InitSignatureView does nothing.
    throw new NotImplementedException();
  }

  /// <summary>
  /// Sets the eSign settigns
  /// </summary>
  /// <param name="delivery">The delivery object</param>
  /// <param name="name">The name</param>
  /// <param name="cultureInfo">The culture info</param>
  /// <param name="androidESignFactory">The android eSign factory with not useful implementation at the moment</param>
  public void SetESign(Delivery delivery, string name, System.Globalization.CultureInfo cultureInfo, IESignFactory androidESignFactory) { }
}
