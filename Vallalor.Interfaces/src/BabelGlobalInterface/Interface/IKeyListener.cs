/*
 * Lets callers attach callbacks to Tab, Enter and Esc key presses and detach them again, with one
 * Add and one Remove method per key.
 */
namespace BabelGlobalInterface.Interface
{
    public interface IKeyListener
    {
        void AddTabKeyListener(System.Action onDownKeyPressed);
        void AddEnterKeyListener(System.Action onEnterKeyPressed);
        void AddEscKeyListener(System.Action onEscKeyPressed);
        void RemoveTabKeyListener();
        void RemoveEnterTabKeyListener();
        void RemoveEscKeyListener();
    }
}
