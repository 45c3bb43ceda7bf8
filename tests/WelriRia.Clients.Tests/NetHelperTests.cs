using System.Net;
using System.Net.Sockets;
using System.Text;
using WelriRia.Common;
using WelriRia.NetHelper;
using WelriRia.NetHelper.Udp;
using Xunit;
using static WelriRia.NetHelper.DataStructs;

namespace WelriRia.Clients.Tests
{
    /// <summary>The network library (002) and WelriRia.Common.</summary>
    public class NetHelperTests
    {
        [Fact]
        public void MsgData_SurvivesToBytesFromBytes_WithEveryHeaderField()
        {
            // Counts above 255 (300 and 258) and a 1008-byte body exercise the widest values.
            var sent = new MsgData { messageType = MsgType.MSG_UPLOAD_USERFILE, subtype = 7, totalNum = 300, packIndex = 258, reverse = 9, direction = 1, data = Enumerable.Range(0, 1008).Select(i => (byte)i).ToArray() };
            byte[] bytes = sent.ToBytes();
            // Only the first 15 bytes, the header, are pinned down here.
            Assert.Equal(new byte[] { 0x5A, 0xA5, 0x7E, 7, 0x2C, 1, 2, 1, 9, 1, 0xF0, 3, 0, 0, 0 }, bytes.Take(15));

            var got = new MsgData();
            got.FromBytes(bytes);
            Assert.Equal((sent.messageType, sent.subtype, sent.totalNum, sent.packIndex, sent.reverse), (got.messageType, got.subtype, got.totalNum, got.packIndex, got.reverse));
            Assert.True(got.isFeedbackToSelf);
            Assert.Equal(sent.data, got.data);

            // Changing one body byte must make FromBytes reject the packet with FormatException
            // rather than return altered data.
            bytes[100]++;
            Assert.Throws<FormatException>(() => new MsgData().FromBytes(bytes));
        }

        [Fact]
        public void DataPack_RoundTripsMobileDeviceInfoAt84Bytes_AndGivesNullForShortData()
        {
            var info = new mobile_deviceInfo { device_platform = 0, devcie_idom = 1, device_name = "phone", system_version = "10.0", manufactuers = "maker", ipaddr = new byte[] { 192, 168, 1, 9 }, width = 1280, height = 800, density = 2.5f };
            byte[] bytes = DataPack.ToBytes(info);
            // The struct packs to 84 bytes, with device_name starting at byte 4.
            Assert.Equal(84, bytes.Length);
            Assert.Equal("phone", Encoding.ASCII.GetString(bytes, 4, 5));

            var back = (mobile_deviceInfo)bytes.ToStruct(typeof(mobile_deviceInfo));
            Assert.Equal((info.device_name, info.system_version, info.manufactuers, info.density), (back.device_name, back.system_version, back.manufactuers, back.density));
            Assert.Equal(info.ipaddr, back.ipaddr);
            // One byte short of the struct's 84 gives null rather than a partial struct.
            Assert.Null(DataPack.ToStruct(new byte[83], typeof(mobile_deviceInfo)));
        }

        [Fact]
        public void CmdData_WritesModuleFuncAndEachValueAs16BitLittleEndian()
        {
            // input (299) gain (1) of channel 2 at -12.50 dB; the -1 is not sent
            Assert.Equal(new byte[] { 0x2B, 1, 1, 0, 2, 0, 0x1E, 0xFB }, new cmd_data(299, 1, -1, new[] { 2, -1250 }).ToBytes());
        }
    }

    /// <summary>Exchanges over loopback sockets; a fake device answers from 127.0.0.2.</summary>
    [Collection("Serial")]
    public class NetHelperSocketTests
    {
        static readonly IPAddress Dev = IPAddress.Parse("127.0.0.2");

