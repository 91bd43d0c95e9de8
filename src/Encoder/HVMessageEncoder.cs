/*
 * Wraps another WCF message encoder. When HVMessageEncodingBindingElement.KeyQuerier is set, it
 * encrypts outgoing messages and decrypts incoming ones with Rijndael; when it is null, every call
 * passes straight through to the inner encoder. On the wire an encrypted message is a 16-byte GUID
 * key id followed by the ciphertext of what the inner encoder produced. Writers take the id from
 * the message's KeyId header and readers take it from the first 16 bytes; both ask the KeyQuerier
 * for the key and IV under that id's string. The buffered paths pass pooled buffers between the
 * BufferManager and the inner encoder, and return each input buffer once it has been copied.
 */
using System;
using System.Text;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Description;
using System.IO;
using System.Security.Cryptography;
using MelsaVex.Helper.Logger;

namespace MelsaVex.Helper.Encoder
{
    internal class HVMessageEncoder : MessageEncoder
    {
        /// <summary>
        /// The encoder that does the actual serialization; this class only transforms the bytes
        /// that encoder reads and writes.
        /// </summary>
        MessageEncoder innerEncoder;

        public HVMessageEncoder(MessageEncoder encoder)
		        : base()
        {
            innerEncoder = encoder;
        }

        #region
        /// <summary>
        /// These properties report the inner encoder's content type, media type and message
        /// version, so encrypted payloads are announced exactly as plain ones would be.
        /// </summary>
        public override string ContentType
        {
            get
            { return innerEncoder.ContentType; }
        }

        public override string MediaType
        {
            get { return innerEncoder.MediaType; }
        }

        public override MessageVersion MessageVersion
        {
            get { return innerEncoder.MessageVersion; }
        }
        #endregion //MessageEncoder_Implement

        /// <summary>
        /// Buffered read: the segment must start with the 16-byte id. The rest is decrypted into a
        /// new pooled segment at the same offset, and only then parsed by the inner encoder.
        /// </summary>
        public override Message ReadMessage(ArraySegment<byte> buffer, BufferManager bufferManager, string contentType)
        {
            Message readMessage = null;
            try
            {
                if (HVMessageEncodingBindingElement.KeyQuerier != null)
                {
                    byte[] key = null;
                    byte[] initialVector = null;

                    byte[] idBytes = new byte[16];
                    // Copies from buffer.Offset, not index 0, because the segment may begin inside
                    // a larger pooled array.
                    Array.Copy(buffer.Array, buffer.Offset, idBytes, 0, 16);
                    string guidString = ToIdString(idBytes);

                    // GetKey fills key and initialVector by reference; any it does not assign stay
                    // null.
                    HVMessageEncodingBindingElement.KeyQuerier.GetKey(guidString, ref key, ref initialVector);

                    ArraySegment<byte> data = DecryptData(guidString,
                        buffer, bufferManager, key, initialVector);

                    readMessage = innerEncoder.ReadMessage(data, bufferManager);
                    // Records this encoder as the one that read the message, while the
                    // pass-through branch records the inner encoder.
                    readMessage.Properties.Encoder = this;
                }
                else
                {
                    readMessage = innerEncoder.ReadMessage(buffer, bufferManager);
                    readMessage.Properties.Encoder = innerEncoder;
                }
            }
            catch (Exception err)
            {
                // Logs and rethrows, so the WCF caller still sees the original exception.
                SELSANIXLogger.GetLogger().Log(SELSANIXLogLevel.LOGERROR, "HVMessageEncoder.ReadMessage", "Exception: {0}:{1}", err.GetType(), err.Message);
                throw;
            }
            return readMessage;
        }

