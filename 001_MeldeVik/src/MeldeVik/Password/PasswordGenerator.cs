/*
 * Builds a random password of Length characters from the character sets that the Mode bit flags
 * select, then stores its SHA-512 hex hash. Generate hands off to Generate2, which pools the
 * selected sets and draws each character with NextIndex from a cryptographic generator. Whenever
 * PasswordCheck finds a selected set missing from the result, Generate2 starts over from scratch.
 * Password and EncPassword are filled only after a run that passes the check.
 */
using System;
using System.Security.Cryptography;

namespace MeldeVik.Password
{
    public class PasswordGenerator
    {
        private static readonly string LChars = "abcdefghijklmnopqrstyxz";
        private static readonly string UChars = "ABCDEFGHIJKLMNOPQRSTXYZ";
        private static readonly string Nums = "0123456789";

        /// <summary>
        /// Generálási módok.
        /// </summary>
        public enum PasswordModes
        {
            /// <summary>
            /// Csak számokat.
            /// </summary>
            Numbers = 1,

            /// <summary>
            /// Csak kisbetűket.
            /// </summary>
            LowerCharacters = 2,

            /// <summary>
            /// Csak nagybetűket.
            /// </summary>
            UpperCharacters = 4,

            /// <summary>
            /// Számok és kisbetűk.
            /// </summary>
            LowerCharactersWithNumbers = 3,

            /// <summary>
            /// Számok és nagybetűk.
            /// </summary>
            UpperCharactersWithNumbers = 5,

            /// <summary>
            /// Kis- és nagybetűk.
            /// </summary>
            CharactersOnly = 6,

            /// <summary>
            /// Számok és kis /nagybetűk kötelező használata.
            /// </summary>
            FullSecurity = 7
        }

        /// <summary>
        /// A generálandó jelszó hossza.
        /// </summary>
        public int Length { get; set; }

        /// <summary>
        /// A generálási mód. 
        /// </summary>
        public PasswordModes Mode { get; set; }

        /// <summary>
        /// A generált jelszó.
        /// </summary>
        public string Password { get; private set; }

        /// <summary>
        /// A generált sha512 kódolt jelszó.
        /// </summary>
        public string EncPassword { get; private set; }

        /// <summary>
        /// Létrehozza a jelszó generátor objektumot.
        /// </summary>
        public PasswordGenerator()
        {
            // Defaults to eight characters with digits, lowercase and uppercase all required.
            Length = 8;
            Mode = PasswordModes.FullSecurity;
        }

        /// <summary>
        /// Legenerálja a jelszót, a megadott beállítások alapján.
        /// </summary>
        public void Generate()
        {
            Generate2();
        }

        private void Generate2()
        {
            // Both outputs are cleared first because Password is built by appending, and a retry
            // re-enters here.
            EncPassword = Password = "";
            string Temp = "";
            RandomNumberGenerator r = new RNGCryptoServiceProvider();
            // Mode is read as bit flags (1 digits, 2 lowercase, 4 uppercase), so a Mode of 7 adds
            // all three sets to the pool.
            if ((Mode & PasswordModes.Numbers) == PasswordModes.Numbers)
            {
                Temp += PasswordGenerator.Nums;
            }
            if ((Mode & PasswordModes.LowerCharacters) == PasswordModes.LowerCharacters)
            {
                Temp += PasswordGenerator.LChars;
            }
            if ((Mode & PasswordModes.UpperCharacters) == PasswordModes.UpperCharacters)
            {
                Temp += PasswordGenerator.UChars;
            }

            int i;
            // Counts the set bits among the low three; for FullSecurity (7) that is 1+1+1 = 3.
            int classes = ((int)Mode & 1) + (((int)Mode >> 1) & 1) + (((int)Mode >> 2) & 1);
            // Each selected set must appear at least once, so a shorter length could never pass
            // PasswordCheck and the retry would never end.
            if (Length < classes)
            {
                throw new InvalidOperationException("Length is smaller than the number of character classes selected by Mode.");
            }
            for (i = 0; i < Length; i++)
            {
                Password += Temp[NextIndex(r, Temp.Length)];
            }

            // On failure the whole password is discarded and drawn again recursively, so each
            // unlucky draw adds stack depth.
            if (!PasswordCheck())
            {
                Generate2();
                return;
            }

            // The accepted password is hashed with SHA-512 and hex-encoded into EncPassword.
            Chilkat.Crypt2 c = new Chilkat.Crypt2();
            c.UnlockComponent("YOUR_CHILKAT_UNLOCK_CODE");
            c.HashAlgorithm = "sha512";
            c.EncodingMode = "Hex";
            EncPassword = c.HashStringENC(Password);
        }

        /// <summary>
        /// Returns a uniform index in the range from 0 up to but not including max, by rejection
        /// sampling 32-bit values; a max of zero or less yields 0.
        /// </summary>
        private static int NextIndex(RandomNumberGenerator rng, int max)
        {
            if (max <= 0)
            {
                return 0;
            }
            byte[] buffer = new byte[4];
            // This is the largest multiple of max that is not above uint.MaxValue; for max 10 it
            // is 4294967290, which leaves each remainder 0 to 9 exactly 429496729 values.
            uint limit = uint.MaxValue - (uint.MaxValue % (uint)max);
            uint value;
            do
            {
                rng.GetBytes(buffer);
                value = BitConverter.ToUInt32(buffer, 0);
            } while (value >= limit);
            return (int)(value % (uint)max);
        }

        /// <summary>
        /// Reports whether every set selected by Mode has at least one character in Password; sets
        /// that Mode does not select count as satisfied.
        /// </summary>
        private bool PasswordCheck()
        {
            bool Nums = false, LChar = false, UChar = false;

            if ((Mode & PasswordModes.Numbers) == PasswordModes.Numbers)
            {
                for (int i = 0; i < PasswordGenerator.Nums.Length; i++)
                {
                    if (Password.IndexOf(PasswordGenerator.Nums[i]) >= 0)
                    {
                        Nums = true;
                        break;
                    }
                }
            }
            else
            {
                Nums = true;
            }

            if ((Mode & PasswordModes.LowerCharacters) == PasswordModes.LowerCharacters)
            {
                for (int i = 0; i < PasswordGenerator.LChars.Length; i++)
                {
                    if (Password.IndexOf(PasswordGenerator.LChars[i]) >= 0)
                    {
                        LChar = true;
                        break;
                    }
                }
            }
            else
            {
                LChar = true;
            }

            if ((Mode & PasswordModes.UpperCharacters) == PasswordModes.UpperCharacters)
            {
                for (int i = 0; i < PasswordGenerator.UChars.Length; i++)
                {
                    if (Password.IndexOf(PasswordGenerator.UChars[i]) >= 0)
                    {
                        UChar = true;
                        break;
                    }
                }
            }
            else
            {
                UChar = true;
            }

            return Nums & LChar & UChar;
        }
    }
}
