/*
 * Implements the keep-screen-on service with empty Enable and Disable, so both calls do nothing.
 */
using BabelGlobalInterface.Interface;

namespace Vallalor.Babel.Platforms.Windows.Util;

public class WindowsKeepScreenOnService : IKeepScreenOnService
{
    public void Disable(){}

	public void Enable(){}
}
