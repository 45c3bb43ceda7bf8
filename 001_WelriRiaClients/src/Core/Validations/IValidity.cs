/*
 * Contract exposing a single settable IsValid flag.
 */
namespace WelriRia.Clients.Core.Validations
    {
    public interface IValidity
        {
        bool IsValid { get; set; }
        }
    }
