// Stand-in for the game's multiplayer server, which is not here. A console program on loopback
// port 8090 that speaks the wire format the client code defines: lines of base64 of AES (the
// game's Encrypt), one command a line, with the game's Conversion for numbers.
//   2 register    -> 2 + account id (8 bytes)
//   3 start game  -> 3 + room id (8) + player id + track byte
//   1 state       -> relayed to the room's other clients as 1 + id + length (2) + the state
// A room takes four players, ids 11, 22, 33 and 44 in the order they come, on one track. Once a
// client's first state arrives the server relays to it; the room's first player is then handed the
// other slots as bots (its tens digit and the slot's units digit), and a later player takes the
// next slot, where that bot stood.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GameServer
{
    public class Room
    {
        public long Id;
        public byte Track;
        public int Players;
        public readonly byte[] Slots = new byte[5];
        public readonly List<Client> Clients = new List<Client>();
    }

    public class Client
    {
        public Stream Stream;
        public Room Room;
        public byte PlayerId;
        public bool Relaying;

        public void Send(byte[] command)
        {
            byte[] line = Encrypt.EncryptCommand(command);
            lock (this)
                Stream.Write(line, 0, line.Length);
        }
    }

    public static class Program
    {
        private const int PORT = 8090;
        private static readonly object _lock = new object();
        private static readonly List<Room> _rooms = new List<Room>();
        private static readonly System.Random _random = new System.Random();
        private static long _lastAccount, _lastRoom;

        public static void Main()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, PORT);
            listener.Start();
            Console.WriteLine("game server on 127.0.0.1:" + PORT);
            while (true)
            {
                TcpClient tcp = listener.AcceptTcpClient();
                new Thread(() => Serve(tcp)) { IsBackground = true }.Start();
            }
        }

        private static void Serve(TcpClient tcp)
        {
            Client client = new Client { Stream = tcp.GetStream() };
            List<byte> line = new List<byte>();
            try
            {
                int b;
                while ((b = client.Stream.ReadByte()) >= 0)
                {
                    if (b != '\n')
                    {
                        line.Add((byte)b);
                        continue;
                    }
                    lock (_lock)
                        Handle(client, Encrypt.DecryptCommand(line.ToArray()));
                    line.Clear();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("client error: " + e.Message);
            }
            lock (_lock)
            {
                if (client.Room != null)
                {
                    client.Room.Clients.Remove(client);
                    if (client.Room.Clients.Count == 0)
                        _rooms.Remove(client.Room);
                    Console.WriteLine("player " + client.PlayerId + " left room " + client.Room.Id);
                }
            }
            tcp.Close();
        }

        private static void Handle(Client client, byte[] command)
        {
            switch (command[0])
            {
                case 2:
                    long account = ++_lastAccount;
                    Console.WriteLine("registered account " + account);
                    client.Send(new byte[] { 2 }.Concat(Conversion.longToBytes(account)).ToArray());
                    break;
                case 3:
                    Join(client);
                    break;
                case 1:
                    State(client, command);
                    break;
            }
        }

        private static void Join(Client client)
        {
            Room room = _rooms.FirstOrDefault(r => r.Players < 4);
            if (room == null)
            {
                room = new Room { Id = ++_lastRoom, Track = new byte[] { 0, 128, 255 }[_random.Next(3)] };
                _rooms.Add(room);
            }
            room.Players++;
            client.Room = room;
            client.PlayerId = (byte)(room.Players * 11);
            room.Slots[room.Players] = client.PlayerId;
            room.Clients.Add(client);
            Console.WriteLine("player " + client.PlayerId + " joined room " + room.Id + " on track byte " + room.Track);
            client.Send(new byte[] { 3 }.Concat(Conversion.longToBytes(room.Id)).Concat(new[] { client.PlayerId, room.Track }).ToArray());
        }

        /// <summary>
        /// 1 + room id (8) + tank id + device name length + device name + state length (2) + state.
        /// </summary>
        private static void State(Client client, byte[] command)
        {
            Room room = client.Room;
            if (room == null)
                return;
            byte id = command[9];
            int offset = 11 + command[10];
            short length = Conversion.GetShortBytes(command, offset);
            if (!client.Relaying)
            {
                client.Relaying = true;
                if (client.PlayerId == 11)
                {
                    for (int slot = room.Players + 1; slot <= 4; slot++)
                    {
                        room.Slots[slot] = (byte)(client.PlayerId / 10 * 10 + slot);
                        client.Send(new byte[] { 1, room.Slots[slot] });
                    }
                    Console.WriteLine("room " + room.Id + ": bots handed to player " + client.PlayerId);
                }
            }
            if (room.Slots[id % 10] != id)
                return;
            byte[] relay = new byte[] { 1, id }.Concat(Conversion.shortToBytes(length))
                .Concat(command.Skip(offset + 2).Take(length)).ToArray();
            foreach (Client other in room.Clients.Where(c => c != client && c.Relaying))
                other.Send(relay);
        }
    }
}
