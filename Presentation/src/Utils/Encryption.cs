using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Presentation.Utils
{
    public class Encryption
    {
        /// <summary>
        /// Stored Encryption & hash keys - Android
        /// </summary>
        const string hashKey = "HASH_SALT_PLACEHOLDER";
        /// <summary>
        /// Encrypt and Decrypt must use the same key bytes, mode and padding, or text encrypted
        /// earlier no longer decrypts.
        /// </summary>
        const string cryptKey = "ENCRYPTION_KEY_24_BYTES!";

        /// <summary>
        /// Encrypts the specified text.
        /// </summary>
        /// <param name="text">The text to encrypt.</param>
        /// <returns>Encrypted string</returns>
        public static string Encrypt(string text)
        {
            try
            {
                byte[] plainBytes = Encoding.UTF8.GetBytes(text);

                TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
                // The UTF-8 bytes of cryptKey must be a valid TripleDES key length (16 or 24
                // bytes), or setting Key throws.
                tdes.Key = Encoding.UTF8.GetBytes(cryptKey);
                tdes.Mode = CipherMode.ECB;
                tdes.Padding = PaddingMode.PKCS7;

                ICryptoTransform cTransform = tdes.CreateEncryptor();

                var enc = cTransform.TransformFinalBlock(plainBytes, 0, plainBytes.Length);

                tdes.Clear();
                // Output is Base64, so Decrypt must be given the same Base64 text.
                return Convert.ToBase64String(enc, 0, enc.Length);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Decrypts the specified text.
        /// </summary>
        /// <param name="text">The text to decrypt.</param>
        /// <returns>Decrypted string</returns>
        public static string Decrypt(string text)
        {
            try
            {
                // Throws FormatException when the input is not valid Base64, and a
                // CryptographicException when the padding does not check out.
                byte[] cipherBytes = Convert.FromBase64String(text);

                TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
                tdes.Key = Encoding.UTF8.GetBytes(cryptKey);
                tdes.Mode = CipherMode.ECB;
                tdes.Padding = PaddingMode.PKCS7;

                ICryptoTransform cTransform = tdes.CreateDecryptor();

                var enc = cTransform.TransformFinalBlock(cipherBytes, 0, cipherBytes.Length);

                tdes.Clear();
                return Encoding.UTF8.GetString(enc, 0, enc.Length);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }



        /// <summary>
        /// Compute hash value of the specified string
        /// </summary>
        /// <param name="plainText">plain text to be hashed</param>
        /// <param name="hashAlgorithm">name of the hash algorithm to be used. Valid values are MD5 (default), SHA1 and SHA512 (case insensitive). for e.g. pass either "SHA1" or "sha1" to get SHA1 hash. Any other value (e.g. empty of null or random string) will compute MD5 hash</param>
        /// <returns>hash value of the specified plainText in base64 form</returns>
        public static string ComputeHash(string plainText, string hashAlgorithm)
        {
            // The salt is fixed, so the same text and algorithm always give the same result.
            byte[] saltBytes = new UTF8Encoding().GetBytes(hashKey);

            // Convert plain text into a byte array
            byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);

            // Allocate array which will hold plain text and salt
            byte[] plainTextWithSaltBytes = new byte[plainTextBytes.Length + saltBytes.Length];

            // Copy plain text bytes into resulting array
            for (int i = 0; i < plainTextBytes.Length; i++)
                plainTextWithSaltBytes[i] = plainTextBytes[i];

            // Append salt bytes to the resulting array
            for (int i = 0; i < saltBytes.Length; i++)
                plainTextWithSaltBytes[plainTextBytes.Length + i] = saltBytes[i];

            // Because we support multiple hashing algorithms, we must define
            // hash object as a common (abstract) base class. We will specify the
            // actual hashing algorithm class later during object creation.
            HashAlgorithm hash;

            // Make sure hashing algorithm name is specified
            if (hashAlgorithm == null)
                hashAlgorithm = "";

            // Initialize appropriate hashing algorithm class
            switch (hashAlgorithm.ToUpper())
            {
                // Only SHA1 and SHA512 are matched; any other name, including null or empty, gives
                // MD5.
                case "SHA1":
                    hash = new SHA1Managed();
                    break;

                case "SHA512":
                    hash = new SHA512Managed();
                    break;

                default:
                    hash = new MD5CryptoServiceProvider();
                    break;
            }

            // Compute hash value of our plain text with appended salt.
            var hashBytes = hash.ComputeHash(plainTextWithSaltBytes);

            // Create array which will hold hash and original salt bytes.
            var hashWithSaltBytes = new byte[hashBytes.Length + saltBytes.Length];

            // Copy hash bytes into resulting array.
            for (int i = 0; i < hashBytes.Length; i++)
                hashWithSaltBytes[i] = hashBytes[i];

            // Append salt bytes to the result.
            for (int i = 0; i < saltBytes.Length; i++)
                hashWithSaltBytes[hashBytes.Length + i] = saltBytes[i];

            // Convert result into a base64-encoded string.
            string hashValue = Convert.ToBase64String(hashWithSaltBytes);

            // Return the result.
            return hashValue;
        }

        /// <summary>
        /// Compares a hash of the specified plain text value to a given hash value
        /// </summary>
        /// <param name="plainText">Plain text to be verified against the specified hash</param>
        /// <param name="hashAlgorithm">name of the hash algorithm to be used. Valid values are MD5 (default), SHA1 and SHA512 (case insensitive). for e.g. pass either "SHA1" or "sha1" to get SHA1 hash. Any other value (e.g. empty of null or random string) will compute MD5 hash</param>
        /// <param name="hashValue">Base64-encoded hash value produced by ComputeHash function.</param>
        /// <returns>true if hash value of the plain text matches the given hash value otherwise false</returns>
        public static Boolean VerifyHash(string plainText, string hashAlgorithm, string hashValue)
        {
            // Convert base64-encoded hash value into a byte array
            byte[] hashWithSaltBytes = Convert.FromBase64String(hashValue);

            // Make sure hashing algorithm name is specified
            if (hashAlgorithm == null)
                hashAlgorithm = "";

            // Used only as a minimum length for the decoded value; the match itself is decided by
            // the string comparison below.
            int hashSize;

            // Size of hash is based on the specified algorithm
            switch (hashAlgorithm.ToUpper())
            {
                case "SHA1":
                    hashSize = 20; // 160 / 8
                    break;

                case "SHA256":
                    hashSize = 32; // 256 / 8
                    break;

                case "SHA384":
                    hashSize = 48; // 384 / 8
                    break;

                case "SHA512":
                    hashSize = 64; // 512 / 8
                    break;

                default: // Must be MD5
                    hashSize = 16; // 128 / 8
                    break;
            }

            // Make sure that the specified hash value is long enough
            if (hashWithSaltBytes.Length < hashSize)
                return false;

            // Compute a new hash string
            string expectedHashString = ComputeHash(plainText, hashAlgorithm);

            // If the computed hash matches the specified hash,
            // the plain text value must be correct.
            return (hashValue == expectedHashString);
        }

        /// <summary>
        /// Get sha512 string
        /// </summary>
        /// <param name="password">data to sha512</param>
        /// <returns>upper-case base64 string of the sha512 hash</returns>
        public static string GetSha512Hash(string password)
        {
            // The fixed suffix is appended before hashing, so stored values only match results
            // from this same method.
            var utF8Encoding = new UTF8Encoding();
            password += "SALT_PLACEHOLDER";
            var data = new SHA512Managed().ComputeHash(utF8Encoding.GetBytes(password));
            // 64 hash bytes give 88 Base64 characters; upper-casing makes the value impossible to
            // decode back to the hash bytes, so compare only against output of this method.
            return Convert.ToBase64String(data, 0, data.Length).ToUpper();
        }

        /// <summary>
        /// FOR PIN CODE ONLY
        /// Get md5 string
        /// </summary>
        /// <param name="input">data to md5</param>
        /// <returns>md5 string</returns>
        public static string GetMd5Hash(string input)
        {
            // 16 hash bytes give 32 upper-case hex characters.
            using (MD5 md5 = MD5.Create())
            {
                //the string is then encoded in bytes format and an MD5 hash is calculated from it. 
                //It returns the hash value in a byte array that is converted to a hexadecimal string.

                byte[] data = md5.ComputeHash(Encoding.UTF8.GetBytes(input));

                StringBuilder sBuilder = new StringBuilder();
                for (int i = 0; i < data.Length; i++)
                {
                    sBuilder.Append(data[i].ToString("X2"));
                }

                return sBuilder.ToString();
            }
        }
    }
}
