namespace WelriRia.Clients.InfiniteModels
{
    /// <summary>
    /// Tells the sync code how deep to walk an object, from a flat value up to nested objects and
    /// collections of them.
    /// </summary>
    public enum SyncType
    {
        /// <summary>
        /// 同步简单对象
        /// </summary>
        SimpleObj,
        /// <summary>
        /// 同步复杂对象,既对象的属性也是对象
        /// </summary>
        ComplexObj,
        /// <summary>
        /// 简单对象集合
        /// </summary>
        SimpleCollection,
        /// <summary>
        /// 复杂对象集合
        /// </summary>
        ComplexCollection,
        /// <summary>
        /// 不需要同步
        /// </summary>
        None,

    }

    /// <summary>
    /// Implemented by views that take meter data as an array of float readings.
    /// </summary>
    public interface IMeterReciver
    {
        void ReceiveMeter(float[] data);
    }
}
