/*
 * Fixed-layout structs that are turned into raw byte blocks and read back from them with the
 * marshalling helpers, plus the constants that size their arrays. Each array field carries a
 * MarshalAs SizeConst. The constructors each take an int they never read, and they allocate arrays
 * of exactly that length, because a default struct leaves array fields null. Field order is byte
 * order, so pad fields place later fields at set offsets. SerialCmdData is the only struct that
 * writes its own bytes, and tcp_msg_header is the frame header that FileTCPServer parses from its
 * stream.
 */
using System;
using System.Runtime.InteropServices;
using WelriRia.Common;
// IDE 警告 - 无障碍是x64平台或者未知平台
#pragma warning disable CA1416
namespace WelriRia.NetHelper
{
	/// <summary>
	/// Container only: it holds the size constants and the nested structs and has no instance
	/// state.
	/// </summary>
	public class DataStructs
	{
		#region 常量定义
		/// <summary>
		/// These compile-time values fix the array lengths used in SizeConst and in the
		/// constructors. Changing one changes the byte size of every struct built from it; for
		/// example, MAX_INPUT_NUM / 8 gives the 8 uints of tag_group_bd.
		/// </summary>
		public const int MAX_EQ_SECTION = 8;
		public const int MAX_RELAY = 8;
		public const int FEEDBACK_FILTERS_NUM = 8;
		public const int AUTOMIXER_CHANNEL_NUM = 32;

		public const int MAX_MIXER_OUTPUT = 64;
		public const int MAX_MIXER_INPUT = 64;

		public const int MAX_INPUT_NUM = 64;
		public const int MAX_OUTPUT_NUM = 64;

		public const int MAX_GPIO_DATA_LEN = 32;
		public const int MAX_GPIO_NUM = 8;
		public const int MAX_USERS_NUM = 8;
		public const int MAX_ROLES_NUM = 4;
		public const int MAX_DANTE_NAME = 32;
		public const int MAX_FLOW_NUM = 32;
		public const int MAX_SLOT_NUM = 8;
		public const int MAX_DANTE_CHANNEL_NUM = 32;

		public const int MAX_SUPPORT_SENECE = 16;

		public const int MAX_SONG_NUMS = 16;
		public const int MAX_SONG_NAME_LENGTH = 48; //文件名48字节 (文件路径暂时64字节)

		public const int MAX_MIC_NUM = 10;

		#endregion



		#region 结构体定义

