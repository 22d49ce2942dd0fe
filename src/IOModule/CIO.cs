using System;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace IOModule
{
    public class CModule
    {
        /// <summary>
        /// The model name, such as "ZT-2017" or "LC221".
        /// </summary>
        public string ID = String.Empty;
    }

    /// <summary>
    /// The link to one I/O module, over TCP to the host and port given (as through a
    /// serial-to-Ethernet server). It connects at the first command, so a CIO may exist with no
    /// module reachable.
    /// </summary>
    public class CIO
    {
        public CModule module = new CModule();
        public string host;
        public int port;
        public int timeout = 1000;          // read time-out, ms
        private TcpClient client;
        private NetworkStream stream;

        public CIO(string id, string host, int port)
        {
            module.ID = id;
            this.host = host;
            this.port = port;
        }

        /// <summary>
        /// Sends one command line ended by CR and returns the answer line without its CR, or null
        /// when the command is unanswered: no connection, the connection ended, or the read timed
        /// out. After that the connection is closed, and the next command connects again.
        /// </summary>
        public string SendCommand(string cmd)
        {
            try
            {
                if (client == null)
                {
                    client = new TcpClient();
                    client.Connect(host, port);
                    stream = client.GetStream();
                    stream.ReadTimeout = timeout;
                }
                byte[] data = Encoding.ASCII.GetBytes(cmd + "\r");
                stream.Write(data, 0, data.Length);
                StringBuilder answer = new StringBuilder();
                int b;
                while ((b = stream.ReadByte()) != '\r')
                {
                    if (b < 0)
                        throw new IOException("connection closed");
                    answer.Append((char)b);
                }
                return answer.ToString();
            }
            catch (Exception ex) when (ex is IOException || ex is SocketException)
            {
                Close();
                return null;
            }
        }

        public void Close()
        {
            if (client != null)
                client.Close();
            client = null;
            stream = null;
        }
    }
}
