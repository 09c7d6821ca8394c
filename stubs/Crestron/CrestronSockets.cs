// Stand-in for the Crestron SDK (Crestron.SimplSharp.CrestronSockets): TCP and UDP on real
// loopback sockets. The mDNS group address is mapped to StandInSettings.MdnsAddress.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Crestron.SimplSharp.CrestronSockets
{
    /// <summary>Numbered as the processor numbers them: connected is 2.</summary>
    public enum SocketStatus
    {
        SOCKET_STATUS_NO_CONNECT = 0,
        SOCKET_STATUS_WAITING = 1,
        SOCKET_STATUS_CONNECTED = 2,
        SOCKET_STATUS_CONNECT_FAILED = 3,
        SOCKET_STATUS_BROKEN_REMOTE = 4,
        SOCKET_STATUS_BROKEN_LOCALLY = 5
    }

    public enum SocketErrorCodes
    {
        SOCKET_OK = 0,
        SOCKET_OPERATION_PENDING = 1,
        SOCKET_CONNECTION_FAILED = 2,
        SOCKET_NOT_CONNECTED = 3
    }

    public enum EthernetAdapterType
    {
        EthernetLANAdapter
    }

    public class SocketException : Exception
    {
        public SocketException(string message) : base(message)
        {
        }
    }

    public delegate void TCPClientSocketStatusChangeEventHandler(TCPClient client, SocketStatus status);

    public delegate void TCPClientReceiveCallback(TCPClient client, int count, object userObject);

    public class TCPClient : IDisposable
    {
        private readonly Crestron.SimplSharp.IPEndPoint endPoint;
        private Socket socket;
        private bool closedLocally;

        public TCPClient(Crestron.SimplSharp.IPEndPoint endPoint, int bufferSize)
        {
            this.endPoint = endPoint;
            IncomingDataBuffer = new byte[bufferSize];
        }

        public event TCPClientSocketStatusChangeEventHandler SocketStatusChange;

        public SocketStatus ClientStatus { get; private set; }

        public byte[] IncomingDataBuffer { get; private set; }

        public SocketErrorCodes ConnectToServer()
        {
            try
            {
                socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                socket.Connect(endPoint.Address.Address, endPoint.Port);
                SetStatus(SocketStatus.SOCKET_STATUS_CONNECTED);
                return SocketErrorCodes.SOCKET_OK;
            }
            catch (System.Net.Sockets.SocketException)
            {
                ClientStatus = SocketStatus.SOCKET_STATUS_CONNECT_FAILED;
                return SocketErrorCodes.SOCKET_CONNECTION_FAILED;
            }
        }

        /// <summary>One read; the callback gets 0 when the peer has closed.</summary>
        public SocketErrorCodes ReceiveDataAsync(TCPClientReceiveCallback callback, object userObject)
        {
            if (ClientStatus != SocketStatus.SOCKET_STATUS_CONNECTED)
            {
                return SocketErrorCodes.SOCKET_NOT_CONNECTED;
            }
            Task.Run(async () =>
            {
                int count;
                try
                {
                    count = await socket.ReceiveAsync(IncomingDataBuffer, SocketFlags.None);
                }
                catch (Exception)
                {
                    count = 0;
                }
                if (closedLocally)
                {
                    return;
                }
                if (count == 0)
                {
                    SetStatus(SocketStatus.SOCKET_STATUS_BROKEN_REMOTE);
                }
                callback(this, count, userObject);
            });
            return SocketErrorCodes.SOCKET_OPERATION_PENDING;
        }

        public SocketErrorCodes SendData(byte[] data, int length)
        {
            try
            {
                socket.Send(data, 0, length, SocketFlags.None);
                return SocketErrorCodes.SOCKET_OK;
            }
            catch (Exception)
            {
                return SocketErrorCodes.SOCKET_NOT_CONNECTED;
            }
        }

        /// <summary>A local close raises no status event.</summary>
        public SocketErrorCodes DisconnectFromServer()
        {
            closedLocally = true;
            ClientStatus = SocketStatus.SOCKET_STATUS_BROKEN_LOCALLY;
            if (socket != null)
            {
                socket.Close();
            }
            return SocketErrorCodes.SOCKET_OK;
        }

        public void Dispose()
        {
            DisconnectFromServer();
        }

        /// <summary>Status events are raised on another thread, as the processor raises them.</summary>
        private void SetStatus(SocketStatus status)
        {
            ClientStatus = status;
            Task.Run(() =>
            {
                var handler = SocketStatusChange;
                if (handler != null && !closedLocally)
                {
                    handler(this, status);
                }
            });
        }
    }

    public delegate void UDPServerReceiveCallback(UDPServer server, int length);

    /// <summary>
    /// A UDP socket on an ephemeral loopback port; sends to the mDNS group go to
    /// StandInSettings.MdnsAddress instead, and replies come back to this socket.
    /// </summary>
    public class UDPServer
    {
        private Socket socket;

        /// <summary>
        /// The address, port and adapter are ignored here and EnableUDPServer binds a port of its
        /// own choosing on loopback, whereas the SDK's UDPServer uses the port it is given.
        /// </summary>
        public UDPServer(string address, int port, int bufferSize, EthernetAdapterType adapter)
        {
            IncomingDataBuffer = new byte[bufferSize];
        }

        public byte[] IncomingDataBuffer { get; private set; }

        public string IPAddressLastMessageReceivedFrom { get; private set; }

        public SocketErrorCodes EnableUDPServer()
        {
            socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            socket.Bind(new System.Net.IPEndPoint(System.Net.IPAddress.Loopback, 0));
            return SocketErrorCodes.SOCKET_OK;
        }

        public SocketErrorCodes ReceiveDataAsync(UDPServerReceiveCallback callback)
        {
            Task.Run(async () =>
            {
                var result = await socket.ReceiveFromAsync(IncomingDataBuffer, SocketFlags.None, new System.Net.IPEndPoint(System.Net.IPAddress.Any, 0));
                IPAddressLastMessageReceivedFrom = ((System.Net.IPEndPoint)result.RemoteEndPoint).Address.ToString();
                callback(this, result.ReceivedBytes);
            });
            return SocketErrorCodes.SOCKET_OPERATION_PENDING;
        }

        public SocketErrorCodes SendData(byte[] data, int length, string address, int port)
        {
            if (address == StandInSettings.MdnsGroup)
            {
                address = StandInSettings.MdnsAddress;
            }
            socket.SendTo(data, 0, length, SocketFlags.None, new System.Net.IPEndPoint(System.Net.IPAddress.Parse(address), port));
            return SocketErrorCodes.SOCKET_OK;
        }
    }
}
