/*
 * Encrypts and decrypts strings with DES, turning text into Base64 ciphertext and back, using the
 * UTF-8 bytes of a single key string as both the key and the IV. Encrypt and Decrypt undo each
 * other only when they are given the same key. Both methods hide failures by returning null,
 * except when a debugger is attached, where the exception is rethrown so it shows up while
 * debugging.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Helpers
{
    /// <summary>
    /// 加密解密帮助类。可逆
    /// </summary>
    internal static class DESHelper
    {
        /// <summary>
        /// DES加密字符串
        /// </summary>
        /// <param name="str">待加密字符串</param>
        /// <param name="encryptKey">加密密钥，要求为8位</param>
        /// <returns>加密成功返回加密后的字符串，失败返回null</returns>
        public static string Encrypt(string str, string encryptKey)
        {
            try
            {
                // DES needs an 8-byte key and an 8-byte IV, so encryptKey must encode to exactly 8
                // UTF-8 bytes; any other length makes CreateEncryptor throw, and the caller gets
                // null.
                byte[] rgbKey = Encoding.UTF8.GetBytes(encryptKey);
                byte[] rgbIV = Encoding.UTF8.GetBytes(encryptKey);
                byte[] byteStr = Encoding.UTF8.GetBytes(str);
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    using (DESCryptoServiceProvider dCSP = new DESCryptoServiceProvider())
                    {
                        ICryptoTransform transform = dCSP.CreateEncryptor(rgbKey, rgbIV);
                        using (CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write))
                        {
                            cryptoStream.Write(byteStr, 0, byteStr.Length);
                            // FlushFinalBlock pads and writes the last block into memoryStream;
                            // without it the ToArray below would miss the final ciphertext bytes.
                            cryptoStream.FlushFinalBlock();
                            return Convert.ToBase64String(memoryStream.ToArray());
                        }
                    }
                }
            }
            catch (Exception)
            {
                if (Debugger.IsAttached)
                {
                    throw;
                }
                return null;
            }
        }

        /// <summary>
        /// DES解密字符串
        /// </summary>
        /// <param name="str">待解密字符串</param>
        /// <param name="encryptKey">解密密钥，要求为8位,和加密密钥相同</param>
        /// <returns>解密成功返回解密后的字符串，失败返回null</returns>
        public static string Decrypt(string str, string encryptKey)
        {
            try
            {
                byte[] rgbKey = Encoding.UTF8.GetBytes(encryptKey);
                byte[] rgbIV = Encoding.UTF8.GetBytes(encryptKey);
                // Text that isn't valid Base64 throws FormatException here, and a wrong key
                // usually fails at FlushFinalBlock on bad padding; both cases end as null.
                byte[] byteStr = Convert.FromBase64String(str);
                using (DESCryptoServiceProvider dCSP = new DESCryptoServiceProvider())
                {
                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        ICryptoTransform transform = dCSP.CreateDecryptor(rgbKey, rgbIV);
                        using (CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write))
                        {
                            cryptoStream.Write(byteStr, 0, byteStr.Length);
                            cryptoStream.FlushFinalBlock();
                            // Decoding as UTF-8 mirrors the Encoding.UTF8.GetBytes call in
                            // Encrypt, so the original text comes back unchanged.
                            return Encoding.UTF8.GetString(memoryStream.ToArray());
                        }
                    }
                }
            }
            catch (Exception)
            {
                if (Debugger.IsAttached)
                {
                    throw;
                }
                return null;
            }
        }
    }
}
