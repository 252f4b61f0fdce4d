// Stand-in for Forge Networking's socket layer (library absent): one length-prefixed TCP stream on this machine, read on a background thread.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace BeardedManStudios.Forge.Networking
{
    internal sealed class LoopbackConnection
    {
        private readonly TcpClient client;
        private readonly NetworkStream stream;
        private readonly object writeLock = new object();
        private volatile bool closed;

        public NetworkingPlayer Player { get; set; }
        public string RemoteAddress { get; private set; }

        public LoopbackConnection(TcpClient client)
        {
            this.client = client;
            client.NoDelay = true;
            stream = client.GetStream();
            IPEndPoint remote = client.Client.RemoteEndPoint as IPEndPoint;
            RemoteAddress = remote != null ? remote.Address.ToString() : null;
        }

        // Only addresses of this machine are accepted: the stand-in never leaves loopback.
        public static IPAddress Resolve(string host)
        {
            if (string.IsNullOrEmpty(host))
            {
                throw new ArgumentException("A host address is required (take it from the settings)");
            }
            IPAddress address;
            if (!IPAddress.TryParse(host, out address))
            {
                address = Array.Find(Dns.GetHostAddresses(host), IPAddress.IsLoopback);
            }
            if (address == null || !IPAddress.IsLoopback(address))
            {
                throw new ArgumentException("The network stand-in connects on this machine only (loopback), not to " + host);
            }
            return address;
        }

        // Reads frames until the stream ends, handing each to onFrame; then calls onClosed once.
        public void StartReading(Action<LoopbackConnection, byte[]> onFrame, Action<LoopbackConnection> onClosed)
        {
            Thread reader = new Thread(() =>
            {
                try
                {
                    byte[] lengthBytes = new byte[4];
                    while (!closed)
                    {
                        if (!ReadExactly(lengthBytes))
                        {
                            break;
                        }
                        int length = BitConverter.ToInt32(lengthBytes, 0);
                        byte[] frame = new byte[length];
                        if (!ReadExactly(frame))
                        {
                            break;
                        }
                        onFrame(this, frame);
                    }
                }
                catch (IOException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
                closed = true;
                onClosed(this);
            });
            reader.IsBackground = true;
            reader.Name = "Forge loopback reader";
            reader.Start();
        }

        public void Send(byte[] frame)
        {
            if (closed)
            {
                return;
            }
            try
            {
                lock (writeLock)
                {
                    stream.Write(BitConverter.GetBytes(frame.Length), 0, 4);
                    stream.Write(frame, 0, frame.Length);
                    stream.Flush();
                }
            }
            catch (IOException)
            {
                Close();
            }
            catch (ObjectDisposedException)
            {
                closed = true;
            }
        }

        public void Close()
        {
            closed = true;
            client.Close();
        }

        private bool ReadExactly(byte[] buffer)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                int n = stream.Read(buffer, read, buffer.Length - read);
                if (n <= 0)
                {
                    return false;
                }
                read += n;
            }
            return true;
        }
    }
}
