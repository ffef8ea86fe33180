/*
 * Converts DeliveryButtonColor values to hex color strings, and to MAUI Color values by parsing
 * that same string, so both conversions rely on one mapping table.
 */
using Vallalor.Babel.BO;

namespace Vallalor.Babel.Util
{
    /// <summary>
    /// 配送按鈕顏色擴充方法 - 提供配送按鈕顏色相關的轉換功能
    /// </summary>
    public static class DeliveryButtonColorExtensions
    {
        /// <summary>
        /// 將配送按鈕顏色轉換為十六進位顏色字串
        /// </summary>
        /// <param name="buttonColor">配送按鈕顏色</param>
        /// <returns>十六進位顏色字串</returns>
        public static string ToHexString(this DeliveryButtonColor buttonColor)
        {
            // Any value without its own arm falls back to the same hex string as Blue, so an
            // unknown color never throws here.
            return buttonColor switch
            {
                DeliveryButtonColor.Green => "#00FF00",    // 綠色
                DeliveryButtonColor.Red => "#FF0000",      // 紅色
                DeliveryButtonColor.Blue => "#285ea8",     // 藍色
                _ => "#285ea8"                              // 預設為藍色
            };
        }

        /// <summary>
        /// 將配送按鈕顏色轉換為 Microsoft.Maui.Graphics.Color
        /// </summary>
        /// <param name="buttonColor">配送按鈕顏色</param>
        /// <returns>Microsoft.Maui.Graphics.Color</returns>
        public static Microsoft.Maui.Graphics.Color ToColor(this DeliveryButtonColor buttonColor)
        {
            // The Color is built by parsing the hex string, so it always matches what ToHexString
            // returns.
            return Microsoft.Maui.Graphics.Color.Parse(buttonColor.ToHexString());
        }
    }
}