        static void Register(MsgManager manager)
        {
            // Both the manager and the UDP helper for Dev must be in their dictionaries before
            // Start.
            lock (HelperCollection.DicMsgManager) HelperCollection.DicMsgManager[Dev] = manager;
            lock (UDPCollection.DicUDPHelper) UDPCollection.DicUDPHelper[Dev] = new UDPSingle(Dev);
            manager.Start();
        }

        static void Unregister(MsgManager manager)
        {
            manager.Stop();
            lock (HelperCollection.DicMsgManager) HelperCollection.DicMsgManager.Remove(Dev);
            lock (UDPCollection.DicUDPHelper) UDPCollection.DicUDPHelper.Remove(Dev);
        }

        /// <summary>
        /// A device on 127.0.0.2:6411 that answers status requests (0x01, then 0x78 for each further pack) with the packs
        /// of v1 (subtype 0) or v2, leaving the pack numbered unanswered without an answer, and the app's manager of it;
        /// the test gets the requests' (subtype, pack, time), the decoded replies and a count of them.
        /// </summary>
        static void WithStatusDevice(object v1, object v2, int unanswered, Action<List<(byte, int, DateTime)>, List<NetEventArgs>, SemaphoreSlim> test)
        {
            var asked = new List<(byte, int, DateTime)>();
            // Binding Dev on the library's destination port makes this socket the one the app's
            // requests reach.
            var device = new UdpClient(new IPEndPoint(Dev, UDPCollection.DefaultPortDes));
            Task.Run(() =>
            {
                while (true)
                {
                    IPEndPoint from = null;
                    var request = new MsgData();
                    // Disposing the client at the end of the test ends the loop through one of
                    // these exceptions.
                    try { request.FromBytes(device.Receive(ref from)); } catch (ObjectDisposedException) { return; } catch (SocketException) { return; }
                    // A device-info request starts an exchange and is answered as pack 0.
                    int index = request.messageType == MsgType.MSG_GET_NCP_STATUS_REQ ? request.packIndex : 0;
                    if (request.messageType != MsgType.MSG_GET_NCP_STATUS_REQ && request.messageType != MsgType.MSG_GET_DEVINFO)
                        continue;
                    lock (asked) asked.Add((request.subtype, index, DateTime.UtcNow));
                    // The request is recorded even when left unanswered, so a test can count the
                    // retries for that pack.
                    if (index == unanswered)
                        continue;
                    // The struct for the request's subtype is cut into 1008-byte packs; 2500
                    // bytes, for example, would give packs of 1008, 1008 and 484.
                    byte[][] packs = DataPack.ToBytes(request.subtype == 0 ? v1 : v2).Chunk(1008).ToArray();
                    byte[] reply = new MsgData { messageType = MsgType.MSG_GET_NCP_STATUS_RES, subtype = request.subtype, totalNum = packs.Length, packIndex = index, data = packs[index], direction = 1 }.ToBytes();
                    device.Send(reply, reply.Length, from);
                }
            });
            var manager = new MsgManager();
            var got = new List<NetEventArgs>();
            var done = new SemaphoreSlim(0);
            // Each reassembled reply is stored and counted, so a test can wait for it with a
            // timeout.
            manager.AllInfoGetted += (s, e) => { got.Add(e); done.Release(); };
            Register(manager);
            try
            {
                test(asked, got, done);
            }
            finally
            {
                device.Dispose();
                Unregister(manager);
            }
        }

