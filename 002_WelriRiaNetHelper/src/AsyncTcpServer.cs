/*
 * Listens on the given port on every local address and runs one asynchronous read loop per
 * accepted client. Start opens the listener and the first accept. Each accept callback starts the
 * next accept, gives the client its own buffer, raises ClientConnected and starts its first read.
 * Each read callback passes on a copy of the bytes read, then starts the next read. A zero-byte
 * read or any read error closes that client and raises ClientDisconnected.
 */
using System.Net;
using System.Net.Sockets;

namespace WelriRia.NetHelper
{
    /// <summary>
    /// TCP listener that reads every client asynchronously and hands on each block of bytes as
    /// it arrives (a stream, so one block need not be one message).
    /// </summary>
    public class AsyncTcpServer
    {
        private TcpListener _listener;

        public event EventHandler<TcpClientConnectedEventArgs> ClientConnected;
        public event EventHandler<TcpClientDisconnectedEventArgs> ClientDisconnected;
        public event EventHandler<TcpDatagramReceivedEventArgs<byte[]>> DatagramReceived;

        public AsyncTcpServer(int port)
        {
            _listener = new TcpListener(IPAddress.Any, port);
        }

        public void Start()
        {
            _listener.Start();
            _listener.BeginAcceptTcpClient(new AsyncCallback(HandleTcpClientAccepted), _listener);
        }

        private void HandleTcpClientAccepted(IAsyncResult ar)
        {
            try
            {
                TcpClient tcpClient = _listener.EndAcceptTcpClient(ar);
                // Starting the next accept before setting up this client lets other clients
                // connect meanwhile.
                _listener.BeginAcceptTcpClient(new AsyncCallback(HandleTcpClientAccepted), _listener);

                // The buffer belongs to this client and is reused for every read from it.
                TcpClientState state = new TcpClientState(tcpClient, new byte[tcpClient.ReceiveBufferSize]);
                EventHelper.RaiseNetEvent(ClientConnected, this, new TcpClientConnectedEventArgs(tcpClient));
                state.NetworkStream.BeginRead(state.Buffer, 0, state.Buffer.Length, new AsyncCallback(HandleDatagramReceived), state);
            }
            catch (System.Exception)
            {
            }
        }

        private void HandleDatagramReceived(IAsyncResult ar)
        {
            TcpClientState state = (TcpClientState)ar.AsyncState;
            try
            {
                int numberOfReadBytes = state.NetworkStream.EndRead(ar);
                // Zero bytes read means the peer closed the connection; the throw sends it down
                // the same close-and-notify path as a read error.
                if (numberOfReadBytes == 0)
                {
                    throw new IOException("Connection closed.");
                }
                // A copy is needed because the next BeginRead refills state.Buffer. For example, 5
                // bytes read into an 8192-byte buffer give a 5-byte array.
                byte[] received = new byte[numberOfReadBytes];
                Buffer.BlockCopy(state.Buffer, 0, received, 0, numberOfReadBytes);
                EventHelper.RaiseNetEvent(DatagramReceived, this, new TcpDatagramReceivedEventArgs<byte[]>(state.TcpClient, received));
                // The next read starts only after the handlers return, so one client's blocks
                // reach them one at a time and in order.
                state.NetworkStream.BeginRead(state.Buffer, 0, state.Buffer.Length, new AsyncCallback(HandleDatagramReceived), state);
            }
            catch (System.Exception)
            {
                state.TcpClient.Close();
                EventHelper.RaiseNetEvent(ClientDisconnected, this, new TcpClientDisconnectedEventArgs(state.TcpClient));
            }
        }
    }
}
