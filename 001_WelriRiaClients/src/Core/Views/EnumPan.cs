/*
 * Pan choices LEFT, RIGHT and STEORO, valued 0, 1 and 2.
 */
namespace WelriRia.Clients.Core.Views
{
    public enum EnumPan { LEFT, RIGHT,STEORO }
}
