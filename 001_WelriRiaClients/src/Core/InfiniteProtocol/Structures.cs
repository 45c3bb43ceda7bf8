/*
 * Defines three delivery modes and IStruct, for types written to a byte array and read back.
 */
namespace WelriRia.Clients.Core.InfiniteProtocol
{
    public enum Enum_NetType
    {
        /// <summary>
        /// 广播（单设备种子，报文内容不加密）
        /// </summary>
        BROADCAST,
        /// <summary>
        /// 组播（一组设备种子）
        /// </summary>
        MULTIGROUPCAST,
        /// <summary>
        /// 单播（内容校验全新、独立文件定制） 
        /// </summary>
        UNITCAST,
    }
    public interface IStruct
    {
        byte[] ToBytes();
        /// <summary>
        /// The ref position lets reading start at an offset in a shared buffer.
        /// </summary>
        void FromBytes(byte[] data, ref int position);
        void FromBytes(byte[] data);
    }
}
