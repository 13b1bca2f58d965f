/*
 * Encrypts text to base-64 and back with AES. Encrypt and Decrypt each have two overloads, one
 * taking key and IV strings and one using built-in defaults. Both directions turn the key string
 * into a 32-byte key with SHA-256 and the IV string into a 16-byte IV with MD5, so Decrypt only
 * recovers text that Encrypt produced with the same two strings. Every failure surfaces as a plain
 * Exception whose message starts with "Encrypt: " or "Decrypt: ".
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace AZCopyStorage.ConfigBlob.Common
{
    /// <summary>
    /// esta clase es para encritacion y desencripacion de campos
    /// </summary>
    public static class AESHelper
    {
        /// <summary>
        /// Use standart key and vector
        /// </summary>
        /// <returns>A base-64 encoded string of the encrypted data.</returns>
        public static string Encrypt(string plain_text) => Encrypt(plain_text, "<AES_KEY>", "<AES_IV>");

        /// <summary>
        /// Use a custom key and vector
        /// </summary>
        /// <returns>A base-64 encoded string of the encrypted data.</returns>
        public static string Encrypt(string plain_text, string key, string iv)
        {
            try
            {
                // Null and empty are both rejected, so an empty string cannot be encrypted. The
                // ArgumentNullException is then rewrapped by the catch below.
                if (plain_text == null || plain_text.Length <= 0)
                {
                    throw new ArgumentNullException(nameof(plain_text));
                }

                if (key == null || key.Length <= 0)
                {
                    throw new ArgumentNullException(nameof(key));
                }

                if (iv == null || iv.Length <= 0)
                {
                    throw new ArgumentNullException(nameof(iv));
                }

                byte[] encrypted;
                using (Aes aesAlg = Aes.Create())
                {
                    // Hashing any key string, such as "abc", yields exactly 32 bytes, which Aes
                    // accepts as a 256-bit key whatever the string's length.
                    aesAlg.Key = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(key));
                    // The 16-byte hash matches the AES block size that the IV must have.
                    aesAlg.IV = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(iv));

                    // Create encryptor
                    var encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

                    // Create streams to handle data
                    using (var msEncrypt = new MemoryStream())
                    {
                        using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                        {
                            using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                            {
                                swEncrypt.Write(plain_text);
                            }

                            // This is read only after the writer is disposed. Disposing flushes
                            // the writer and closes the CryptoStream, which writes the final
                            // padded block, and MemoryStream.ToArray still works once the stream
                            // is closed.
                            encrypted = msEncrypt.ToArray();
                        }
                    }
                }

                // With the default CBC mode and PKCS7 padding, 5 UTF-8 bytes become one 16-byte
                // block (24 base-64 characters), and 16 bytes become 32 (44 characters).
                return Convert.ToBase64String(encrypted);
            }
            catch (Exception ex)
            {
                // Callers receive a plain Exception whose message carries the prefix, not the
                // original exception type.
                throw new Exception("Encrypt: " + ex.Message);
            }
        }

        /// <summary>
        /// Use standart key and vector
        /// </summary>
        /// <returns>plain_text</returns>
        public static string Decrypt(string cipher_text) => Decrypt(cipher_text, "<AES_KEY>", "<AES_IV>");


        public static string Decrypt(string cipher_text, string key, string iv)
        {
            try
            {
                if (cipher_text == null || cipher_text.Length <= 0)
                {
                    throw new ArgumentNullException(nameof(cipher_text));
                }

                if (key == null || key.Length <= 0)
                {
                    throw new ArgumentNullException(nameof(key));
                }

                if (iv == null || iv.Length <= 0)
                {
                    throw new ArgumentNullException(nameof(iv));
                }

                string plaintext = null;

                using (Aes aesAlg = Aes.Create())
                {
                    aesAlg.Key = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(key));
                    aesAlg.IV = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(iv));

                    // Create decryptor
                    var decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

                    // Create streams to handle data
                    using (var msDecrypt = new MemoryStream(Convert.FromBase64String(cipher_text)))
                    {
                        using (var csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                        {
                            using (var srDecrypt = new StreamReader(csDecrypt))
                            {
                                // ReadToEnd pulls every block through the decryptor and strips the
                                // padding. StreamReader's default UTF-8 decoding matches the
                                // writer used in Encrypt.
                                plaintext = srDecrypt.ReadToEnd();
                            }
                        }
                    }
                }

                return plaintext;
            }
            catch (Exception ex)
            {
                throw new Exception("Decrypt: " + ex.Message);
            }
        }
    }
}
