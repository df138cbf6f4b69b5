/*
 * Turns strings into reversible AES ciphertext or into one-way digests, returned as Base64 or hex
 * text. EncryptSHA256 and DecryptSHA256 form a pair: both derive the same 32-byte key and IV from
 * a configured passphrase joined with the transaction number, so decryption only succeeds with the
 * number used for encryption. EncryptSHA256Login uses the same scheme keyed only by a configured
 * login value, while EncryptSHA512 and GetMD5Hash just hash. The cipher and SHA-512 methods catch
 * every exception and return null instead.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using XamarinTordaRioApp.Models;
using Microsoft.AspNetCore.Cryptography.KeyDerivation;


namespace XamarinTordaRioApp.Utils
{
    class CryptoMethods
    {
        private static readonly Encoding encoding = Encoding.UTF8;

        public static string EncryptSHA256(string text, string transactionNumber)
        {
            try
            {
                byte[] plaintextBytes = encoding.GetBytes(text);
                // These bytes are both the PBKDF2 salt and the IV, so passphrase plus transaction
                // number must encode to exactly 16 bytes, Rijndael's default 128-bit block; any
                // other length makes the IV setter throw and the method return null.
                byte[] saltStringBytes = encoding.GetBytes(UserConf.Pass_Phrase_Miratix.Applicative_Value + transactionNumber);

               // PBKDF2 with HMAC-SHA256 and 65536 iterations yields 32 bytes, which selects
               // AES-256; these settings must match DecryptSHA256 or the ciphertext cannot be read
               // back.
               var encryptionKey = KeyDerivation.Pbkdf2(password: UserConf.Pass_Phrase_Miratix.Applicative_Value + transactionNumber, salt: saltStringBytes, prf: KeyDerivationPrf.HMACSHA256, iterationCount: 65536, numBytesRequested: 32);

                RijndaelManaged symmetricKey = new RijndaelManaged() 
                { 
                    Mode = CipherMode.CBC,
                    Padding = PaddingMode.PKCS7,
                    Key = encryptionKey,
                    IV = saltStringBytes 
                };
              ICryptoTransform encryptor = symmetricKey.CreateEncryptor();
              // With PKCS7 padding a 20-byte plaintext becomes 32 bytes of ciphertext, which
              // Base64 turns into 44 characters.
              byte[] secretMessageInBytes = encryptor.TransformFinalBlock(plaintextBytes,
                  0, plaintextBytes.Length);
                return Convert.ToBase64String(secretMessageInBytes);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static string DecryptSHA256(string text, string transactionNumber)
        {
            try {
              // Malformed Base64 throws FormatException here, which the catch turns into null.
              var encryptedText = Convert.FromBase64String(text);
              var saltStringBytes = encoding.GetBytes(UserConf.Pass_Phrase_Miratix.Applicative_Value + transactionNumber);

              byte[] encryptionKey = KeyDerivation.Pbkdf2(password: UserConf.Pass_Phrase_Miratix.Applicative_Value + transactionNumber, salt: saltStringBytes, prf: KeyDerivationPrf.HMACSHA256, iterationCount: 65536, numBytesRequested: 32);

              RijndaelManaged symetricKey = new RijndaelManaged()
                {
                    Mode = CipherMode.CBC,
                    Padding = PaddingMode.PKCS7,
                    Key = encryptionKey,
                    IV = saltStringBytes
                };
              ICryptoTransform decryptor = symetricKey.CreateDecryptor(encryptionKey, saltStringBytes);
              // A different transaction number gives a different key, which usually fails the
              // PKCS7 padding check and returns null.
              byte[] decryptedMessageInBytes = decryptor.TransformFinalBlock(encryptedText,
                  0, encryptedText.Length);
              return encoding.GetString(decryptedMessageInBytes);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static string EncryptSHA512(string text)
        {
            try
            {
                using (var hash = SHA512.Create())
                {
                    // The 64-byte SHA-512 digest always encodes to 88 Base64 characters; a null
                    // text throws in GetBytes and yields null.
                    return Convert.ToBase64String(hash.ComputeHash(Encoding.UTF8.GetBytes(text)));
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static string EncryptSHA256Login(string text)
        {
            try
            {
                // No per-call value is mixed in, so equal inputs always give equal output; this
                // value must still encode to 16 bytes because it is also the IV.
                string strKey = UserConf.SHA_256_Login_Qr_Key.Applicative_Value;

                byte[] plaintextBytes = encoding.GetBytes(text); 
                byte[] saltBytes = encoding.GetBytes(strKey);

                var encryptionKey = KeyDerivation.Pbkdf2(password: strKey, salt: saltBytes, prf: KeyDerivationPrf.HMACSHA256, iterationCount: 65536, numBytesRequested: 32);

              RijndaelManaged symmetricKey = new RijndaelManaged()
              {
                  Mode = CipherMode.CBC,
                  Padding = PaddingMode.PKCS7,
                  Key = encryptionKey,
                  IV = saltBytes
              };
                ICryptoTransform encryptor = symmetricKey.CreateEncryptor();
                byte[] secretMessageInBytes = encryptor.TransformFinalBlock(plaintextBytes,
                    0, plaintextBytes.Length);
                return Convert.ToBase64String(secretMessageInBytes);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the MD5 digest as 32 hex characters; with no try/catch here, a null text throws
        /// to the caller instead of returning null.
        /// </summary>
        public static string GetMD5Hash(string text)
        {
            MD5CryptoServiceProvider md5CryptoServiceProvider = new MD5CryptoServiceProvider();



            byte[] bayteHash = System.Text.Encoding.UTF8.GetBytes(text);



            bayteHash = md5CryptoServiceProvider.ComputeHash(bayteHash);



            StringBuilder stringBuilder = new StringBuilder();



            foreach (byte b in bayteHash)

            {

                // x2 writes each byte as two zero-padded hex digits, so 10 becomes 0a.
                stringBuilder.Append(b.ToString("x2").ToLower());

            } 



            return stringBuilder.ToString();

        }

    }
}
