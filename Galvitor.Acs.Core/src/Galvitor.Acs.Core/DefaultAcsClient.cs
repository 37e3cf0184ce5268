/*
 * Publishes one message to an MQTT broker over a new TCP connection per call. PublishAsync
 * connects, sends CONNECT, waits for the four-byte CONNACK, sends a QoS 0 PUBLISH and then
 * DISCONNECT, and the using block closes the socket. WriteString and WritePacketAsync build the
 * wire format: length-prefixed UTF-8 strings, and a fixed header carrying the variable-length
 * remaining length. The client ID is made once per instance and reused by every call.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Galvitor.Acs.Core
{
    /// <summary>
    /// MQTT 3.1.1 客户端: 发布消息 (QoS 0)
    /// </summary>
    public class DefaultAcsClient
    {
        private readonly string host;
        private readonly int port;

        public DefaultAcsClient(string host, int port = 1883)
        {
            this.host = host;
            this.port = port;
        }

        /// <summary>
        /// "acs" plus 16 hex digits of a new GUID gives a 19-character ID, within the 23 characters
        /// every MQTT 3.1.1 broker must accept.
        /// </summary>
        private readonly string clientId = "acs" + Guid.NewGuid().ToString("N").Substring(0, 16);

        public async Task PublishAsync(string topic, string payload)
        {
            using (var tcp = new TcpClient())
            {
                await tcp.ConnectAsync(host, port);
                var stream = tcp.GetStream();
                // CONNECT: MQTT 3.1.1, clean session, keep alive 60s
                var connect = new MemoryStream();
                WriteString(connect, "MQTT");
                // 4 is the 3.1.1 protocol level. Flag 0x02 sets only clean session, so no user
                // name, password or will follows. The last two bytes, 0 and 60, are the big-endian
                // keep-alive.
                connect.Write(new byte[] { 4, 2, 0, 60 }, 0, 4);
                WriteString(connect, clientId);
                await WritePacketAsync(stream, 0x10, connect.ToArray());
                var connack = new byte[4];
                // ReadAsync may return fewer bytes than asked for, so this loops until all four
                // arrive. A return of 0 means the broker closed the socket.
                for (var read = 0; read < 4;)
                {
                    var n = await stream.ReadAsync(connack, read, 4 - read);
                    if (n == 0) throw new IOException("MQTT connection closed");
                    read += n;
                }
                // Byte 0 must be 0x20 (CONNACK), and byte 3 is the return code: 0 means accepted,
                // and any other value, such as 5, goes into the message.
                if (connack[0] != 0x20 || connack[3] != 0)
                    throw new IOException("MQTT connection refused: " + connack[3]);
                // PUBLISH QoS 0
                var publish = new MemoryStream();
                // QoS 0 has no packet identifier, so the variable header is only the topic and the
                // rest is the raw payload. A null payload sends an empty message, and no PUBACK is
                // awaited.
                WriteString(publish, topic);
                var body = Encoding.UTF8.GetBytes(payload ?? "");
                publish.Write(body, 0, body.Length);
                await WritePacketAsync(stream, 0x30, publish.ToArray());
                // DISCONNECT
                await WritePacketAsync(stream, 0xE0, new byte[0]);
            }
        }

        /// <summary>
        /// Example: "MQTT" is written as 00 04 4D 51 54 54, a two-byte big-endian length followed
        /// by the bytes.
        /// </summary>
        private static void WriteString(Stream s, string text)
        {
            var b = Encoding.UTF8.GetBytes(text);
            s.WriteByte((byte)(b.Length >> 8));
            s.WriteByte((byte)b.Length);
            s.Write(b, 0, b.Length);
        }

        private static async Task WritePacketAsync(Stream s, byte header, byte[] body)
        {
            var packet = new MemoryStream();
            packet.WriteByte(header);
            // Seven bits per byte, low bits first, with the high bit set while more bytes follow.
            // For example, 200 gives 0xC8 then 0x01. The do-while makes an empty body still write
            // one 0x00 byte, so DISCONNECT is E0 00.
            var length = body.Length;
            do
            {
                var digit = (byte)(length % 128);
                length /= 128;
                packet.WriteByte(length > 0 ? (byte)(digit | 0x80) : digit);
            } while (length > 0);
            packet.Write(body, 0, body.Length);
            await s.WriteAsync(packet.ToArray(), 0, (int)packet.Length);
        }
    }
}
