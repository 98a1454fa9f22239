// Stand-in for the game's servers: one TCP port speaks the game's packets, the next one its web requests.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using NetClient;

namespace GameServer
{
    public static class Server
    {
        // 已绑定账号的连接：服务器主动推送（如 GM 的滚动公告）发给它们
        private static readonly System.Collections.Generic.List<NetworkStream> s_players = new System.Collections.Generic.List<NetworkStream>();
        // 最近一次启动的服务器：再次启动即重新开始，之前启动的端口也由它应答
        private static Replies s_replies;

        /// <summary>
        /// Listens on 127.0.0.1: the game's packets on _port, its web requests on _port + 1. The
        /// answers come from the player in _dataFile and the game's tables beside it
        /// (CatConfigData.txt); the asset files under cdn/ of the web port
        /// come from the cdn folder beside it, the same for every platform. The listeners run on
        /// background threads. Started again in the same process, the stand-in starts afresh: the
        /// ports of earlier starts answer from the new one's player too.
        /// </summary>
        public static void Start(int _port, string _dataFile)
        {
            Server.s_replies = new Replies(_port, File.ReadAllText(_dataFile), Path.Combine(Path.GetDirectoryName(Path.GetFullPath(_dataFile)), "CatConfigData.txt"));
            TcpListener listener = new TcpListener(IPAddress.Loopback, _port);
            listener.Start();
            HttpListener web = new HttpListener();
            web.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", _port + 1));
            web.Start();
            Server.Run(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    Server.Run(() => Server.Talk(client, Server.s_replies));
                }
            });
            Server.Run(() =>
            {
                while (true)
                {
                    HttpListenerContext context = web.GetContext();
                    Server.Run(() => Server.Answer(context, Server.s_replies, Path.Combine(Path.GetDirectoryName(Path.GetFullPath(_dataFile)), "cdn")));
                }
            });
        }

        private static void Run(ThreadStart _work)
        {
            Thread thread = new Thread(_work);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Reads packets until the client leaves and answers each request with one response of the
        /// same sid and destination, after the notifies of the player's currencies and items it
        /// changed and before the other notifies it brings about. Notifies from the client need no
        /// answer.
        /// </summary>
        private static void Talk(TcpClient _client, Replies _replies)
        {
            using (_client)
            {
                NetworkStream stream = _client.GetStream();
                // 这条连接登录的账号（绑定客户端后才知道）
                string account = null;
                try
                {
                    while (true)
                    {
                        byte[] header = Server.ReadFull(stream, 2);
                        if (header == null)
                        {
                            return;
                        }
                        uint[] fields = new uint[4];
                        for (int i = 0; i < 4; i++)
                        {
                            int size = (header[0] >> (6 - 2 * i)) & 3;
                            byte[] bytes = Server.ReadFull(stream, size == 3 ? 4 : size);
                            for (int j = 0; bytes != null && j < bytes.Length; j++)
                            {
                                fields[i] |= (uint)bytes[j] << (8 * j);
                            }
                        }
                        byte[] body = Server.ReadFull(stream, (int)fields[0]);
                        if ((header[1] & 3) != 2)
                        {
                            continue;
                        }
                        InCodes code;
                        System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<InCodes, byte[]>> changes = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<InCodes, byte[]>>();
                        byte[] reply = _replies.Answer((OutCodes)fields[1], body, ref account, out code, changes);
                        byte[] packet = Server.Pack((uint)code, fields[3], header[1] >> 2, reply, 3);
                        lock (stream)
                        {
                            foreach (var change in changes)
                            {
                                byte[] notify = Server.Pack((uint)change.Key, 0, header[1] >> 2, change.Value, 1);
                                stream.Write(notify, 0, notify.Length);
                            }
                            stream.Write(packet, 0, packet.Length);
                            foreach (var notify in _replies.Notifies((OutCodes)fields[1], body, code))
                            {
                                packet = Server.Pack((uint)notify.Key, 0, header[1] >> 2, notify.Value, 1);
                                stream.Write(packet, 0, packet.Length);
                            }
                        }
                        if (code == InCodes.MyPlayerInfo)
                        {
                            lock (Server.s_players)
                            {
                                Server.s_players.Add(stream);
                            }
                        }
                    }
                }
                catch (IOException)
                {
                }
                finally
                {
                    lock (Server.s_players)
                    {
                        Server.s_players.Remove(stream);
                    }
                }
            }
        }

        /// <summary>
        /// Pushes a notify (the GM tool's scroller message, for one) with a JSON body to every
        /// player in the game.
        /// </summary>
        public static void Notify(InCodes _code, string _body)
        {
            byte[] body = Encoding.UTF8.GetBytes(_body);
            MemoryStream packet = new MemoryStream();
            packet.WriteByte(0xF0);
            packet.WriteByte(1);
            foreach (uint value in new uint[] { (uint)body.Length, (uint)_code })
            {
                packet.Write(BitConverter.GetBytes(value), 0, 4);
            }
            packet.Write(body, 0, body.Length);
            lock (Server.s_players)
            {
                foreach (NetworkStream stream in Server.s_players)
                {
                    lock (stream)
                    {
                        stream.Write(packet.ToArray(), 0, (int)packet.Length);
                    }
                }
            }
        }

        /// <summary>
        /// A response (_type 3) or notify (_type 1) packet: code and sid as 4 bytes, body size as
        /// 4 bytes, no receiver; the destination field as the request had it.
        /// </summary>
        private static byte[] Pack(uint _code, uint _sid, int _destField, byte[] _body, int _type)
        {
            MemoryStream packet = new MemoryStream();
            packet.WriteByte(0xF3);
            packet.WriteByte((byte)((_destField << 2) | _type));
            foreach (uint value in new uint[] { (uint)_body.Length, _code, _sid })
            {
                packet.Write(BitConverter.GetBytes(value), 0, 4);
            }
            packet.Write(_body, 0, _body.Length);
            return packet.ToArray();
        }

        private static byte[] ReadFull(Stream _stream, int _count)
        {
            byte[] buffer = new byte[_count];
            for (int read = 0; read < _count; )
            {
                int n = _stream.Read(buffer, read, _count - read);
                if (n == 0)
                {
                    return null;
                }
                read += n;
            }
            return buffer;
        }

        private static void Answer(HttpListenerContext _context, Replies _replies, string _cdn)
        {
            string[] path = _context.Request.Url.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (path.Length > 2 && path[0] == "cdn")
            {
                // cdn/<平台>/<资源路径>
                string file = Path.Combine(_cdn, Path.Combine(path[2..]));
                _context.Response.StatusCode = File.Exists(file) ? 200 : 404;
                if (File.Exists(file))
                {
                    byte[] bytes = File.ReadAllBytes(file);
                    _context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                }
                _context.Response.Close();
                return;
            }

            string form = _context.Request.Url.Query.TrimStart('?');
            using (StreamReader reader = new StreamReader(_context.Request.InputStream, Encoding.UTF8))
            {
                form += "&" + reader.ReadToEnd();
            }
            byte[] text = Encoding.UTF8.GetBytes(_replies.Web(form));
            _context.Response.ContentType = "text/plain; charset=utf-8";
            _context.Response.OutputStream.Write(text, 0, text.Length);
            _context.Response.Close();
        }
    }
}