        [Fact]
        public void MultiPackStatusReply_IsAskedForPackByPack_AndReassembledIntoTheStructOfItsSubtype()
        {
            var v1 = new sInfo_status_v1 { nrxchannels = 2, output_channel_status = new channel_status_v1[64] };
            v1.output_channel_status[5].gain = 600;
            var v2 = new sInfo_status { nrxchannels = 8, ntxchannels = 4, input_channel_status = new channel_status[64], output_group = new uint[32] };
            v2.input_channel_status[63].gain = -1234;
            v2.output_group[31] = 0xDEADBEEF;
            WithStatusDevice(v1, v2, -1, (asked, got, done) =>
            {
                CmdManager.GetAllInfoV1(Dev);
                Assert.True(done.Wait(5000));
                CmdManager.GetAllInfoV2(Dev);
                Assert.True(done.Wait(5000));

                // one request per pack: no pack had to be asked for again
                Assert.Equal(new[] { (0, 0), (0, 1), (1, 0), (1, 1), (1, 2), (1, 3), (1, 4) }.Select(a => ((byte)a.Item1, a.Item2)), asked.Select(a => (a.Item1, a.Item2)));
                Assert.Equal(new object[] { "ver1", "ver2" }, got.Select(e => e.ver));
                Assert.All(got, e => Assert.Equal(Dev, e.IP));
                var r1 = (sInfo_status_v1)got[0].obj;
                var r2 = (sInfo_status)got[1].obj;
                Assert.Equal(((byte)2, (short)600), (r1.nrxchannels, r1.output_channel_status[5].gain));
                Assert.Equal(((byte)8, (byte)4, (short)-1234, 0xDEADBEEF), (r2.nrxchannels, r2.ntxchannels, r2.input_channel_status[63].gain, r2.output_group[31]));
            });
        }

        [Fact]
        public void MultiPackStatusReply_OfMoreThan255Packs_IsAskedForWithItsWholeTotal()
        {
            using var device = new UdpClient(new IPEndPoint(Dev, UDPCollection.DefaultPortDes));
            device.Client.ReceiveTimeout = 5000;
            IPEndPoint from = null;
            MsgData receive(MsgType type)
            {
                var request = new MsgData();
                do request.FromBytes(device.Receive(ref from)); while (request.messageType != type);
                return request;
            }
            var manager = new MsgManager();
            Register(manager);
            try
            {
                CmdManager.GetAllInfoV2(Dev);
                // The first request is the device-info one; its subtype is echoed in a reply that
                // claims 300 packs.
                byte[] reply = new MsgData { messageType = MsgType.MSG_GET_NCP_STATUS_RES, subtype = receive(MsgType.MSG_GET_DEVINFO).subtype, totalNum = 300, data = new byte[1008], direction = 1 }.ToBytes();
                device.Send(reply, reply.Length, from);
                var next = receive(MsgType.MSG_GET_NCP_STATUS_REQ);
                // 300 does not fit in a byte, so the request must carry it whole rather than as
                // 300 - 256 = 44.
                Assert.Equal((300, 1), (next.totalNum, next.packIndex));
                // and again, whole, until its retries run out (so none reaches the next test's device)
                for (int retry = 0; retry < 3; retry++)
                    Assert.Equal(300, receive(MsgType.MSG_GET_NCP_STATUS_REQ).totalNum);
            }
            finally
            {
                Unregister(manager);
            }
        }

        [Fact]
        public void MultiPackStatusReply_APackThatDoesNotComeIsAskedForAgainEachSecond_3Times_ThenTheReplyIsDropped()
        {
            var v2 = new sInfo_status { input_channel_status = new channel_status[64] };
            WithStatusDevice(null, v2, 2, (asked, got, done) =>
            {
                CmdManager.GetAllInfoV2(Dev);
                // 5.5 s covers the three retries a second apart, and no reply is completed within
                // that time.
                Assert.False(done.Wait(5500));
                lock (asked)
                {
                    Assert.Equal(new[] { (1, 0), (1, 1), (1, 2), (1, 2), (1, 2), (1, 2) }.Select(a => ((byte)a.Item1, a.Item2)), asked.Select(a => (a.Item1, a.Item2)));
                    // Skip(2) and Skip(3) pair each request for pack 2 with the next one, giving
                    // the gaps between the four requests.
                    Assert.All(asked.Skip(2).Zip(asked.Skip(3)), t => Assert.InRange((t.Second.Item3 - t.First.Item3).TotalSeconds, 0.9, 3));
                }
            });
        }
    }
}
