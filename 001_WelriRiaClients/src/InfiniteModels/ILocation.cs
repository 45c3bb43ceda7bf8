namespace WelriRia.Clients.InfiniteModels
{
    /// <summary>
    /// Screen placement of a processing block; ZIndex orders drawing of overlapping blocks and the
    /// two floats give the X and Y position.
    /// </summary>
    public interface ILocation
    {
        /// <summary>
        /// 显示图层
        /// </summary>
        int ZIndex { get; set; }
        /// <summary>
        /// X坐标
        /// </summary>
        float Pt_X { get; set; }
        /// <summary>
        /// Y坐标
        /// </summary>
        float Pt_Y { get; set; }
    }
}
