/*
 * Sends byte arrays to a TCP server identified by an address and a port that can be edited in a
 * property grid. Host names are resolved to an IPAddress as soon as they are assigned, and
 * DataSend connects using the stored address rendered as a string.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.ComponentModel;

namespace TalleTor.IO.Ports
{
    [Serializable]
    class SocketClient
    {
        IPAddress fIPAddress;
        int fPort;
        #region SocketClient
        public SocketClient(string aAddress, int aPort)
        {
            // Only the first address that DNS returns is kept, and it is resolved in the
            // constructor.
            fIPAddress = Dns.GetHostAddresses(aAddress)[0];
            fPort = aPort;
        }

        /// <summary>
        /// The parameterless form leaves the address null until ipAddress is assigned.
        /// </summary>
        public SocketClient()
        { }
        #endregion
        #region DataSend
        /// <summary>
        /// Opens a new connection on every call and closes it after the send. Null data sends nothing.
        /// </summary>
        public void DataSend(byte[] aData)
        {
            if (aData != null)
            {
                using (TcpClient TC = new TcpClient(ipAddress, ipPort))
                {
                    TC.Client.Send(aData);
                }
            }
        }
        #endregion
        #region ipAddress
        [Description("IP адрес или DNS имя сервера"), DisplayName("Адрес")]
        public string ipAddress
        {
            get
            {
                // An unset address reads as an empty string, not null.
                if (fIPAddress == null)
                {
                    return String.Empty;
                }
                return fIPAddress.ToString();
            }
            set
            {
                // Every assignment triggers a DNS lookup and keeps the first result.
                fIPAddress = Dns.GetHostAddresses(value)[0];
            }
        }
        #endregion
        #region ipPort
        [Description("Порт сервера"), DisplayName("Порт")]
        public int ipPort
        {
            get
            {
                return fPort;
            }
            set
            {
                fPort = value;
            }
        }
        #endregion
    }
}
