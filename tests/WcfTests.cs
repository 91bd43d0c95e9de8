/*
 * Checks the encrypting message encoder and the header-adding inspectors over WCF. Call hosts
 * EchoService on a free loopback port, sends each text through a ChannelFactory proxy carrying the
 * given endpoint behavior, and joins the replies. Other tests drive the encoder's write and read
 * methods directly on streams and buffers. The constructor installs a KeyStore with one key as the
 * static HVMessageEncodingBindingElement.KeyQuerier and Dispose removes it, so every encoder in a
 * test looks keys up there. EchoService records the inspector headers it receives in a shared
 * static list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Text;
using MelsaVex.Helper.Client;
using MelsaVex.Helper.Encoder;
using Xunit;

namespace SELSANIXHelper.Tests
{
    [ServiceContract]
    public interface IEchoService
    {
        [OperationContract]
        string Echo(string text);
    }

    public class EchoService : IEchoService
    {
        /// <summary>
        /// Static because WCF creates the service instance itself; tests clear it under the same
        /// lock before a call.
        /// </summary>
        public static readonly List<string> SeenHeaders = new List<string>();

        public string Echo(string text)
        {
            MessageHeaders incoming = OperationContext.Current.IncomingMessageHeaders;
            lock (SeenHeaders)
            {
                foreach (MessageHeaderInfo header in incoming)
                {
                    // Only headers in the inspector's namespace are kept, each as "name=value".
                    if (header.Namespace == SELSANIXMessageInspector.HeaderNamespace)
                    {
                        SeenHeaders.Add(header.Name + "=" + incoming.GetHeader<string>(header.Name, header.Namespace));
                    }
                }
            }
            // FindHeader returns -1 when the header is absent, so replies to calls without a key
            // id carry no key header.
            int keyIndex = incoming.FindHeader(HVMessageEncodingConstant.KeyName, HVMessageEncodingConstant.KeyNamespace);
            if (keyIndex >= 0)
            {
                // Copies the caller's key id onto the reply; the encoder refuses to write a
                // message without one, so an encrypted reply needs it.
                OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader(HVMessageEncodingConstant.KeyName,
                    HVMessageEncodingConstant.KeyNamespace, incoming.GetHeader<string>(keyIndex)));
            }
            return "echo:" + text;
        }
    }

    /// <summary>The caller's key store: one key and IV for each id.</summary>
    class KeyStore : IKeyQuerier
    {
        /// <summary>
        /// Matches ids ignoring case; each value holds the key, then the IV.
        /// </summary>
        readonly Dictionary<string, byte[][]> keys = new Dictionary<string, byte[][]>(StringComparer.OrdinalIgnoreCase);

        public void GetKey(string id, ref byte[] key, ref byte[] iv)
        {
            // An unknown id throws KeyNotFoundException from the dictionary.
            key = keys[id][0];
            iv = keys[id][1];
        }

        public void SetKey(string id, byte[] key, byte[] iv)
        {
            keys[id] = new[] { key, iv };
        }
    }

    /// <summary>A network stream: at most 7 bytes a read, and a reset once failAt bytes are read.</summary>
    class TrickleStream : MemoryStream
    {
        readonly long failAt;

        public TrickleStream(byte[] bytes, long failAt)
            : base(bytes)
        {
            this.failAt = failAt;
        }

        /// <summary>
        /// Capping reads at 7 bytes makes the reader loop for the 16-byte key id and the body. With
        /// failAt 32 and full reads, the position goes 7, 14, 21, 28, 35, and the read at 35
        /// throws.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            if (Position >= failAt)
            {
                throw new IOException("connection reset");
            }
            return base.Read(buffer, offset, Math.Min(count, 7));
        }
    }

    public class WcfTests : IDisposable
    {
        static readonly string KeyId = "3f2504e0-4f89-11d3-9a0c-0305e82c3301";

        public WcfTests()
        {
            KeyStore store = new KeyStore();
            // A 32-byte key and a 16-byte IV, stored under KeyId.
            store.SetKey(KeyId, Encoding.ASCII.GetBytes("0123456789abcdef0123456789abcdef"), Encoding.ASCII.GetBytes("fedcba9876543210"));
            HVMessageEncodingBindingElement.KeyQuerier = store;
        }

        public void Dispose()
        {
            HVMessageEncodingBindingElement.KeyQuerier = null;
        }

        static Uri FreeAddress()
        {
            // Port 0 lets the OS choose a free port; the listener is stopped at once so the
            // service host can bind it.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return new Uri("http://127.0.0.1:" + port + "/echo");
        }

        /// <summary>
        /// Each reply is followed by ';': the texts "one" and "two" give "echo:one;echo:two;". The
        /// host is closed in finally even if a call throws.
        /// </summary>
        static string Call(Binding binding, IEndpointBehavior behavior, params string[] texts)
        {
            Uri address = FreeAddress();
            ServiceHost host = new ServiceHost(typeof(EchoService));
            host.AddServiceEndpoint(typeof(IEchoService), binding, address);
            host.Open();
            try
            {
                ChannelFactory<IEchoService> factory = new ChannelFactory<IEchoService>(binding, new EndpointAddress(address));
                // The behavior adds its headers to every request sent through this factory.
                factory.Endpoint.Behaviors.Add(behavior);
                IEchoService proxy = factory.CreateChannel();
                StringBuilder replies = new StringBuilder();
                foreach (string text in texts)
                {
                    replies.Append(proxy.Echo(text)).Append(';');
                }
                ((IClientChannel)proxy).Close();
                factory.Close();
                return replies.ToString();
            }
            finally
            {
                host.Close();
            }
        }

        [Fact]
        public void EncryptedCallsComeBackRight()
        {
            HVMessageEncoderInspector inspector = new HVMessageEncoderInspector();
            inspector.AddHeader(HVMessageEncodingConstant.KeyName, KeyId);
            inspector.AddHeader("Dropped", "x");
            // RemoveHeader returns true only while the header is present.
            Assert.True(inspector.RemoveHeader("Dropped"));
            Assert.False(inspector.RemoveHeader("Dropped"));
            // The HV element wraps the text encoder, so the envelope is encrypted before it goes
            // over HTTP.
            CustomBinding binding = new CustomBinding(new HVMessageEncodingBindingElement(new TextMessageEncodingBindingElement()), new HttpTransportBindingElement());

            Assert.Equal("echo:one;echo:two;", Call(binding, inspector, "one", "two"));
        }

        [Fact]
        public void EncoderWritesTheKeyIdThenTheCipherTextAndReadsItBack()
        {
            MessageEncoder encoder = new HVMessageEncodingBindingElement(new TextMessageEncodingBindingElement()).CreateMessageEncoderFactory().Encoder;
            Message message = Message.CreateMessage(encoder.MessageVersion, "urn:test", "secret body");
            message.Headers.Add(MessageHeader.CreateHeader(HVMessageEncodingConstant.KeyName, HVMessageEncodingConstant.KeyNamespace, KeyId));
            MemoryStream written = new MemoryStream();

            encoder.WriteMessage(message, written);

            byte[] bytes = written.ToArray();
            // The first 16 bytes are the key id in Guid.ToByteArray order; the cipher text
            // follows, so no envelope text shows.
            Assert.Equal(new Guid(KeyId).ToByteArray(), new ArraySegment<byte>(bytes, 0, 16));
            Assert.DoesNotContain("Envelope", Encoding.UTF8.GetString(bytes));
            Message read = encoder.ReadMessage(new MemoryStream(bytes), 1 << 16, encoder.ContentType);
            Assert.Equal("secret body", read.GetBody<string>());
            // The same bytes, read through a stream that gives at most 7 bytes a read.
            Assert.Equal("secret body", encoder.ReadMessage(new TrickleStream(bytes, long.MaxValue), 1 << 16, encoder.ContentType).GetBody<string>());
            // A transport failure mid-read comes out as IOException, not as a partial message.
            Assert.Throws<IOException>(() => encoder.ReadMessage(new TrickleStream(bytes, 32), 1 << 16, encoder.ContentType));

            // a buffered message that a framed transport hands in at an offset
            byte[] framed = new byte[bytes.Length + 10];
            Array.Copy(bytes, 0, framed, 10, bytes.Length);
            // The read must honor the segment's offset of 10 rather than start at index 0.
            Assert.Equal("secret body", encoder.ReadMessage(new ArraySegment<byte>(framed, 10, bytes.Length), BufferManager.CreateBufferManager(1 << 16, 1 << 16), encoder.ContentType).GetBody<string>());

            string body = new string('x', 100000);
            written = new MemoryStream();
            encoder.WriteMessage(KeyedMessage(encoder, body), written);
            // The 100000-character body is larger than the 65536 passed to ReadMessage, and still
            // reads back whole.
            Assert.Equal(body, encoder.ReadMessage(new MemoryStream(written.ToArray()), 1 << 16, encoder.ContentType).GetBody<string>());
        }

        static Message KeyedMessage(MessageEncoder encoder, string body)
        {
            Message message = Message.CreateMessage(encoder.MessageVersion, "urn:test", body);
            message.Headers.Add(MessageHeader.CreateHeader(HVMessageEncodingConstant.KeyName, HVMessageEncodingConstant.KeyNamespace, KeyId));
            return message;
        }

        [Fact]
        public void EncoderFailsRatherThanSendPlainTextOrReadNothing()
        {
            MessageEncoder encoder = new HVMessageEncodingBindingElement(new TextMessageEncodingBindingElement()).CreateMessageEncoderFactory().Encoder;
            Message unkeyed = Message.CreateMessage(encoder.MessageVersion, "urn:test", "no key id");
            // With no key id header the write throws instead of sending plain text, on both the
            // streamed and the buffered path.
            Assert.Throws<MessageHeaderException>(() => encoder.WriteMessage(unkeyed, new MemoryStream()));
            // A fresh message is built, as the first one has already been through a write.
            unkeyed = Message.CreateMessage(encoder.MessageVersion, "urn:test", "no key id");
            Assert.Throws<MessageHeaderException>(() => encoder.WriteMessage(unkeyed, 1 << 16, BufferManager.CreateBufferManager(1 << 16, 1 << 16), 0));

            MemoryStream written = new MemoryStream();
            encoder.WriteMessage(KeyedMessage(encoder, "cut short"), written);
            // Dropping the last 5 bytes leaves incomplete cipher text, which both read paths
            // reject with CryptographicException.
            byte[] cut = new byte[written.Length - 5];
            Array.Copy(written.ToArray(), cut, cut.Length);
            Assert.Throws<CryptographicException>(() => encoder.ReadMessage(new MemoryStream(cut), 1 << 16, encoder.ContentType));
            Assert.Throws<CryptographicException>(() => encoder.ReadMessage(new ArraySegment<byte>(cut), BufferManager.CreateBufferManager(1 << 16, 1 << 16), encoder.ContentType));
        }

        [Fact]
        public void ClientHeadersReachTheService()
        {
            SELSANIXMessageInspector inspector = new SELSANIXMessageInspector();
            inspector.AddHeader(SELSANIXMessageInspector.SessionId, "session-7");
            inspector.AddHeader(SELSANIXMessageInspector.SrcIps, "10.0.0.1");
            Assert.True(inspector.RemoveHeader(SELSANIXMessageInspector.SrcIps));
            lock (EchoService.SeenHeaders)
            {
                EchoService.SeenHeaders.Clear();
            }

            // Plain BasicHttpBinding, so the headers arrive as sent.
            Assert.Equal("echo:hi;", Call(new BasicHttpBinding(), inspector, "hi"));

            // The inspector adds the client id and version itself; only the session id was added
            // here, and the removed SrcIps header never arrives.
            Assert.Contains(SELSANIXMessageInspector.DefaultHeaderName + "=" + SELSANIXClient.GetID(), EchoService.SeenHeaders);
            Assert.Contains(SELSANIXMessageInspector.ClientVersion + "=" + SELSANIXClient.Version, EchoService.SeenHeaders);
            Assert.Contains(SELSANIXMessageInspector.SessionId + "=session-7", EchoService.SeenHeaders);
            Assert.DoesNotContain(EchoService.SeenHeaders, h => h.StartsWith(SELSANIXMessageInspector.SrcIps));
        }
    }
}
