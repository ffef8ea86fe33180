using Android.Graphics.Drawables;
using BabelGlobalInterface.Interface;
using Microsoft.Maui;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Platform;

namespace Vallalor.Babel.Platforms.Android.Util
{
	public class AndroidPickerRightArrow
	{
		public class AndroidPickerRightArrowStartup : ICustomViewComponentStartup
        {
			public void Run()
			{
				PickerHandler.Mapper.AppendToMapping("LeadingIcon", (handler, view) =>
				{
					var platformView = handler.PlatformView;
					if (platformView is null)
						return;

					int dp(int value)
						=> (int)(value * platformView.Context.Resources.DisplayMetrics.Density + 0.5f);

					// 1) Load your XML drawable
					var drawable = AndroidX.Core.Content.ContextCompat.GetDrawable(
						platformView.Context,
						Resource.Drawable.picker_down_right_icon);

					// 2) Set the desired size (dp → px)
					if (drawable != null)
					{
						drawable.SetBounds(0, 0, dp(14), dp(14));
					}

					// 3) Attach it at the left side
					platformView.SetCompoundDrawables(drawable, null, null, null);

					// 4) Optional: padding between text and icon
					platformView.CompoundDrawablePadding = dp(0);
				});
			}
		}
	}
}
