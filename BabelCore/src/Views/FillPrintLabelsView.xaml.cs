/*
 * Page code-behind whose constructor only builds the layout declared in its XAML.
 */
using Vallalor.Babel.Handlers;

namespace Vallalor.Babel.Views;

public partial class FillPrintLabelsView : ContentPage
{
    public FillPrintLabelsView()
    {
        InitializeComponent();
    }
}
