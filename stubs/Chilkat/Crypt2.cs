// Stand-in: Chilkat's Crypt2, an outside crypto library that is not served here. Only the members
// MeldeVik.Password.PasswordGenerator calls. UnlockComponent is the library's licence unlock: it
// always refuses and keeps no key. HashStringENC computes a real digest (by HashAlgorithm, through
// .NET's own hash classes) of the string's UTF-8 bytes, in hex (the only EncodingMode called).
using System;
using System.Security.Cryptography;
using System.Text;

namespace Chilkat
{
    public class Crypt2
    {
        public string HashAlgorithm { get; set; }

        public string EncodingMode { get; set; }

        public bool UnlockComponent(string unlockCode)
        {
            return false;
        }

        public string HashStringENC(string str)
        {
            if (!string.Equals(EncodingMode, "hex", StringComparison.OrdinalIgnoreCase))
                throw new NotSupportedException("EncodingMode " + EncodingMode);
            using (System.Security.Cryptography.HashAlgorithm h = System.Security.Cryptography.HashAlgorithm.Create(HashAlgorithm))
            {
                if (h == null) throw new NotSupportedException("HashAlgorithm " + HashAlgorithm);
                return BitConverter.ToString(h.ComputeHash(Encoding.UTF8.GetBytes(str))).Replace("-", "");
            }
        }
    }
}