        /// <summary>
        /// Streamed read: the id and then the whole remaining stream are read into memory before
        /// anything is decrypted, so nothing is parsed straight from the incoming stream.
        /// </summary>
        public override Message ReadMessage(Stream stream, int maxSizeOfHeaders, string contentType)
        {
            Message readMessage = null;
            try
            {
                if (HVMessageEncodingBindingElement.KeyQuerier != null)
                {
                    byte[] key = null;
                    byte[] initialVector = null;

                    byte[] idBytes = new byte[16];
                    int idSize = 0;
                    // Stream.Read may return fewer bytes than asked, so the loop keeps reading
                    // until 16 bytes arrive or the stream ends. On an early end the unfilled id
                    // bytes stay zero.
                    while (idSize < 16)
                    {
                        int size = stream.Read(idBytes, idSize, 16 - idSize);
                        if (size == 0) break;
                        idSize += size;
                    }
                    string guidString = ToIdString(idBytes);

                    MemoryStream st = new MemoryStream();
                    int allSize = 0;
                    int blockSize = 512;
                    byte[] buffer = new byte[blockSize];
                    // Copies the remaining ciphertext in 512-byte blocks until Read returns 0.
                    while (true)
                    {
                        int size = 0;
                        try
                        {
                            size = stream.Read(buffer, 0, blockSize);
                        }
                        catch (Exception err)
                        {
                            SELSANIXLogger.GetLogger().Log(SELSANIXLogLevel.LOGERROR, "HVMessageEncoder", "Read Message Error: {0}", err.Message);
                            throw;
                        }

                        if (size == 0) break;
                        st.Write(buffer, 0, size);
                        allSize += size;
                    }

                    // Rewinds the buffered ciphertext so the CryptoStream reads it from the start.
                    st.Position = 0;
                    HVMessageEncodingBindingElement.KeyQuerier.GetKey(guidString, ref key, ref initialVector);

                    Rijndael rijndael = Rijndael.Create();
                    CryptoStream cryptStream = new CryptoStream(st, rijndael.CreateDecryptor(key, initialVector), CryptoStreamMode.Read);
                    MemoryStream plainStream = new MemoryStream();
                    // Decrypts the whole payload into plainStream and rewinds it, so the inner
                    // encoder reads plain bytes from position 0.
                    cryptStream.CopyTo(plainStream);
                    plainStream.Position = 0;

                    readMessage = innerEncoder.ReadMessage(plainStream, maxSizeOfHeaders);

                    cryptStream.Close();
                    st.Close();
                }
                else
                {
                    readMessage = innerEncoder.ReadMessage(stream, maxSizeOfHeaders);
                }
            }
            catch (Exception err)
            {
                SELSANIXLogger.GetLogger().Log(SELSANIXLogLevel.LOGERROR, "HVMessageEncoder.ReadMessage", "Exception: {0}:{1}", err.GetType(), err.Message);
                throw;
            }
            return readMessage;
        }

        /// <summary>
        /// Buffered write: the inner encoder serializes first, then the result is encrypted under
        /// the id found in the message's KeyId header.
        /// </summary>
        public override ArraySegment<byte> WriteMessage(Message message, int maxMessageSize, BufferManager bufferManager, int messageOffset)
        {
            ArraySegment<byte> plainbuffer = innerEncoder.WriteMessage(message, maxMessageSize, bufferManager, messageOffset);
           
            if (HVMessageEncodingBindingElement.KeyQuerier != null)
            {
                string messageTo = "";
                try
                {
                    // GetHeader throws when the header is absent, so with a KeyQuerier set every
                    // outgoing message must carry the KeyId header. The catch only logs and
                    // rethrows.
                    messageTo = message.Headers.GetHeader<string>(HVMessageEncodingConstant.KeyName, HVMessageEncodingConstant.KeyNamespace);

                    byte[] key = null;
                    byte[] initialVector = null;

                    HVMessageEncodingBindingElement.KeyQuerier.GetKey(messageTo, ref key, ref initialVector);

                    // EncryptData returns the inner encoder's buffer to the pool, so plainbuffer
                    // must not be used after this call.
                    return EncryptData(messageTo, plainbuffer, bufferManager, messageOffset, key, initialVector);
                }
                catch (Exception err)
                {
                    SELSANIXLogger.GetLogger().Log(SELSANIXLogLevel.LOGERROR, "HVMessageEncoder", "WriteMessage Message Error: {0}", err.Message);
                    throw;
                }
            }
            return plainbuffer;
        }

