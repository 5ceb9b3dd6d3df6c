/*
 * Abstracts hiding the on-screen keyboard behind one parameterless method.
 */
namespace Zalrinor.Helpers
{
    public interface IKeyboardHelper
    {
        void HideKeyboard();
    }
}
