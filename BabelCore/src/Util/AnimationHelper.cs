/*
 * Static async helpers that animate .NET MAUI visual elements for entrances, presses, pulses,
 * fades and shakes. Each public method returns at once when the element is null. Most first set a
 * starting state, such as translation, opacity or scale, and then await MAUI's animation
 * extensions. Animations on different properties run in parallel through Task.WhenAll, and
 * sequential steps are awaited one after another. The composite methods reuse the simpler ones,
 * and both button-press methods swallow any exception thrown while animating.
 */
namespace Vallalor.Babel.Util;

/// <summary>
/// 共通的動畫輔助類 - 提供標準化的 UI 動畫效果
/// </summary>
public static class AnimationHelper
{
    /// <summary>
    /// 攝映入場動畫 - 從左滑入
    /// </summary>
    public static async Task SlideInFromLeftAsync(VisualElement? element, double distance = -300, uint duration = 600)
    {
        if (element == null) return;

        // The element first jumps to its start position, offset left and fully transparent, and
        // TranslateTo(0, 0) then brings it back to its layout position, which also sets
        // TranslationY to 0.
        element.TranslationX = distance;
        element.Opacity = 0;

        // The slide and the fade share one duration and run together, so the task finishes when
        // both do, after 600 ms with the defaults.
        await Task.WhenAll(
            element.TranslateTo(0, 0, duration, Easing.CubicOut),
            element.FadeTo(1, duration, Easing.CubicOut)
        );
    }

    /// <summary>
    /// 攝映入場動畫 - 從右滑入
    /// </summary>
    public static async Task SlideInFromRightAsync(VisualElement? element, double distance = 300, uint duration = 600)
    {
        if (element == null) return;

        // This mirrors the left slide, with a positive default distance so the element starts to
        // the right.
        element.TranslationX = distance;
        element.Opacity = 0;

        await Task.WhenAll(
            element.TranslateTo(0, 0, duration, Easing.CubicOut),
            element.FadeTo(1, duration, Easing.CubicOut)
        );
    }

    /// <summary>
    /// 同時從左右滑入的動畫
    /// </summary>
    public static async Task SlideInFromSidesAsync(VisualElement? leftElement, VisualElement? rightElement, uint duration = 600)
    {
        // The distances are fixed at -300 and 300 whatever the single-side defaults are, and a
        // null element makes only its own half finish at once.
        await Task.WhenAll(
            SlideInFromLeftAsync(leftElement, -300, duration),
            SlideInFromRightAsync(rightElement, 300, duration)
        );
    }

    /// <summary>
    /// 按鈕按鍵動畫 - 按下時縮放，釋放時恢復
    /// </summary>
    public static async Task AnimateButtonPressAsync(VisualElement? element, double scaleDown = 0.95, double fadeOpacity = 0.7, uint duration = 100)
    {
        if (element == null) return;

        // The two phases are awaited in order: with the defaults the element takes 100 ms to reach
        // scale 0.95 and opacity 0.7, then 100 ms to return, 200 ms in all. It always ends at
        // scale 1 and opacity 1.
        try
        {
            // 按下時：縮小並變淡
            await Task.WhenAll(
                element.ScaleTo(scaleDown, duration, Easing.CubicOut),
                element.FadeTo(fadeOpacity, duration, Easing.CubicOut)
            );

            // 釋放後：恢復
            await Task.WhenAll(
                element.ScaleTo(1, duration, Easing.CubicOut),
                element.FadeTo(1, duration, Easing.CubicOut)
            );
        }
        catch (System.Exception)
        {
            // 動畫進行中找不到控制項時忽略
        }
    }

    /// <summary>
    /// 元素縮放進入動畫 - 類似開機標誌進入
    /// </summary>
    public static async Task ScaleInAsync(VisualElement? element, double initialScale = 0.8, uint duration = 500)
    {
        if (element == null) return;

        // Resetting opacity and scale first means a call on an element that is already visible
        // restarts the entrance from hidden.
        element.Opacity = 0;
        element.Scale = initialScale;

        // SpringOut on the scale can overshoot past 1 before it settles, while the fade uses
        // CubicOut.
        await Task.WhenAll(
            element.FadeTo(1, duration, Easing.CubicOut),
            element.ScaleTo(1, duration, Easing.SpringOut)
        );
    }

