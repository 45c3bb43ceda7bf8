/*
 * Pairs an integer Id with a Name; ToString returns only the Name.
 */
namespace WelriRia.Clients.Core.Models.Base
{
    public class ComboboxItem
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public override string ToString() => Name;
    }
}
