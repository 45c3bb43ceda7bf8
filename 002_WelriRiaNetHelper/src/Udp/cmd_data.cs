namespace WelriRia.NetHelper.Udp
{
    /// <summary>
    /// A parameter change for a device module: [module u16][func u16] and each value as 16 bits,
    /// little-endian. E.g. input (299) gain (1) of channel 2 at -12.5 dB:
    /// 2B 01 01 00 02 00 1E FB.
    /// </summary>
    public class cmd_data
    {
        private int _module;
        private int _func;
        private int[] _values;

        /// <summary>
        /// sub is not sent.
        /// </summary>
        public cmd_data(int module, int func, int sub = -1, int[] values = null)
        {
            _module = module;
            _func = func;
            _values = values ?? new int[0];
        }

        public byte[] ToBytes()
        {
            byte[] bytes = new byte[4 + _values.Length * 2];
            bytes[0] = (byte)_module;
            bytes[1] = (byte)(_module >> 8);
            bytes[2] = (byte)_func;
            bytes[3] = (byte)(_func >> 8);
            for (int i = 0; i < _values.Length; i++)
            {
                bytes[4 + i * 2] = (byte)_values[i];
                bytes[5 + i * 2] = (byte)(_values[i] >> 8);
            }
            return bytes;
        }
    }
}
