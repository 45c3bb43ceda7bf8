/*
 * Declares an observable, cloneable setting with bounds, a pending NewValue, a read-only OldValue
 * and the IsSetp flag; all of these are typed as object, so callers must cast them.
 */
using System.ComponentModel;

namespace WelriRia.Clients.InfiniteModels
{
    public interface INotifyValue : INotifyPropertyChanged, INotifyPropertyChanging, System.ICloneable
    {
        object Value { get; set; }
        /// <summary>
        /// 待同步数据
        /// </summary>
        object NewValue { get; set; }
        /// <summary>
        /// 设备端的最新同步数据
        /// </summary>
        object OldValue { get; }
        object Max { get; set; }
        object Min { get; set; }
        /// <summary>
        /// 数据是否已经设置了，还需要同步，即两者的值不相同
        /// </summary>
        bool IsSetp { get; set; }
    }
}
