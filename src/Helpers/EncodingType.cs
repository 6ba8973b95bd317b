/*
 * Guesses a file's text encoding from its bytes. It first matches the start of the file against a
 * table of byte-order marks, then checks whether the whole content is valid UTF-8, and otherwise
 * falls back to the system default encoding. The whole file is read into memory for this. Errors
 * also return the default encoding, or are rethrown when a debugger is attached.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Helpers
{
    /// <summary>
    /// 编码格式
    /// </summary>
    public static class EncodingType
    {
        /// <summary>
        /// The keys are byte arrays, so they compare by reference; the table is only walked in
        /// order and never looked up by key.
        /// </summary>
        private static readonly Dictionary<byte[], Encoding> EncodingBomBytes = new Dictionary<byte[], Encoding>
        {
            { new byte[]{0xEF,0xBB,0xBF}, Encoding.UTF8 },                  // UTF-8
            { new byte[]{0xFF,0xFE,0x00,0x00}, Encoding.UTF32 },           // UTF-32LE
            { new byte[]{0xFF,0xFE}, Encoding.Unicode },                   // UTF-16LE
            { new byte[]{0xFE,0xFF}, Encoding.BigEndianUnicode },          // UTF-16BE
            { new byte[]{0x2b,0x2f,0x76}, Encoding.UTF7 },                 // UTF-7
            { new byte[]{0x00,0x00,0xFE,0xFF}, new UTF32Encoding(true,true)},  // UTF-32BE
        };

        /// <summary>
        /// 通过给定的文件流，判断文件的编码类型
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <returns>文件的编码类型</returns>
        public static Encoding GetType(string filePath)
        {
            try
            {
                byte[] fs = File.ReadAllBytes(filePath);
                foreach (var item in EncodingBomBytes)
                {
                    if (fs.Length >= item.Key.Length)
                    {
                        // i starts at -1 because ++i runs before each index, so key[0] is compared
                        // with fs[0], key[1] with fs[1], and so on; the length check above keeps
                        // fs[++i] in range.
                        int i = -1;
                        bool flag = item.Key.All(s => s == fs[++i]);
                        if (flag)
                        {
                            return item.Value;
                        }
                    }
                }
                if (IsUTF8Bytes(fs))
                {
                    return Encoding.UTF8;
                }
                return Encoding.Default;
            }
            catch
            {
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    throw;
                }
                return Encoding.Default;
            }
        }

        /// <summary>
        /// 是否是UTF-8文件
        /// </summary>
        /// <param name="bytes">文件的二进制流</param>
        private static bool IsUTF8Bytes(byte[] bytes)
        {
            // charByteCounter counts the bytes still expected for the current character, including
            // the one being read; 1 means the next byte must start a new character.
            int charByteCounter = 1;
            for (int i = 0; i < bytes.Length; i++)
            {
                byte curByte = bytes[i];
                if (charByteCounter == 1)
                {
                    if (curByte >= 0x80)
                    {
                        // Counts the leading 1 bits of a lead byte. For 0xE4 (1110 0100) the
                        // shifts give 1100 1000 and then 1001 0000 before a 0 bit appears, so the
                        // counter reaches 3: a lead byte plus two continuation bytes.
                        while (((curByte <<= 1) & 0x80) != 0)
                        {
                            charByteCounter++;
                        }
                        // 1111 1111 不可能的情形
                        // 标志位不允许超过六位
                        // 不允许出现单字节UTF-8情形
                        if (charByteCounter == 1 || charByteCounter > 6)
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    // 不符合格式时为假
                    if ((curByte & 0xC0) != 0x80)
                    {
                        return false;
                    }
                    charByteCounter--;
                }
            }

            // Empty input and pure ASCII reach this point and count as UTF-8.
            return true;
        }
    }
}