        /// <summary>
        /// Streamed write: the message is encrypted fully into memory, then the id and the
        /// ciphertext are written to the target stream, giving the layout the stream reader
        /// expects.
        /// </summary>
        public override void WriteMessage(Message message, Stream stream)
        {
            if (HVMessageEncodingBindingElement.KeyQuerier != null)
            {
                try
                {
                    string messageTo = message.Headers.GetHeader<string>(HVMessageEncodingConstant.KeyName, HVMessageEncodingConstant.KeyNamespace);
                    byte[] key = null;
                    byte[] initialVector = null;

                    MemoryStream ms = new MemoryStream();
                    HVMessageEncodingBindingElement.KeyQuerier.GetKey(messageTo, ref key, ref initialVector);

                    Rijndael rijndael = Rijndael.Create();
                    CryptoStream cryptStream = new CryptoStream(ms, rijndael.CreateEncryptor(key, initialVector), CryptoStreamMode.Write);

                    innerEncoder.WriteMessage(message, cryptStream);
                    cryptStream.Flush();
                    // Closing the CryptoStream writes the final padded block; ms.ToArray still
                    // works on the closed MemoryStream.
                    cryptStream.Close();

                    byte[] encryptMessage = ms.ToArray();
                    ms.Close();

                    // The Guid constructor throws FormatException if the header value is not a
                    // GUID string.
                    byte[] id = ToIdByte(messageTo);

                    stream.Write(id, 0, id.Length);
                    stream.Write(encryptMessage, 0, encryptMessage.Length);

                    stream.Flush();

                }
                catch (Exception err)
                {
                    SELSANIXLogger.GetLogger().Log(SELSANIXLogLevel.LOGERROR, "HVMessageEncoder", "WriteMessage Message to stream Error: {0}", err.Message);
                    throw;
                }
            }
            else
            {                    
                innerEncoder.WriteMessage(message, stream);
                stream.Flush();
            }
        }

        /// <summary>
        /// Converts a GUID string to its 16 bytes. ToIdString is the inverse, so an id written here
        /// reads back as the same GUID.
        /// </summary>
        private byte[] ToIdByte(string id)
        {
            Guid guid = new Guid(id);
            return guid.ToByteArray();
        }

        private string ToIdString(byte[] id)
        {
            // The array must be exactly 16 bytes. The result is the hyphenated lowercase GUID
            // form, and that string is what GetKey receives on reads.
            Guid guid = new Guid(id);
            return guid.ToString();
        }

        /// <summary>
        /// Result layout: the bytes before messageOffset unencrypted, then the 16-byte id, then the
        /// ciphertext. The returned segment starts at messageOffset and spans the id plus the
        /// ciphertext. For example, offset 0 with 100 plain bytes gives 112 bytes of ciphertext
        /// (Rijndael's default 16-byte blocks with PKCS7 padding), so the segment's Count is 128.
        /// </summary>
        private ArraySegment<byte> EncryptData(string keyId, ArraySegment<byte> buffer, 
            BufferManager bufferManager, int messageOffset, byte[] key, byte[] initialVector)
        {
            MemoryStream ms = new MemoryStream();
            // The prefix goes into ms unencrypted so encryptBytes keeps it at the same position;
            // the copies below then split prefix from ciphertext at messageOffset.
            ms.Write(buffer.Array, 0, messageOffset);

            Rijndael rijndael = Rijndael.Create();
            CryptoStream cryptStream = new CryptoStream(ms, rijndael.CreateEncryptor(key, initialVector), CryptoStreamMode.Write);
            cryptStream.Write(buffer.Array, messageOffset, buffer.Count);
            cryptStream.Flush();
            cryptStream.Close();

            byte[] encryptBytes = ms.ToArray();
            ms.Close();
            
            byte[] id = ToIdByte(keyId);
            // TakeBuffer may return a larger array than requested, so the segment's Count, not the
            // array length, bounds the message.
            byte[] newbuffer = bufferManager.TakeBuffer(encryptBytes.Length + id.Length);
            Array.Copy(encryptBytes, 0, newbuffer, 0, messageOffset);
            Array.Copy(id, 0, newbuffer, messageOffset, id.Length);
            Array.Copy(encryptBytes, messageOffset, newbuffer, messageOffset + id.Length, encryptBytes.Length - messageOffset);

            bufferManager.ReturnBuffer(buffer.Array);
            return new ArraySegment<byte>(newbuffer, messageOffset,
                encryptBytes.Length + id.Length - messageOffset);
        }