		/// <summary>
		/// 8D dante audio adat  构建Hid数据使用
		/// </summary>
		public struct tag_64dgroup
		{
			// 输入输出 分组  32字节 最高位的uint 最高位为0
			//输入 8个字节，有效字节
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_MIXER_INPUT / 2)]
			public group_mask[] input_group;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_MIXER_OUTPUT / 2)]
			public group_mask[] output_group;

			/// <summary>
			/// The int argument is not read. A constructor call is needed to get the arrays, since
			/// default(tag_64dgroup) leaves both fields null. Each side gets 32 group_mask entries
			/// of two uints, so 32 × 8 = 256 bytes per side.
			/// </summary>
			public tag_64dgroup(int flag)
			{
				input_group = new group_mask[MAX_MIXER_INPUT / 2];
				for (int i = 0; i < input_group.Length; i++)
				{
					// Every element is constructed as well; an element left at its default would
					// have a null mask array.
					input_group[i] = new group_mask(0);
				}
				output_group = new group_mask[MAX_MIXER_OUTPUT / 2];
				for (int i = 0; i < output_group.Length; i++)
				{
					output_group[i] = new group_mask(0);
				}

			}
		}
		/// <summary>
		/// 数组无法直接跟结构体，需要继续包一层结构体处理
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct group_mask
		{
			/// <summary>
			/// Two uints give 64 bits per entry.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
			public uint[] mask;

			public group_mask(int flag)
			{
				mask = new uint[2];
			}
		}

		/// <summary>
		/// 520  8d 结构   bd 构建Hid数据使用
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct tag_group_bd
		{
			/// <summary>
			/// MAX_INPUT_NUM / 8 = 8 uints, so 32 bytes per side.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_INPUT_NUM / 8)]
			public uint[] input_group;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_OUTPUT_NUM / 8)]
			public uint[] output_group;

			/// <summary>
			/// Sizes both arrays to exactly their SizeConst, which fixed-length marshalling relies
			/// on; the flag is ignored.
			/// </summary>
			public tag_group_bd(int flag)
			{
				input_group = new uint[DataStructs.MAX_INPUT_NUM / 8];
				output_group = new uint[DataStructs.MAX_OUTPUT_NUM / 8];
			}
		}

		/// <summary>
		/// Daisy 的结构体
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct tag_normalGroup
		{
			// 输入输出 分组  32字节 最高位的uint 最高位为0
			//输入 8个字节，有效字节
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
			public uint[] input_group;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
			public uint[] output_group;

			/// <summary>
			/// MAX_INPUT_NUM / 4 = 16, which matches SizeConst 16 on both arrays.
			/// </summary>
			public tag_normalGroup(int flag)
			{
				input_group = new uint[MAX_INPUT_NUM / 4];
				output_group = new uint[MAX_OUTPUT_NUM / 4];
			}
		}
		/// <summary>
		/// sd meyer no dsp flag 构建Hid数据使用
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct tag_44dGroup
		{
			// 输入输出 分组  32字节 最高位的uint 最高位为0
			//输入 8个字节，有效字节
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
			public uint[] input_group;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
			public uint[] output_group;

			/// <summary>
			/// Five uints per side, 20 bytes each.
			/// </summary>
			public tag_44dGroup(int flag)
			{
				input_group = new uint[5];
				output_group = new uint[5];
			}
		}

		/// <summary>
		/// The three pad bytes after role_id put username at offset 4. Each ByValTStr field takes
		/// 16 bytes, and with the default ANSI charset at most 15 characters fit, because the last
		/// byte holds the terminator.
		/// </summary>
		public struct tag_users
		{
			
			public byte role_id;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst =3)]
			public byte[] pad;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			public string username;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			public string passwd;
			public tag_users(int flag)
			{
				role_id = 0;
				pad = new byte[3];
				username = string.Empty;
				passwd = string.Empty;
			}
		}

		/// <summary>
		/// Four ushorts give 64 bits, the same count as MAX_MIXER_INPUT, so each entry is 8 bytes.
		/// </summary>
		public struct mixer_intput_mask
		{
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
			public ushort[] input_mask;
			public mixer_intput_mask(int flag)
			{
				input_mask = new ushort[4];
			}
		}
		/// <summary>
		/// ToBytes builds the output by hand rather than through marshalling, so the byte layout is
		/// set by that method.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct SerialCmdData
		{
			public byte Tag;
			public byte baudrate;
			public byte databit;
			public byte stopbit;
			public byte checkbit;
			public byte serialNo;
			public short cmdataLen;
			public byte[] cmdata;
			/// <summary>
			/// Returns null when cmdata is null. The layout is byte 0 as a marker, bytes 1–5 as the
			/// serial settings, bytes 6–7 as the length, then cmdata. For example, 10 bytes of
			/// cmdata give an 18-byte array, with length bytes 0x0A 0x00 on a little-endian
			/// machine.
			/// </summary>
			public byte[] ToBytes()
			{
				if (cmdata != null)
				{
					byte[] data = new byte[8 + cmdata.Length];
					// Byte 0 is a fixed value parsed from the hex text "B4"; the Tag field is not
					// copied.
					data[0] = DataConvert.HexToByte("B4");
					data[1] = baudrate;
					data[2] = databit;
					data[3] = stopbit;
					data[4] = checkbit;
					data[5] = serialNo;
					// The length comes from the array, not from cmdataLen. BitConverter uses the
					// machine's byte order, and the cast to Int16 wraps lengths above 32767.
					byte[] length = BitConverter.GetBytes((Int16)cmdata.Length);
					if (length != null)
						Array.ConstrainedCopy(length, 0, data, 6, length.Length);
					if (cmdata != null)
						Array.ConstrainedCopy(cmdata, 0, data, 8, cmdata.Length);
					return data;
				}
				return null;
			}
		}

		/// <summary>
		/// videoMixer
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct tag_videoMixer
		{
			/// <summary>
			/// Two Int16 counts followed by 64 masks of 8 bytes: 4 + 512 = 516 bytes.
			/// </summary>
			public Int16 input_num;
			public Int16 output_num;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_MIXER_INPUT)]
			public mixer_intput_mask[] input_mask;
	
			/// <summary>
			/// Constructs every mask element so that none of them has a null inner array.
			/// </summary>
			public tag_videoMixer(int flag)
			{
				input_num = 0;
				output_num = 0;

				input_mask = new mixer_intput_mask[MAX_MIXER_INPUT];
				for (int i = 0; i < input_mask.Length; i++)
				{
					input_mask[i] = new mixer_intput_mask(0);
				}

					
			}
		}

		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct tag_hostMicInfo
		{
			public byte host_status;  // 0-拒绝 1允许
			public byte pad;

			/// <summary>
			/// Two lists of MAX_MIC_NUM (10) Int16 mic numbers, 20 bytes each.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_MIC_NUM)]
			public Int16[] open_de_mic_no;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_MIC_NUM)]
			public Int16[] chair_vip_mic_no;
			public tag_hostMicInfo(int flag)
			{
				// intialise
				host_status = 0;
				pad = 0;
				open_de_mic_no = new Int16[MAX_MIC_NUM];
				chair_vip_mic_no = new Int16[MAX_MIC_NUM];
			}
		}
		/// <summary>
		/// 4 bytes: an Int16 mic number, an on/off byte and a pad byte.
		/// </summary>
		public struct tag_micCmd
		{
			public Int16 mic_no;
			public byte mic_onoff;
			public byte pad;
			public tag_micCmd(int flag)
			{
				// intialise
				mic_no = 0;
				mic_onoff = 0;
				pad = 0;
			}
		}
		/// <summary>
		/// 32 + 32 + 4 + 4 = 72 bytes. There is no constructor, so the arrays stay null until they
		/// are assigned or filled by unmarshalling.
		/// </summary>
		public struct ats_state_t
		{
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_INPUT_NUM / 2)]
			public byte[] channel_input;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_INPUT_NUM / 2)]
			public byte[] channel_output;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
			public byte[] mult_inputState;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
			public byte[] mult_state;
		}
		/// <summary>
		/// 24 bytes: two flag bytes, three Int16 gains and a 16-byte raw name.
		/// </summary>
		public struct channel_status
		{
			public byte mute;
			public byte link;
			public Int16 maxgain;
			public Int16 mingain;
			public Int16 gain;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
			public byte[] name;
		}
		/// <summary>
		/// The 8-byte form without a name; pad sits where link is in channel_status.
		/// </summary>
		public struct channel_status_v1
		{
			public byte mute;
			public byte pad;
			public Int16 maxgain;
			public Int16 mingain;
			public Int16 gain;
		}
		/// <summary>
		/// Uses the default sequential layout. With 16-byte strings it comes to 360 bytes and ends
		/// with the 256-byte senceInfo block.
		/// </summary>
		public struct devInfo
		{
			public ushort tag;
			public byte device_type; // reference 0x0111
			public byte iptype; // ip type: 1静态，2动态
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = (16))]
			public string name;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (4))]
			public byte[] ipaddr;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (4))]
			public byte[] netmask;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (4))]
			public byte[] gateway;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (6))]
			public byte[] macaddr;
			/// <summary>
			/// pad4 moves the offset from 38 to 40, so version starts at 40 and ssid at 56, on a
			/// 4-byte boundary.
			/// </summary>
			public Int16 pad4;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			public string version;
			public uint ssid;
			// reference 0x0111
			public byte devcie_sub_type; // 子类
			public byte modulelist;	// 模组情况 1- 有 一代机后 模组，0--无
			public ushort oem_brand;  // 品牌
			public byte dev_lock;  // 设备锁定情况
			public byte dev_dsp_rb;

			public byte scenesave; // 上电包含电平  0x006e

			public byte dm_master;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
			public byte[] dm_ipaddr;
			public byte no;
			public byte scene;
			 // dgm中特有定义
			[MarshalAs(UnmanagedType.ByValArray, SizeConst =6)]
			public byte[] pad2;
			public byte localtx;
			public byte localrx;
			public byte dantetx;
			public byte danterx;
			
			public byte certified; // 是否已经认证
			public byte control_reply_on;
			public ushort control_port;
			// add for dspType
			//			 *  0-- 无dsp标记的sd系类曲线，如sd6,sd7等
			//0x --控制方案，作用不定
			//1x --8d的标准版  作用：切换控制的分组BD
			//2x --8d的pro版   作用：采用64X活Daisy的组。
			//3x -- SD4 作用：切换控制的分组SD4
			//4x -- 具有DSP的sd系类--  作用不定，3个门的GP控制
			//5x --区分五门机和3+0+4+0

			public byte dspType;

			public byte privilege_active;
			public byte dhcp;
			public byte pad0;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
			public byte[] pad1;
			/// <summary>
			/// Two tag_uart entries of 4 bytes each.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
			public tag_uart[] uart;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (256))]
			public byte[] senceInfo;
		}
		/// <summary>
		/// 84 bytes: two bytes plus an Int16 pad, fixed strings of 32, 16 and 16 bytes, an IPv4
		/// address, then three floats from offset 72.
		/// </summary>
		public struct mobile_deviceInfo
		{
			public byte device_platform;
			public byte devcie_idom;
			public Int16 pad;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string device_name;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			public string system_version;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			public string manufactuers;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (4))]
			public byte[] ipaddr;
			public float width;
			public float height;
			public float density;
		}
		/// <summary>
		/// Two 4-byte IPv4 addresses.
		/// </summary>
		public struct redundant_switch
		{
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
			public byte[] standby_ipaddr;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
			public byte[] actived_ipaddr;
		}

		/// <summary>
		/// 设备信息
		/// </summary>
		public struct sInfo_status
		{
			/// <summary>
			/// After the 8-byte header come 16 scene names (256 bytes), 64 mixer masks (512 bytes),
			/// 64 input and 64 output channel_status entries (1536 bytes each) and two 32-uint
			/// group arrays.
			/// </summary>
			public byte current_scene;
			public byte nrxchannels;
			public byte ntxchannels;
			public byte pad;
			public Int16 system_gain;
			public byte system_mute;
			public byte pad1;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_SUPPORT_SENECE)]
			public scene_name[] sName;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
			public mixer_intput_mask[] mixer_mask;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_INPUT_NUM)]
			public channel_status[] input_channel_status;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_OUTPUT_NUM)]
			public channel_status[] output_channel_status;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (32))]
			public uint[] input_group;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst =(32))]
			public uint[] output_group;
		}
		public struct sInfo_status_v1
		{
			/// <summary>
			/// Same header as sInfo_status, but the 8-byte channel statuses come before the scene
			/// names and masks. A buffer must therefore be read with the struct that matches its
			/// version.
			/// </summary>
			public byte current_scene;
			public byte nrxchannels;
			public byte ntxchannels;
			public byte pad;
			public Int16 system_gain;
			public byte system_mute;
			public byte pad1;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_INPUT_NUM)]
			public channel_status_v1[] input_channel_status;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_OUTPUT_NUM)]
			public channel_status_v1[] output_channel_status;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_SUPPORT_SENECE)]
			public scene_name[] sName;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
			public mixer_intput_mask[] mixer_mask;
		}
		//
		// Summary:
		//     场景名称
		public struct scene_name
		{
			/// <summary>
			/// Raw 16 bytes rather than a string; decoding the text is left to the caller.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
			public byte[] name;
		}

		/// <summary>
		/// MuteLogic 指令栈类型
		/// </summary>
		public struct tag_AtsCmdDetalInfo
		{
			//
			// Summary:
			//     1-有效
			public byte active;
			//
			// Summary:
			//     "1- TCP连接。2- UDP，3-wiegand，4-GPIO，5-CAN，6-串口"
			public byte cmdType;
			//
			// Summary:
			//     "延时"
			public ushort interval;
			//
			// Summary:
			//     "数据帧的目标IP地址"
			[MarshalAs(UnmanagedType.ByValArray, SizeConst =(4))]
			public byte[] ipAdress;
			//
			// Summary:
			//     "数据帧的端口号"
			public ushort port;
			//
			// Summary:
			//     "数据帧结构类型。1- MTP，2- 其他"
			public byte format;
			//
			// Summary:
			//     下发优先级  1-最高 2~?
			public byte priority;
			// 视频矩阵输入源
			public byte vedio_source;
			/// <summary>
			/// pad fills offset 13 so that cmd_length sits at 14 and cmd at 16–47, making each
			/// entry 48 bytes.
			/// </summary>
			public byte pad;
			//
			// Summary:
			//     数据长度
			public ushort cmd_length;
			//
			// Summary:
			//     Mute时发送的数据
			[MarshalAs(UnmanagedType.ByValArray, SizeConst =(32))]
			public byte[] cmd;
		}
		/// <summary>
		/// The pad after enable puts crc at offset 4. The five ushort timings and mult_toggle fill
		/// offsets 8–23, followed by 32 and then 4 command entries of 48 bytes, 1752 bytes in all.
		/// </summary>
		public struct tag_AtsModel
		{
			public ushort magic;
			public byte enable;
			public byte pad;
			public uint crc;
			public ushort holding;
			public ushort anti_shake;
			public ushort ch_toggle;
			public ushort none_anti_shake;
			public ushort mult_anti_shake;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
			public ushort[] mult_toggle;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (32))]
			public tag_AtsCmdDetalInfo[] cmdInfo;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (4))]
			public tag_AtsCmdDetalInfo[] multSpeakInfo;
		}
		
		/// <summary>
		/// 100 bytes: two ushorts and two 48-byte command entries.
		/// </summary>
		public struct tag_ats_mult
		{
			public ushort close;
			public ushort restore;

			public tag_AtsCmdDetalInfo ch_order;
			public tag_AtsCmdDetalInfo vm_order;
		}
		
		/// <summary>
		/// TP7任务列表文件格式
		/// </summary>
		public struct tag_playerlist
		{
			/// <summary>
			/// playlist always holds MAX_SONG_NUMS (16) entries of 56 bytes whatever songNum says,
			/// giving 4 + 16 + 896 = 916 bytes.
			/// </summary>
			public Int16 currentIndex;
			public byte status;
			public byte songNum;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
			public Int16[] tag;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_SONG_NUMS)]
			public tag_song_info[] playlist;
		}
		/// <summary>
		/// TP7当前播放曲目的播放时间
		/// </summary>
		public struct tag_playtime_inf
		{
			public ushort index; // 当前播放的曲目索引
			public byte status;
			public byte volume;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
			public byte[] playtime; // 播放的时间统计
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
			public byte[] totaltime; // 当前播放的时间
		}
		/// <summary>
		/// TP7的ctr文件格式
		/// </summary>
		public struct tag_record_ctr
		{
			// 如果是扬声器的声像信息 -127  -1  1-127 中间值0x25 实现左右差分  ，如果是多通道的bit映射，值为１是

			public int pan; // 声像信息 (指向LTC/RTC) 多通道下是BIT标记
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_SONG_NAME_LENGTH)]
			public byte[] song_name; // 词语速记歌曲文件名 暂时最大支持48长度
		}
		/// <summary>
		/// 歌曲
		/// </summary>
		public struct tag_song_info
		{
			/// <summary>
			/// 4 + 48 bytes put ctrl_type at offset 52, so each entry is 56 bytes.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
			public byte[] total_time; // 总曲目播放时间
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_SONG_NAME_LENGTH)]
			public byte[] song_name; // 词语速记歌曲文件名 暂时最大支持48长度
			public Int32 ctrl_type; // 多通道播控时使用 时长的BIT0  指向LTC/RTC   小喇叭，大喇叭表VU指示灯下发  BIT5~BIT3余料小喇叭  BIT7~BIT5：余料大喇叭 
			// BIT类型(位于 1左边，0中间，2右边)
		}
		/// <summary>
		/// 4 bytes; devInfo embeds two of these.
		/// </summary>
		public struct tag_uart
		{
			public byte baudRate;
			public byte dataBit;
			public byte stopBit;
			public byte checkBit;
		}
		public struct tcp_msg_header
		{
			/// <summary>
			/// The ushort tag is followed by an Int32, so two padding bytes sit before data_len.
			/// The full size also depends on the underlying type of MsgType. FileTCPServer accepts
			/// a header only when tag is 0xA55A.
			/// </summary>
			public ushort tag;
			public Int32 data_len;
			public MsgType msg_type;
			//以下字段在数据包小于1024时不会生效
			public Int16 total_pack_num; //总包数
			public Int16 pack_index; //包索引
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
			public byte[] pad;
			public byte checksum;
		}
		#endregion

	}
}
