/*
 * Symmetric AES encryption of UTF-8 text to Base64 and back, with the key and IV both derived from
 * the salt argument through PBKDF2 (Rfc2898DeriveBytes). Nothing random enters the derivation, so
 * the same text and salt always give the same Base64 output. Decrypt recovers the text only when
 * it is given the salt that Encrypt used.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Domain.Encryption
{
    public class AESCrypto
    {
        public static string Encrypt(string strToEncrypt, string salt)
        {
            byte[] strToEncryptAsBytes = Encoding.UTF8.GetBytes(strToEncrypt);
            byte[] saltAsBytes = Encoding.UTF8.GetBytes(salt);
            string encrypted = string.Empty;

            using (var cipher = new AesManaged())
            {
                // The salt string serves as both the password and the salt bytes;
                // Rfc2898DeriveBytes rejects salts shorter than eight bytes.
                using (Rfc2898DeriveBytes rfc2898 = new Rfc2898DeriveBytes(salt, saltAsBytes))
                {
                    // AesManaged allows only a 128-bit block and keys up to 256 bits, so this
                    // picks a 32-byte key and then a 16-byte IV. Each GetBytes call continues the
                    // same derived stream, so the two calls must stay in this order to match
                    // Decrypt.
                    cipher.BlockSize = cipher.LegalBlockSizes[0].MaxSize;
                    cipher.KeySize = cipher.LegalKeySizes[0].MaxSize;
                    cipher.Key = rfc2898.GetBytes(cipher.KeySize / 8);
                    cipher.IV = rfc2898.GetBytes(cipher.BlockSize / 8);

                    using (ICryptoTransform cipherTransform = cipher.CreateEncryptor())
                    {
                        using (MemoryStream to = new MemoryStream())
                        {
                            using (CryptoStream writer = new CryptoStream(to, cipherTransform, CryptoStreamMode.Write))
                            {
                                writer.Write(strToEncryptAsBytes, 0, strToEncryptAsBytes.Length);
                                writer.Flush();
                                // Closing writes the final padded block, so the MemoryStream is
                                // read only afterwards; ToArray still works on the closed stream.
                                writer.Close();

                                encrypted = System.Convert.ToBase64String(to.ToArray());
                            }
                        }
                    }
                }
            }

            return encrypted;
        }

        public static string Decrypt(string strToDecrypt, string salt)
        {
            // Throws FormatException when the input is not valid Base64.
            byte[] strToDecryptAsBytes = System.Convert.FromBase64String(strToDecrypt);
            byte[] saltAsBytes = Encoding.UTF8.GetBytes(salt);
            string decrypted = string.Empty;

            using (var cipher = new AesManaged())
            {
                using (Rfc2898DeriveBytes rfc2898 = new Rfc2898DeriveBytes(salt, saltAsBytes))
                {
                    cipher.BlockSize = cipher.LegalBlockSizes[0].MaxSize;
                    cipher.KeySize = cipher.LegalKeySizes[0].MaxSize;
                    cipher.Key = rfc2898.GetBytes(cipher.KeySize / 8);
                    cipher.IV = rfc2898.GetBytes(cipher.BlockSize / 8);

                    using (ICryptoTransform cipherTransform = cipher.CreateDecryptor())
                    {
                        using (MemoryStream to = new MemoryStream())
                        {
                            using (CryptoStream writer = new CryptoStream(to, cipherTransform, CryptoStreamMode.Write))
                            {
                                writer.Write(strToDecryptAsBytes, 0, strToDecryptAsBytes.Length);
                                writer.Flush();
                                // A wrong salt or altered data usually surfaces here as a
                                // CryptographicException when the padding is removed.
                                writer.Close();

                                byte[] decBytes = to.ToArray();
                                decrypted = Encoding.UTF8.GetString(decBytes, 0, decBytes.Length);
                            }
                        }
                    }
                }
            }

            return decrypted;
        }
    }
}
