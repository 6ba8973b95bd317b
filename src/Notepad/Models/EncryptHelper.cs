/*
 * Encrypts and decrypts UTF-8 text with AES-128 in CBC mode and PKCS7 padding, exchanging
 * ciphertext as Base64. AESDecrypt reverses AESEncrypt only when it receives the same password and
 * iv strings, because both derive the key and IV by identical rules.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Notepad.Models
{
    internal static class EncryptHelper
    {
        public static void Encrypt(string filePath)
        {
        }

        /// <summary>
        /// AES加密
        /// </summary>
        public static string AESEncrypt(string text, string password, string iv)
        {
            RijndaelManaged rijndaelCipher = new RijndaelManaged();
            rijndaelCipher.Mode = CipherMode.CBC;
            rijndaelCipher.Padding = PaddingMode.PKCS7;
            rijndaelCipher.KeySize = 128;
            rijndaelCipher.BlockSize = 128;
            // The key is the password's UTF-8 bytes cut or padded to 16. For example, "abc" fills
            // the first 3 bytes and the rest stay zero. Bytes past the 16th are ignored, so
            // passwords sharing their first 16 bytes give the same key.
            byte[] pwdBytes = Encoding.UTF8.GetBytes(password);
            byte[] keyBytes = new byte[16];
            int len = pwdBytes.Length;
            if (len > keyBytes.Length)
            {
                len = keyBytes.Length;
            }
            Array.Copy(pwdBytes, keyBytes, len);
            rijndaelCipher.Key = keyBytes;
            byte[] ivBytes = Encoding.UTF8.GetBytes(iv);
            // The given iv is used only when its UTF-8 form is exactly 16 bytes. AESDecrypt
            // applies the same rule.
            rijndaelCipher.IV = ivBytes.Length == 16 ? ivBytes : new byte[16];
            ICryptoTransform transform = rijndaelCipher.CreateEncryptor();

            byte[] plainText = Encoding.UTF8.GetBytes(text);
            // PKCS7 padding makes the ciphertext a multiple of 16 bytes, so 5 bytes of text
            // encrypt to 16 before Base64 encoding.
            return Convert.ToBase64String(transform.TransformFinalBlock(plainText, 0, plainText.Length));
        }

        /// <summary>
        /// AES解密
        /// </summary>
        public static string AESDecrypt(string text, string password, string iv)
        {
            RijndaelManaged rijndaelCipher = new RijndaelManaged();
            rijndaelCipher.Mode = CipherMode.CBC;
            rijndaelCipher.Padding = PaddingMode.PKCS7;
            rijndaelCipher.KeySize = 128;
            rijndaelCipher.BlockSize = 128;
            // Text that is not valid Base64 throws a FormatException here, before any decryption.
            byte[] encryptedData = Convert.FromBase64String(text);
            byte[] pwdBytes = Encoding.UTF8.GetBytes(password);
            byte[] keyBytes = new byte[16];
            int len = pwdBytes.Length;
            if (len > keyBytes.Length)
            {
                len = keyBytes.Length;
            }
            // Key derivation must match AESEncrypt byte for byte, or TransformFinalBlock cannot
            // recover the text.
            Array.Copy(pwdBytes, keyBytes, len);
            rijndaelCipher.Key = keyBytes;
            byte[] ivBytes = Encoding.UTF8.GetBytes(iv);
            rijndaelCipher.IV = ivBytes.Length == 16 ? ivBytes : new byte[16];
            ICryptoTransform transform = rijndaelCipher.CreateDecryptor();
            byte[] plainText = transform.TransformFinalBlock(encryptedData, 0, encryptedData.Length);
            return Encoding.UTF8.GetString(plainText);
        }
    }
}
