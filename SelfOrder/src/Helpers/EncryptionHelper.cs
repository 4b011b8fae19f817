/*
 * Encrypts a string with a key derived from a fixed passphrase and returns Base64 text that
 * carries its own salt and IV. Encrypt draws a fresh random salt and IV from
 * Generate256BitsOfRandomEntropy and derives a 32-byte key with PBKDF2 from SerialKey and the
 * salt. It then runs Rijndael in CBC mode and prepends the salt and IV to the ciphertext. The
 * decrypt routine in DecryptPassword splits apart this same layout.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Linq;
using System.IO;

namespace SelfOrder.Helpers
{
    public class EncryptionHelper
    {
        /// <summary>
        /// Size in bits; divided by 8 it gives the 32 key bytes requested from the derivation.
        /// </summary>
        private const int Keysize = 256;
        private const int DerivationIterations = 1000;
        /// <summary>
        /// A process-wide flag that starts false; nothing in this class reads or sets it.
        /// </summary>
        public static bool TrialButtonVisibility = false;

        /// <summary>
        /// Null input throws, because UTF-8 encoding of null fails before any encryption. Salt and
        /// IV are random on each call, so encrypting the same text twice gives different outputs.
        /// </summary>
        public static string Encrypt(string plainText)
        {
            var saltStringBytes = Generate256BitsOfRandomEntropy();
            var ivStringBytes = Generate256BitsOfRandomEntropy();
            var plainTextBytes = Encoding.UTF8.GetBytes(plainText);
            using (var password = new Rfc2898DeriveBytes(SerialKey(), saltStringBytes, DerivationIterations))
            {
                var keyBytes = password.GetBytes(Keysize / 8);
                using (var symmetricKey = new RijndaelManaged())
                {
                    // A 256-bit block means 32-byte blocks, which matches the 32-byte IV, and
                    // PKCS7 pads to a multiple of 32. A 5-byte input gives 32 ciphertext bytes, 96
                    // bytes with salt and IV, and 128 Base64 characters. A 32-byte input gets a
                    // full padding block: 64 ciphertext bytes and 172 characters.
                    symmetricKey.BlockSize = 256;
                    symmetricKey.Mode = CipherMode.CBC;
                    symmetricKey.Padding = PaddingMode.PKCS7;
                    using (var encryptor = symmetricKey.CreateEncryptor(keyBytes, ivStringBytes))
                    {
                        using (var memoryStream = new MemoryStream())
                        {
                            using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                            {
                                cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                                // Writes the final padded block; without it the memory stream
                                // would lack that block and the output could not be decrypted.
                                cryptoStream.FlushFinalBlock();
                                // The result is laid out as 32 bytes of salt, then 32 bytes of IV,
                                // then the ciphertext.
                                var cipherTextBytes = saltStringBytes;
                                cipherTextBytes = cipherTextBytes.Concat(ivStringBytes).ToArray();
                                cipherTextBytes = cipherTextBytes.Concat(memoryStream.ToArray()).ToArray();
                                memoryStream.Close();
                                cryptoStream.Close();
                                return Convert.ToBase64String(cipherTextBytes);
                            }
                        }
                    }
                }
            }
        }

        private static byte[] Generate256BitsOfRandomEntropy()
        {
            var randomBytes = new byte[32]; // 32 Bytes will give us 256 bits.
            using (var rngCsp = new RNGCryptoServiceProvider())
            {
                // Fill the array with cryptographically secure random bytes.
                rngCsp.GetBytes(randomBytes);
            }
            return randomBytes;
        }

        /// <summary>
        /// Supplies the passphrase used for key derivation; Encrypt reads it on every call.
        /// </summary>
        private static string SerialKey()
        {
            return "YOUR_PASSPHRASE";
        }
    }
}
