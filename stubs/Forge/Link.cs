// Stand-in transport of Forge Networking (outside add-on, not rebuilt): one framed TCP connection on the loopback address.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;

namespace BeardedManStudios.Network
{
    /// <summary>
    /// One connection between two programs. A message is a 4-byte length, a kind byte and its
    /// fields. Reading never blocks: Receive returns the messages that have fully arrived.
    /// </summary>
    internal sealed class Link
    {
        internal const byte Welcome = 1, Rpc = 2, Bye = 3, Ping = 4, Pong = 5;

        private readonly Socket socket;
        private readonly byte[] readBuffer = new byte[8192];
        private readonly MemoryStream pending = new MemoryStream();

        internal Link(Socket socket)
        {
            this.socket = socket;
            socket.NoDelay = true;
            LastPing = Networking.Now;
        }

        internal NetworkingPlayer Player { get; set; }
        internal bool Closed { get; private set; }
        internal long LastPing { get; set; }

        internal void Send(byte kind, Action<BinaryWriter> fields)
        {
            if (Closed)
            {
                return;
            }
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(0);
            writer.Write(kind);
            if (fields != null)
            {
                fields(writer);
            }
            writer.Flush();
            byte[] data = stream.ToArray();
            BitConverter.GetBytes(data.Length - 4).CopyTo(data, 0);
            try
            {
                socket.Send(data);
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
            {
                Closed = true;
            }
        }

        /// <summary>The messages that have fully arrived; Closed is set once the other end has gone.</summary>
        internal List<BinaryReader> Receive()
        {
            List<BinaryReader> messages = new List<BinaryReader>();
            if (Closed)
            {
                return messages;
            }
            try
            {
                while (socket.Available > 0)
                {
                    int count = socket.Receive(readBuffer);
                    pending.Write(readBuffer, 0, count);
                }
                if (socket.Poll(0, SelectMode.SelectRead) && socket.Available == 0)
                {
                    Closed = true;
                }
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
            {
                Closed = true;
            }
            byte[] bytes = pending.ToArray();
            int offset = 0;
            while (bytes.Length - offset >= 4)
            {
                int length = BitConverter.ToInt32(bytes, offset);
                if (bytes.Length - offset - 4 < length)
                {
                    break;
                }
                messages.Add(new BinaryReader(new MemoryStream(bytes, offset + 4, length)));
                offset += 4 + length;
            }
            pending.SetLength(0);
            pending.Write(bytes, offset, bytes.Length - offset);
            return messages;
        }

        internal void Close()
        {
            Closed = true;
            try
            {
                socket.Shutdown(SocketShutdown.Both);
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
            {
            }
            socket.Close();
        }

        internal static void WriteArguments(BinaryWriter writer, object[] args)
        {
            writer.Write(args.Length);
            foreach (object arg in args)
            {
                if (arg is int) { writer.Write((byte)1); writer.Write((int)arg); }
                else if (arg is float) { writer.Write((byte)2); writer.Write((float)arg); }
                else if (arg is string) { writer.Write((byte)3); writer.Write((string)arg); }
                else if (arg is bool) { writer.Write((byte)4); writer.Write((bool)arg); }
                else if (arg is ulong) { writer.Write((byte)5); writer.Write((ulong)arg); }
                else if (arg is double) { writer.Write((byte)6); writer.Write((double)arg); }
                else if (arg == null) { writer.Write((byte)0); }
                else throw new ArgumentException("an RPC argument of type " + arg.GetType().Name + " cannot be sent");
            }
        }

        internal static object[] ReadArguments(BinaryReader reader)
        {
            object[] args = new object[reader.ReadInt32()];
            for (int i = 0; i < args.Length; i++)
            {
                switch (reader.ReadByte())
                {
                    case 1: args[i] = reader.ReadInt32(); break;
                    case 2: args[i] = reader.ReadSingle(); break;
                    case 3: args[i] = reader.ReadString(); break;
                    case 4: args[i] = reader.ReadBoolean(); break;
                    case 5: args[i] = reader.ReadUInt64(); break;
                    case 6: args[i] = reader.ReadDouble(); break;
                    default: args[i] = null; break;
                }
            }
            return args;
        }
    }
}
