/*
 * Encrypts and decrypts strings with the Windows data protection API in the current user's scope,
 * so only that user account can decrypt them; the UTF-16 bytes are stored as Base64.
 */
using Common.Extensions;
using System;
using System.Security.Cryptography;
using System.Text;

namespace Domain.Encryption
{
    public static class DataProtection
    {
        public static string Encrypt(string text)
        {
            if (text.IsNullOrEmpty()) return null;
            try
            {
                return Convert.ToBase64String(ProtectedData.Protect(Encoding.Unicode.GetBytes(text), null, DataProtectionScope.CurrentUser));
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static string Decrypt(string cipher)
        {
            if (cipher.IsNullOrEmpty()) return null;
            // Any failure, including bad Base64 or data protected for another user, yields null,
            // the same result as empty input.
            try
            {
                var data = ProtectedData.Unprotect(Convert.FromBase64String(cipher), null, DataProtectionScope.CurrentUser);
                return Encoding.Unicode.GetString(data);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
