/*
 * Property keys that IBindingProperty.BindingProperties maps to string values.
 */
namespace WelriRia.Clients.InfiniteModels
{
    public enum EnumCtrlProperty
    {
        IsCheckedProperty,
        ValueProperty,
        MaxValueProperty,
        MinValueProperty,
        ContentProperty,
        TextProperty,
    }
}
