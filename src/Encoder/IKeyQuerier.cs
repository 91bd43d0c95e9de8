/*
 * Declares storage and lookup of a key and IV pair under a string id.
 */
using System.Text;
using System.Security.Cryptography;

using System.Security;
using System.Security.Permissions;

namespace MelsaVex.Helper.Encoder
{
    public interface IKeyQuerier
    {
        void GetKey(string id, ref byte[] key, ref byte[] iv);
        void SetKey(string id, byte[] key, byte[] iv);
    }
}
