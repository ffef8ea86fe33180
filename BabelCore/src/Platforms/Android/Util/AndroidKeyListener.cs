/*
 * Implements the key-listener contract on Android with no behavior: every add and remove method
 * has an empty body, so supplied callbacks are never stored or invoked.
 */
using Android.Media;
using BabelGlobalInterface.Interface;
using Android.Content;

using Vallalor.Babel.Util;


namespace Vallalor.Babel.Platforms.Android.Util
{
    public class AndroidKeyListener : IKeyListener
    {
        [Inject]
        public AndroidKeyListener()
        {
        }

        /// <summary>
        /// The callback is discarded; Tab, Enter and Esc presses trigger nothing on Android.
        /// </summary>
        public void AddTabKeyListener(Action onDownKeyPressed)
        {
        }

        public void AddEnterKeyListener(Action onEnterKeyPressed)
        {
        }

        public void AddEscKeyListener(Action onEscKeyPressed)
        {
        }

        public void RemoveTabKeyListener()
        {
        }

        public void RemoveEnterTabKeyListener()
        {
        }

        public void RemoveEscKeyListener()
        {
        }
    }
}
