// Stand-in for an I/O module: the module is a device, which is not rebuilt here. It listens on
// 127.0.0.1 at the port given, holds a rotary-switch word and a DIP-switch word, answers "$DIP" with
// "!RRRRBBBB" from what it holds and anything else with "?", and takes a new pair "RRRR BBBB" (hex)
// typed on its standard input, as a person moves the switches.
// Usage: mono ModuleStub.exe PORT RRRR BBBB
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ModuleStub
{
    public class ModuleStub
    {
        private TcpListener listener;
        private List<TcpClient> clients = new List<TcpClient>();
        private string state = "00000000";  // RRRRBBBB

        public ModuleStub(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        /// <summary>
        /// Takes "RRRR BBBB", two hex words; returns false and keeps the switches for other text.
        /// </summary>
        public bool Set(string rotaryAndDip)
        {
            string[] words = rotaryAndDip.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            ushort rotary, dip;
            if (words.Length != 2 ||
                !ushort.TryParse(words[0], NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out rotary) ||
                !ushort.TryParse(words[1], NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out dip))
                return false;
            state = rotary.ToString("X4") + dip.ToString("X4");
            return true;
        }

        public void Start()
        {
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Stops listening and ends every connection, as a module that is switched off.
        /// </summary>
        public void Stop()
        {
            listener.Stop();
            lock (clients)
            {
                foreach (TcpClient c in clients)
                    c.Close();
                clients.Clear();
            }
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient c = listener.AcceptTcpClient();
                    lock (clients)
                        clients.Add(c);
                    new Thread(() => Serve(c)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
            }
        }

        // A command is one line ended by CR; a LF typed with it is passed over.
        private void Serve(TcpClient c)
        {
            try
            {
                NetworkStream stream = c.GetStream();
                StringBuilder cmd = new StringBuilder();
                int b;
                while ((b = stream.ReadByte()) >= 0)
                {
                    if (b == '\n')
                        continue;
                    if (b != '\r')
                    {
                        cmd.Append((char)b);
                        continue;
                    }
                    string answer = (cmd.ToString() == "$DIP" ? "!" + state : "?") + "\r";
                    cmd.Clear();
                    byte[] data = Encoding.ASCII.GetBytes(answer);
                    stream.Write(data, 0, data.Length);
                }
            }
            catch (Exception)
            {
            }
            c.Close();
        }

        public static int Main(string[] args)
        {
            int port;
            ModuleStub stub = null;
            if (args.Length == 3 && int.TryParse(args[0], out port))
                stub = new ModuleStub(port);
            if (stub == null || !stub.Set(args[1] + " " + args[2]))
            {
                Console.Error.WriteLine("usage: ModuleStub PORT RRRR BBBB   (RRRR, BBBB: hex words)");
                return 2;
            }
            stub.Start();
            Console.WriteLine("module stand-in on 127.0.0.1:" + stub.Port + "; type RRRR BBBB to move the switches");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (!stub.Set(line))
                    Console.WriteLine("? type two hex words: RRRR BBBB");
            }
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
