using System;
using System.Security.Cryptography;
using System.Text;

namespace MelriVik.Omni.Licence
{
    /// <summary>
    /// The password hashes that staff logon compares with the replicated staff password. SHA-512
    /// and MD5 are formed as Presentation.Utils.Encryption forms them.
    /// </summary>
    public static class Encryption
    {
        public static string GetSha512Hash(string password)
        {
            byte[] data = SHA512.HashData(Encoding.UTF8.GetBytes(password + "SALT_PLACEHOLDER"));
            return Convert.ToBase64String(data).ToUpper();
        }

        public static string GetMd5Hash(string input)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));
        }

        public static string GetSHA1Hash(string input)
        {
            return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(input)));
        }
    }
}
