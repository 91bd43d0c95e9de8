/*
 * Converts strings to and from a compact text form: UTF-8 bytes are deflated and then
 * Base64-encoded, and the reverse. Both methods log and swallow any error and return their input
 * unchanged, so a failed call returns the original text instead of throwing.
 */
using System;
using System.Text;
using System.IO;
using System.IO.Compression;

using MelsaVex.Helper.Logger;

namespace MelsaVex.Helper.Compression
{
    class SELSANIXCompressionUtil
    {
        /// <summary>
        /// To compress the source string with DEFLATE stream
        /// </summary>
        /// <param name="src"></param>
        /// <returns></returns>
        public static string Compress(string src)
        {
            try
            {
                MemoryStream ms = new MemoryStream();
                // leaveOpen is true so that closing the deflate stream flushes its final block
                // without closing ms, which ToArray still needs.
                DeflateStream cs = new DeflateStream(ms, CompressionMode.Compress, true);
                byte[] buffer = Encoding.UTF8.GetBytes(src);

                cs.Write(buffer, 0, buffer.Length);
                // Must come before ToArray; until the deflate stream is closed, the trailing
                // compressed data is not yet in ms.
                cs.Close();

                byte[] compressedBuffer = ms.ToArray();
                string result = Convert.ToBase64String(compressedBuffer);
                ms.Close();

                SELSANIXLogger.GetLogger().Log(SELSANIXLogLevel.LOGINFO, "SELSANIXCompressionUtil.Compress", "Compress Success:Before Compress {0}, After Compress {1}", src.Length, result.Length);

                return result;
            }
            catch (Exception ex)
            {
                SELSANIXLogger.GetLogger().Log(SELSANIXLogLevel.LOGERROR, "SELSANIXCompressionUtil.Compress", "Compress Failed:{0}", ex.Message);
                return src;
            }
        }

        /// <summary>
        /// To decompress the DEFLATE stream string
        /// </summary>
        /// <param name="src"></param>
        /// <returns></returns>
        public static string Decompress(string src)
        {
            try
            {
                // Non-Base64 input throws FormatException here, and the catch then returns the
                // text unchanged.
                MemoryStream ms = new MemoryStream(Convert.FromBase64String(src));
                DeflateStream ds = new DeflateStream(ms,CompressionMode.Decompress);
                // StreamReader defaults to UTF-8, matching the encoding Compress used.
                StreamReader reader = new StreamReader(ds);

                string result = reader.ReadToEnd();
                reader.Close();
                ds.Close();
                ms.Close();

                SELSANIXLogger.GetLogger().Log(SELSANIXLogLevel.LOGINFO, "SELSANIXCompressionUtil.Decompress", "Compress Success:Before Decompress {0}, After Decompress {1}", src.Length, result.Length);

                return result;
            }
            catch (Exception ex)
            {
                SELSANIXLogger.GetLogger().Log(SELSANIXLogLevel.LOGERROR, "SELSANIXCompressionUtil.Decompress", "Decompress Failed:{0}", ex.Message);
                return src;
            }
        }
    }
}
