using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace SelfOrder.Helpers
{
    /// <summary>
    /// Reverses EncryptionHelper.Encrypt, using the same passphrase, iteration count and data
    /// layout.
    /// </summary>
    public class DecryptPassword
    {
        public string GetPassword(string password)
        {
            // Any failure gives an empty string, not an exception.
            string output = Decrypt(password, "YOUR_PASSPHRASE");

            return output;
        }

        private string Decrypt(string cipherText, string passPhrase)
        {
            try
            {
                // Get the complete stream of bytes that represent the:
                // [32 bytes of Salt] + [32 bytes of IV] + [n bytes of CipherText]
                var cipherTextBytesWithSaltAndIv = Convert.FromBase64String(cipherText);
                // Get the saltbytes by extracting the first 32 bytes from the supplied cipherText bytes.
                var saltBytes = cipherTextBytesWithSaltAndIv.Take(32).ToArray();
                // Get the IV bytes by extracting the next 32 bytes from the supplied cipherText bytes.
                var ivBytes = cipherTextBytesWithSaltAndIv.Skip(32).Take(32).ToArray();
                // Get the actual cipher text bytes by removing the first 64 bytes from the cipherText string.
                var cipherTextBytes = cipherTextBytesWithSaltAndIv.Skip(32 + 32).Take(cipherTextBytesWithSaltAndIv.Length - 32 - 32).ToArray();

                // Key derivation must match Encrypt: 1000 iterations and a 32-byte key.
                using (var password = new Rfc2898DeriveBytes(passPhrase, saltBytes, 1000))
                {
                    var keyBytes = password.GetBytes(32);
                    using (var symmetricKey = new RijndaelManaged())
                    {
                        // A 256-bit block size needs a 32-byte IV, which matches the 32 bytes read
                        // above.
                        symmetricKey.BlockSize = 256;
                        symmetricKey.Mode = CipherMode.CBC;
                        symmetricKey.Padding = PaddingMode.PKCS7;
                        using (var decryptor = symmetricKey.CreateDecryptor(keyBytes, ivBytes))
                        {
                            using (var memoryStream = new MemoryStream(cipherTextBytes))
                            {
                                using (var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                                {
                                    // Decrypted data is never longer than the cipher text, so this
                                    // buffer is large enough.
                                    var plainTextBytes = new byte[cipherTextBytes.Length];
                                    var decryptedByteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);
                                    memoryStream.Close();
                                    cryptoStream.Close();
                                    return Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);
                                }
                            }
                        }
                    }
                }
            }
            catch
            { }

            return "";
        }

        private byte[] Generate256BitsOfRandomEntropy()
        {
            var randomBytes = new byte[32]; // 32 Bytes will give us 256 bits.
            using (var rngCsp = new RNGCryptoServiceProvider())
            {
                // Fill the array with cryptographically secure random bytes.
                rngCsp.GetBytes(randomBytes);
            }
            return randomBytes;
        }

    }
}
