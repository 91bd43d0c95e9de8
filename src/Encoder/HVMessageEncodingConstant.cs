/*
 * Header name and namespace shared by the inspector and the encoder.
 */
using System.Text;

namespace MelsaVex.Helper.Encoder
{
    public class HVMessageEncodingConstant
    {
        public static readonly string KeyNamespace = @"http://www.intel.com/";
        public static readonly string KeyName = @"KeyId";
    }
}
