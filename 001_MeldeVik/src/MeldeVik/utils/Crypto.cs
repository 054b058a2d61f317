using System;
using System.Security.Cryptography;
using System.Text;

namespace MeldeVik.utils
{
    /// <summary>
    /// Symmetric encryption of texts for SifreUtils: set the algorithm, encoding and Key, then
    /// EncryptString puts the cipher text in Content, and DecryptString turns Content back into
    /// the plain text. The cipher key and IV are derived from the Key text.
    /// </summary>
    public static class Crypto
    {
        public enum Algorithm
        {
            Rijndael
        }

        public enum EncodingType
        {
            BASE_64
        }

        public static Algorithm EncryptionAlgorithm { get; set; }
        public static EncodingType Encoding_ { get; set; }
        public static string Key { get; set; }
        public static string Content { get; set; }

        static SymmetricAlgorithm Olustur()
        {
            Rijndael r = Rijndael.Create();
            byte[] anahtar = Encoding.UTF8.GetBytes(Key ?? "");
            using (SHA256 sha = SHA256.Create())
                r.Key = sha.ComputeHash(anahtar);
            using (MD5 md5 = MD5.Create())
                r.IV = md5.ComputeHash(anahtar);
            return r;
        }

        public static bool EncryptString(string metin)
        {
            if (metin == null) return false;
            using (SymmetricAlgorithm alg = Olustur())
            using (ICryptoTransform t = alg.CreateEncryptor())
            {
                byte[] b = Encoding.UTF8.GetBytes(metin);
                Content = Convert.ToBase64String(t.TransformFinalBlock(b, 0, b.Length));
            }
            return true;
        }

        /// <summary>False when Content is not a cipher text of this key.</summary>
        public static bool DecryptString()
        {
            try
            {
                byte[] b = Convert.FromBase64String(Content);
                using (SymmetricAlgorithm alg = Olustur())
                using (ICryptoTransform t = alg.CreateDecryptor())
                    Content = Encoding.UTF8.GetString(t.TransformFinalBlock(b, 0, b.Length));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static void Clear()
        {
            Key = null;
            Content = null;
        }
    }
}
