/*
 * Payload encoding choice: HEX is 1, and ASCII follows as 2.
 */
namespace WelriRia.Clients.Core.Models
{
    public enum EnumCode
    {
        HEX = 0x01,
        ASCII,
        }
    }
