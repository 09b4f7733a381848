// Rules of the network codec and link (src/Framework/Net) and one round trip through the server stand-in.
extern alias gs;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace Rules
{
    /// <summary>
    /// Covers the term codec, message parsing, length-prefixed framing over a real TCP socket, and
    /// the ConnectManager link against a local game server.
    /// </summary>
    public class NetRules
    {
        /// <summary>
        /// Each row pairs a term with the tag byte expected after the leading 131. The long is
        /// below the int range and one list nests another, so the wide and nested paths are both
        /// covered.
        /// </summary>
        public static IEnumerable<object[]> Terms()
        {
            yield return new object[] { new ErlByte(200), 97 };
            yield return new object[] { new ErlInt(-5), 98 };
            yield return new object[] { new ErlLong(-9000000000L), 110 };
            yield return new object[] { new ErlAtom("login_ok"), 119 };
            yield return new object[] { new ErlString("héllo \"q\""), 107 };
            yield return new object[] { new ErlArray(new ErlType[] { new ErlInt(1), new ErlString("a") }), 104 };
            yield return new object[] { new ErlList(new ErlType[] { new ErlAtom("x"), new ErlList(new ErlType[] { new ErlByte(2) }) }), 108 };
            yield return new object[] { new ErlNullList(), 106 };
            yield return new object[] { new ErlByteArray(new byte[] { 0, 1, 255 }), 109 };
        }

        [Theory]
        [MemberData(nameof(Terms))]
        public void Every_term_type_decodes_to_what_was_encoded(ErlType term, int tag)
        {
            byte[] bytes = ErlCodec.encode(term);
            Assert.Equal(new byte[] { 131, (byte)tag }, new[] { bytes[0], bytes[1] });
            ErlType back = ErlCodec.decode(bytes);
            Assert.Equal(term.GetType(), back.GetType());
            // Same class and same term text must come back, which includes the escaped quotes and
            // the non-ASCII letter in the string.
            Assert.Equal(term.toTermText(), back.toTermText());
        }

        [Fact]
        public void ParseMessage_reads_back_cmd_id_and_ordered_pairs()
        {
            // Id 7 and both pairs must survive toBytes and ParseMessage, with keys kept in adding
            // order. 1 << 40 is 1099511627776, beyond the int range, so the long must keep all its
            // bits.
            var msg = new ErlKVMessage("r_ok") { Id = 7 };
            msg.addValue("sendMsgCmd", new ErlString("/sgame/x"));
            msg.addValue("msg", new ErlArray(new ErlType[] { new ErlAtom("ok"), new ErlLong(1L << 40) }));
            ErlKVMessage back = LorbebexKVMsgUtils.ParseMessage(msg.toBytes());
            Assert.Equal("r_ok", back.Cmd);
            Assert.Equal(7, back.Id);
            Assert.Equal(new[] { "sendMsgCmd", "msg" }, back.Key);
            Assert.Equal("{ok,1099511627776}", ((ErlType)back.Value[1]).toTermText());
        }

        /// <summary>
        /// An empty subclass; getNet&lt;T1Net&gt;() gives the tests a net that adds nothing to
        /// GameNetBase.
        /// </summary>
        public class T1Net : GameNetBase { }

        /// <summary>
        /// Drives ConnectManager from the test thread for at most 500 rounds 10 ms apart, about 5
        /// s, and stops as soon as done holds. It returns done's final value so the caller can
        /// assert on it.
        /// </summary>
        static bool Pump(Func<bool> done)
        {
            for (int i = 0; i < 500 && !done(); i++)
            {
                ConnectManager.manager().update();
                Thread.Sleep(10);
            }
            return done();
        }

        /// <summary>
        /// Sends route with one pair n = 3 through a T1Net to the local port, then pumps until the
        /// callback sets reply. The test fails with the route's name if no reply comes.
        /// </summary>
        static ErlKVMessage Request(string route, int port)
        {
            ErlKVMessage reply = null;
            var msg = new ErlKVMessage(route);
            msg.addValue("n", new ErlInt(3));
            GameNetBase.getNet<T1Net>().Access(msg, r => reply = r, "127.0.0.1", port);
            Assert.True(Pump(() => reply != null), "no reply to " + route);
            return reply;
        }

        /// <summary>
        /// Stream.Read may return fewer bytes than asked, so this loops until buf is full. A return
        /// of 0 or less means the peer closed first.
        /// </summary>
        static void ReadFully(Stream s, byte[] buf)
        {
            for (int got = 0; got < buf.Length;)
            {
                int n = s.Read(buf, got, buf.Length - got);
                if (n <= 0) throw new EndOfStreamException();
                got += n;
            }
        }

        [Fact]
        public void Frames_are_a_big_endian_length_then_the_message_both_ways()
        {
            // Port 0 lets the system choose a free port, which is read back from LocalEndpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            ErlKVMessage seen = null;
            var server = new Thread(() =>
            {
                using (TcpClient c = listener.AcceptTcpClient())
                {
                    Stream s = c.GetStream();
                    var head = new byte[4];
                    ReadFully(s, head);
                    // The 4-byte head is the body length with the high byte first: bytes 0, 0, 1,
                    // 44 give 256 + 44 = 300.
                    var body = new byte[(head[0] << 24) | (head[1] << 16) | (head[2] << 8) | head[3]];
                    ReadFully(s, body);
                    seen = ErlKVMessage.fromBytes(body);
                    // The reply carries the request's Id back. A 300-character message makes the
                    // body longer than one length byte can hold.
                    var reply = new ErlKVMessage("r_ok") { Id = seen.Id };
                    reply.addValue("sendMsgCmd", new ErlString(seen.Cmd));
                    reply.addValue("msg", new ErlString(new string('z', 300)));
                    byte[] rb = reply.toBytes();
                    // The reply comes in two pieces: the reader must join them by the length.
                    s.Write(new[] { (byte)(rb.Length >> 24), (byte)(rb.Length >> 16), (byte)(rb.Length >> 8), (byte)rb.Length, rb[0] }, 0, 5);
                    s.Flush();
                    // The pause lets the client see the head and one body byte on their own before
                    // the rest arrives.
                    Thread.Sleep(50);
                    s.Write(rb, 1, rb.Length - 1);
                    // Keeps the socket open long enough for the client to finish reading before
                    // the using block closes it.
                    Thread.Sleep(300);
                }
            }) { IsBackground = true };
            server.Start();
            try
            {
                ErlKVMessage got = Request("/t1/frame", port);
                Assert.Equal("/t1/frame", seen.Cmd);
                Assert.Equal("3", seen.getValue("n").getValueString());
                Assert.Equal("r_ok", got.Cmd);
                Assert.Equal(300, got.getValue("msg").getValueString().Length);
            }
            finally
            {
                // Closing the links and stopping the listener here keeps a failed assertion from
                // leaving a socket open for the next test.
                ConnectManager.manager().closeAllConnects();
                listener.Stop();
            }
        }

        // A net's Read goes by the kind of its last request, so a net reads each reply as its own only while it has one
        // request out: every request puts the net tips' mask over the screen at once, and the mask stays until the last
        // reply is read, so no press starts another request meanwhile. Two overlapping requests of one net: each reply
        // comes to its own request, and the screen is unmasked only when the second has been read.
        [Fact]
        public void Overlapping_requests_of_one_net_get_their_own_replies_and_the_screen_stays_masked_until_the_last()
        {
            EquipmentTests.MainCity();
            Assert.False(TestGame.NetMask());
            var got = new List<string>();
            ChatNet net = GameNetBase.getNet<ChatNet>();
            // Both requests are sent before any reply is pumped, and each callback records the
            // mask at the moment its reply is read.
            foreach (string route in new[] { "/sgame/chat/get_role_info", "/sgame/chat/get_chat_info" })
                net.Access(new ErlKVMessage(route), m => got.Add(m.getValue("sendMsgCmd").getValueString() + " " + ((ErlArray)m.getValue("msg")).Value[0].getValueString() + " " + TestGame.NetMask()));
            // The mask goes up as soon as a request is sent, before any reply.
            Assert.True(TestGame.NetMask());
            Assert.True(TestGame.RunUntil(() => got.Count == 2));
            Assert.Equal(new[] { "/sgame/chat/get_role_info 10002 True", "/sgame/chat/get_chat_info 5 False" }, got);
            TestGame.Stop();
        }

        [Fact]
        public void The_client_connects_and_matches_its_reply_an_r_err_and_a_push_to_DataAccess()
        {
            // A fresh temp folder holds the server's reply files, and t1/hello.txt answers the
            // route /t1/hello. The expected reply leaves out the % line and shows <<"b">> as its
            // byte, <<98>>.
            string dir = Path.Combine(Path.GetTempPath(), "t1-replies-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "t1"));
            File.WriteAllText(Path.Combine(dir, "t1", "hello.txt"), "% greeting\n{ok, [1, <<\"b\">>], \"hi\"}");
            var server = new gs::GameServer { ReplyDir = dir };
            server.Start(0);
            var pushes = new List<ErlKVMessage>();
            // Messages that answer no request go to defaultHandle. The finally block sets it back
            // to null so later tests don't add to this list.
            DataAccess.getInstance().defaultHandle = (c, obj, args) => pushes.Add((ErlKVMessage)obj);
            try
            {
                bool open = false;
                // The callback that sets open runs only while Pump drives the manager.
                ConnectManager.manager().getInstance("127.0.0.1", server.Port, () => open = true);
                Assert.True(Pump(() => open));
                Assert.Equal(ConnectManager.STATUS_OPEN, ConnectManager.manager().getConnectStatus("127.0.0.1", server.Port));

                ErlKVMessage ok = Request("/t1/hello", server.Port);
                Assert.Equal("r_ok", ok.Cmd);
                Assert.Equal("{ok,[1,<<98>>],\"hi\"}", ((ErlType)ok.Value[1]).toTermText());

                // A route with no reply file gets r_err, which still names the route under
                // sendMsgCmd so the failed request can be told apart.
                ErlKVMessage err = Request("/t1/none", server.Port);
                Assert.Equal("r_err", err.Cmd);
                Assert.Equal("/t1/none", err.getValue("sendMsgCmd").getValueString());

                // A push answers no request, so it has to reach defaultHandle rather than an
                // Access callback.
                server.Push("p_t1", "{a, 1}");
                Assert.True(Pump(() => pushes.Count > 0));
                Assert.Equal("p_t1", pushes[0].Cmd);
                Assert.Equal("{a,1}", pushes[0].getValue("msg").toTermText());
            }
            finally
            {
                DataAccess.getInstance().defaultHandle = null;
                ConnectManager.manager().closeAllConnects();
                server.Stop();
                Directory.Delete(dir, true);
            }
        }
    }
}
