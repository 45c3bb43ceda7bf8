using System.Runtime.InteropServices;

namespace WelriRia.Common
{
    /// <summary>
    /// Packs the protocol structs to bytes and back with their marshalled layout.
    /// </summary>
    public class DataPack
    {
        public static byte[] ToBytes(object structure)
        {
            int size = Marshal.SizeOf(structure);
            byte[] bytes = new byte[size];
            IntPtr buffer = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.StructureToPtr(structure, buffer, false);
                Marshal.Copy(buffer, bytes, 0, size);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
            return bytes;
        }

        /// <summary>
        /// Null when data is shorter than the struct, so callers can try another layout.
        /// </summary>
        public static object ToStruct(byte[] data, Type type)
        {
            int size = Marshal.SizeOf(type);
            if (data == null || data.Length < size)
            {
                return null;
            }
            IntPtr buffer = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.Copy(data, 0, buffer, size);
                return Marshal.PtrToStructure(buffer, type);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }
    }

    public static class DataPackExtensions
    {
        public static object ToStruct(this byte[] data, Type type)
        {
            return DataPack.ToStruct(data, type);
        }
    }
}