        private ArraySegment<byte> DecryptData(string keyId, ArraySegment<byte> buffer, 
            BufferManager bufferManager, byte[] key, byte[] initialVector)
        {
            // Sized to hold the offset prefix plus the ciphertext without the 16-byte id. The
            // ciphertext is copied to the same offset it had in the input; with Offset 0 and Count
            // 128, that is 112 bytes, which decrypt to 100 once the padding is removed.
            byte[] newbuffer = bufferManager.TakeBuffer(buffer.Count + buffer.Offset - 16);
            Array.Copy(buffer.Array, buffer.Offset + 16, newbuffer, buffer.Offset, buffer.Count - 16);

            ArraySegment<byte> plaintext =
                new ArraySegment<byte>(newbuffer, buffer.Offset, buffer.Count - 16);

            // The input array is returned to the pool here; only newbuffer is read from now on.
            bufferManager.ReturnBuffer(buffer.Array);

            MemoryStream ms =
                new MemoryStream(plaintext.Array,
                plaintext.Offset,
                plaintext.Count);

            MemoryStream memStream = new MemoryStream();
            int allSize = 0;
            int blockSize = 1024;
            byte[] b = bufferManager.TakeBuffer(blockSize);
            Rijndael rijndael = Rijndael.Create();
            CryptoStream cryptStream = new CryptoStream(ms, rijndael.CreateDecryptor(key, initialVector), CryptoStreamMode.Read);
            // Reads decrypted bytes 1024 at a time until the CryptoStream reports the end. Any
            // decryption error raised by Read is logged and rethrown.
            while (true)
            {
                int size = 0;
                try
                {
                    size = cryptStream.Read(b, 0, blockSize);
                }
                catch (Exception err)
                {
                    SELSANIXLogger.GetLogger().Log(SELSANIXLogLevel.LOGERROR, "HVMessageEncoder", "DecryptData Data Error: {0}", err.Message);
                    throw;
                }

                 if (size == 0) break;
                 memStream.Write(b, 0, size);
                 allSize += size;
            }
            cryptStream.Close();
            ms.Close();
            bufferManager.ReturnBuffer(b);
           
            byte[] allByte = memStream.ToArray();
            // The plaintext is placed at the original offset with the prefix bytes copied in front
            // of it, and the returned segment covers exactly the decrypted length.
            byte[] buf = bufferManager.TakeBuffer(allByte.Length + plaintext.Offset);
            Array.Copy(plaintext.Array, 0, buf, 0, plaintext.Offset);
            Array.Copy(allByte, 0, buf, plaintext.Offset, allByte.Length);

            ArraySegment<byte> segment = new ArraySegment<byte>(buf, plaintext.Offset, allByte.Length);

            // Returns the ciphertext buffer to the pool; the caller receives only buf.
            bufferManager.ReturnBuffer(plaintext.Array);
            memStream.Close();

            return segment;
        }
    }
}
