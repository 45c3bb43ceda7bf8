/*
 * Label and level control models built on UText. ULevel adds a mark alignment that raises a change
 * notification on every set.
 */
using WelriRia.Clients.Core.Models.Base;

namespace WelriRia.Clients.Core.Models
{
    public class ULabel : UText
    {
		public ULabel(){}
    }

    public class ULevel : UText
    {
        private Enum_MarkAlign markAlign;
        public Enum_MarkAlign MarkAlign
        {
            get { return markAlign; }
            set { markAlign = value; OnPropertyChanged(nameof(MarkAlign)); }
        }
    }
}
