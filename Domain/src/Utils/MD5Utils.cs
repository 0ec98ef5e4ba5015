using System.Security.Cryptography;
using System.Text;

namespace Domain.Utils
{
    public static class MD5Utils
    {
        /// <summary>
        /// Computes the MD5 of the data as a lower-case hex string.
        /// </summary>
        public static string ComputeMD5(byte[] data)
        {
            using (MD5 md5 = MD5.Create())
            {
                StringBuilder sb = new StringBuilder();
                foreach (byte b in md5.ComputeHash(data))
                    sb.Append(b.ToString("x2"));

                return sb.ToString();
            }
        }
    }
}
