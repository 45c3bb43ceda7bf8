/*
 * Vertical is 0 and Horizontal is 0x20 (32); the values are not sequential.
 */
namespace WelriRia.Clients.InfiniteModels
{
    public enum Enum_Direction
    {
        Vertical = 0,
        Horizontal = 0x20,
    }
}
