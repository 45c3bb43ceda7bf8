/*
 * Validation rule contract: Check returns a bool for a T value, alongside a settable message.
 */
namespace WelriRia.Clients.Core.Validations
    {
    public interface IValidationRule<T>
        {
        string ValidationMessage { get; set; }
        bool Check(T value);
        }
    }
