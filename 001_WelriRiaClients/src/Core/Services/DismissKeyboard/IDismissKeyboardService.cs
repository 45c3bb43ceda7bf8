/*
 * Contract with one method that hides the on-screen keyboard.
 */
namespace WelriRia.Clients.Core.Services.DismissKeyboard
{
    public interface IDismissKeyboardService
    {
        void DismissKeyboard();
    }
}
