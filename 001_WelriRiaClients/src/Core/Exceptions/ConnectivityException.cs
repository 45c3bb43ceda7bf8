/*
 * Parameterless exception type with no custom message or extra data.
 */
using System;
namespace WelriRia.Clients.Core.Exceptions
{
    public class ConnectivityException : Exception
    {
        public ConnectivityException()
        {
        }
    }
}
