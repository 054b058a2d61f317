/*
 * Provides two-way string encryption through the shared Crypto helper and one-way salted password
 * hashing with PBKDF2. sifrele and SifreCoz set Crypto's algorithm, encoding and key on every call
 * and clear it afterwards, since that state is static and shared. HashPassword and
 * VerifyHashedPassword share one 49-byte layout.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace MeldeVik.utils
{
    public class SifreUtils
    {
        public static string maasSf;

        /// <summary>
        /// Returns the Base64 ciphertext, or null when Crypto.EncryptString reports failure.
        /// </summary>
        public static string sifrele( string metin)
        {
            Crypto.EncryptionAlgorithm = Crypto.Algorithm.Rijndael;
            Crypto.Encoding_ = Crypto.EncodingType.BASE_64;
            Crypto.Key = "ENCRYPTION_KEY_PLACEHOLDER";
            string sifre = null;
            if (Crypto.EncryptString( metin))
            {
                sifre = Crypto.Content;
            }
            Crypto.Clear();
            return sifre;
        }

        /// <summary>
        /// Inverse of sifrele with the same algorithm, encoding and key; returns null when
        /// Crypto.DecryptString reports failure.
        /// </summary>
        public static string SifreCoz(string sifre)
        {
            Crypto.EncryptionAlgorithm = Crypto.Algorithm.Rijndael;
            Crypto.Encoding_ = Crypto.EncodingType.BASE_64;
            Crypto.Key = "ENCRYPTION_KEY_PLACEHOLDER";

            Crypto.Content = sifre;

            string cozulmus = null;

            if (Crypto.DecryptString())
            {
                cozulmus = Crypto.Content;
            }
            Crypto.Clear();

            return cozulmus;

        }

        // = = = = = = = = = = = = = = = = = = = = 
        // Hash and salt a password
        // = = = = = = = = = = = = = = = = = = = = 
        //
        // Salt and verify algorithm from: 
        // http://crackstation.net/hashing-security.htm
        public static string HashPassword(string password)
        {
            int SaltByteSize = 16;
            int HashByteSize = 32;
            byte[] buffer4;
            
            // Byte 0 stays 0 as a format marker, bytes 1 to 16 hold the salt and bytes 17 to 48
            // hold the derived key; 49 bytes encode to 68 Base64 characters.
            byte[] dst = new byte[1 + SaltByteSize + HashByteSize];
            int Pbkdf2Iterations = 1000;

            // This constructor creates a random 16-byte salt, and the key is derived with 1000
            // PBKDF2 iterations.
            using (Rfc2898DeriveBytes bytes = new Rfc2898DeriveBytes(password,SaltByteSize, Pbkdf2Iterations))
            {
                byte[] salt = bytes.Salt;
                buffer4 = bytes.GetBytes(HashByteSize);
                Buffer.BlockCopy(salt, 0, dst, 1, SaltByteSize);
                Buffer.BlockCopy(buffer4, 0, dst, SaltByteSize + 1, HashByteSize);
            }
            return Convert.ToBase64String(dst);
        }

        // = = = = = = = = = = = = = = = = = = = = 
        // Verify a hash against a string
        // = = = = = = = = = = = = = = = = = = = = 
        //
        // Salt and verify algorithm from: 
        // http://crackstation.net/hashing-security.htm
        public static bool VerifyHashedPassword(string hashedPassword, string password)
        {
            byte[] buffer4;
            // A missing stored hash simply fails the check, while a missing password is a caller
            // error and throws.
            if (hashedPassword == null)
            {
                return false;
            }
            if (password == null)
            {
                throw new ArgumentNullException("password");
            }
            // Invalid Base64 throws FormatException here rather than returning false.
            byte[] src = Convert.FromBase64String(hashedPassword);


            // 0x31 is the 49-byte length written by HashPassword, and the first byte must be the 0
            // marker.
            if ((src.Length != 0x31) || (src[0] != 0))
            {
                return false;
            }
            byte[] salt = new byte[0x10];
            Buffer.BlockCopy(src, 1, salt, 0, 0x10);
            byte[] buffer3 = new byte[0x20];
            Buffer.BlockCopy(src, 0x11, buffer3, 0, 0x20);
            int Pbkdf2Iterations = 1000;
            // Re-derives 32 bytes from the candidate password with the stored salt and the same
            // iteration count; a change to the count in HashPassword must be made here too.
            using (Rfc2898DeriveBytes bytes = new Rfc2898DeriveBytes(password, salt, Pbkdf2Iterations))
            {
                buffer4 = bytes.GetBytes(0x20);
            }
            return ByteArraysEqual(buffer3, buffer4);
        }

        // = = = = = = = = = = = = = = = = = = = = 
        // Compares two byte arrays for equality.
        // = = = = = = = = = = = = = = = = = = = = 
        public static bool ByteArraysEqual(byte[] b1, byte[] b2)
        {
            // Two identical references, including both null, are equal, while one null or unequal
            // lengths are not; the loop stops at the first differing byte.
            if (b1 == b2) return true;
            if (b1 == null || b2 == null) return false;
            if (b1.Length != b2.Length) return false;
            for (int i = 0; i < b1.Length; i++)
            {
                if (b1[i] != b2[i]) return false;
            }
            return true;
        }
    }
}
