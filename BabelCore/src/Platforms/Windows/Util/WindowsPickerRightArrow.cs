/*
 * Implements the startup hook with an empty Run, so it changes no view.
 */
using BabelGlobalInterface.Interface;

namespace Vallalor.Babel.Platforms.Windows.Util
{
    public class WindowsPickerRightArrow : ICustomViewComponentStartup
    {
        public void Run()
        {
        }
    }
}