    /// <summary>
    /// 元素脈衝動畫 - 放大後恢復
    /// </summary>
    public static async Task PulseAsync(VisualElement? element, double scaleUp = 3.0, uint duration = 600)
    {
        if (element == null) return;

        // 放大
        await element.ScaleTo(scaleUp, duration, Easing.CubicInOut);

        // 恢復
        await element.ScaleTo(1.0, duration, Easing.CubicInOut);
    }

    /// <summary>
    /// 開機標誌式的完整動畫 - 縮放進入後脈衝
    /// </summary>
    public static async Task ScaleInWithPulseAsync(VisualElement? element)
    {
        if (element == null) return;

        // 進入動畫
        await ScaleInAsync(element, 0.8, 500);

        // 脈衝動畫
        await PulseAsync(element, 3.0, 600);
    }

    /// <summary>
    /// 按鈕按下動畫 - 帶有 bounce 效果
    /// </summary>
    public static async Task AnimateButtonPressBounceAsync(VisualElement? element)
    {
        if (element == null) return;

        // The three tasks start without awaiting, so they run at the same time on separate
        // properties (scale, rotation and opacity). Scale and rotation each last 300 ms and the
        // flash lasts 250 ms.
        try
        {
            // 縮放動畫
            var scaleTask = AnimateScaleBounce(element);

            // 旋轉動畫
            var rotateTask = AnimateRotationWiggle(element);

            // 閃爍動畫
            var flashTask = AnimateFlash(element);

            await Task.WhenAll(scaleTask, rotateTask, flashTask);
        }
        catch (System.Exception)
        {
            // 動畫進行中找不到控制項時忽略
        }
    }

    // 縮放彈跳動畫
    private static async Task AnimateScaleBounce(VisualElement? element)
    {
        if (element == null) return;

        // The scale dips to 0.92 over 80 ms, overshoots to 1.08 over 100 ms and settles at 1 over
        // 120 ms, 300 ms in all.
        await element.ScaleTo(0.92, 80, Easing.CubicOut);
        await element.ScaleTo(1.08, 100, Easing.CubicOut);
        await element.ScaleTo(1, 120, Easing.CubicIn);
    }

    // 旋轉搖晃動畫
    private static async Task AnimateRotationWiggle(VisualElement? element)
    {
        if (element == null) return;

        // The rotation swings to -5 and then +5 degrees before returning to 0, 100 ms per step.
        await element.RotateTo(-5, 100, Easing.CubicOut);
        await element.RotateTo(5, 100, Easing.CubicOut);
        await element.RotateTo(0, 100, Easing.CubicIn);
    }

    // 閃爍動畫
    private static async Task AnimateFlash(VisualElement? element)
    {
        if (element == null) return;

        // The opacity dims to 0.7 and comes back to 1 with linear easing, so the brief flash stays
        // even.
        await element.FadeTo(0.7, 100, Easing.Linear);
        await element.FadeTo(1, 150, Easing.Linear);
    }

    /// <summary>
    /// 淡入動畫
    /// </summary>
    public static async Task FadeInAsync(VisualElement? element, uint duration = 500)
    {
        if (element == null) return;

        // The start opacity is forced to 0 so the fade always covers the full range.
        element.Opacity = 0;
        await element.FadeTo(1, duration, Easing.CubicOut);
    }

    /// <summary>
    /// 淡出動畫
    /// </summary>
    public static async Task FadeOutAsync(VisualElement? element, uint duration = 500)
    {
        if (element == null) return;

        // No start value is set here, so the fade runs from the current opacity to 0.
        await element.FadeTo(0, duration, Easing.CubicOut);
    }

    /// <summary>
    /// 搖晃動畫 - 表達錯誤或警告
    /// </summary>
    public static async Task ShakeAsync(VisualElement? element, uint duration = 500)
    {
        if (element == null) return;

        // Each of the six steps gets duration / 6 by integer division. With 500 ms that gives 83
        // ms per step, 498 ms in all, and any duration under 6 gives 0 ms steps. The swings shrink
        // from 15 to 10 to 5 before ending at 0.
        await element.TranslateTo(-15, 0, duration / 6);
        await element.TranslateTo(15, 0, duration / 6);
        await element.TranslateTo(-10, 0, duration / 6);
        await element.TranslateTo(10, 0, duration / 6);
        await element.TranslateTo(-5, 0, duration / 6);
        await element.TranslateTo(0, 0, duration / 6);
    }
}
