/*
 * Builds a centred splash screen with an image above an empty white label on a resource-defined
 * background.
 */
namespace Vallalor.Babel.Resources.Splash;

public class SplashPage : ContentPage
{
 public SplashPage()
 {
  // The cast requires the resource under this key to be a Color.
  BackgroundColor = (Color)Application.Current.Resources["messer-blue"];
  var grid = new VerticalStackLayout
  {
   VerticalOptions = LayoutOptions.Center,
   HorizontalOptions = LayoutOptions.Center,
   Children = {
     new Image {
      Source = "schiffchen.png",
      HorizontalOptions = LayoutOptions.Center,
      VerticalOptions = LayoutOptions.Center,
     },
     new Label
     {
      Text = "",
      HorizontalOptions = LayoutOptions.Center,
      VerticalOptions = LayoutOptions.Center,
      TextColor = Colors.White
     }
    }
  };
  Content = grid;
 }
}
