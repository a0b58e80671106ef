/*
 * Encrypts and decrypts text or bytes with DES, using the ASCII bytes of one key string as both
 * key and IV, so any encrypt method pairs with any decrypt method given the same key string.
 * EncryptStringToString and DecryptString carry ciphertext as hyphen-separated hex, while the
 * byte-array methods pass raw ciphertext. Each call builds its own provider, so calls share no
 * state.
 */
using System;
using System.Text;
using System.Security.Cryptography;


namespace UAV.MD5
{
    public class MD5
    {
        /// <summary>
        /// 生成密钥
        /// </summary>
        /// <returns></returns>
        public static string GenerateKey()
        {
            // A newly created provider already holds a randomly generated key, which is read below
            // without further setup.
            DESCryptoServiceProvider desCryptoProvider = (DESCryptoServiceProvider)
            DESCryptoServiceProvider.Create();

            return System.Text.ASCIIEncoding.ASCII.GetString(desCryptoProvider.Key);
        }

        /// <summary>
        /// 使用des加密算法加密字符串
        /// </summary>
        /// <param name="sInputString">要加密的字符串</param>
        /// <param name="sKey">密匙串</param>
        /// <returns>返回加密后的字符串</returns>
        public static string EncryptStringToString(string sInputString, string sKey)
        {
            byte[] data = System.Text.UTF8Encoding.UTF8.GetBytes(sInputString);

            DESCryptoServiceProvider DES = new DESCryptoServiceProvider();

            // DES takes an 8-byte key and an 8-byte IV, so sKey must encode to exactly 8 ASCII
            // bytes or this assignment or the next throws.
            DES.Key = ASCIIEncoding.ASCII.GetBytes(sKey);

            DES.IV = ASCIIEncoding.ASCII.GetBytes(sKey);

            ICryptoTransform desencrypt = DES.CreateEncryptor();
            // With the default PKCS7 padding the output grows to the next multiple of 8 bytes: a
            // 5-byte UTF-8 input gives 8 bytes, and an 8-byte input gives 16.
            byte[] result = desencrypt.TransformFinalBlock(data, 0, data.Length);

            // Produces uppercase hex pairs joined by hyphens, e.g. bytes 0x1A,0x2B become "1A-2B",
            // the form DecryptString parses back.
            return BitConverter.ToString(result);
        }

        /// <summary>
        /// 使用des加密算法解密经过DES加密的串
        /// </summary>
        /// <param name="sInputString">要解密的串</param>
        /// <param name="sKey">密匙串</param>
        /// <returns>返回解密后的串</returns>
        public static string DecryptString(string sInputString, string sKey)
        {
            // Splitting "1A-2B" yields "1A" and "2B", one slot per ciphertext byte; an empty input
            // yields one empty part, which byte.Parse rejects.
            string[] sInput = sInputString.Split("-".ToCharArray());

            byte[] data = new byte[sInput.Length];

            for (int i = 0; i < sInput.Length; i++)
            {
                data[i] = byte.Parse(sInput[i], System.Globalization.NumberStyles.HexNumber);
            }
            DESCryptoServiceProvider DES = new DESCryptoServiceProvider();
            DES.Key = ASCIIEncoding.ASCII.GetBytes(sKey);
            DES.IV = ASCIIEncoding.ASCII.GetBytes(sKey);
            ICryptoTransform desencrypt = DES.CreateDecryptor();
            // A key other than the one used to encrypt usually fails the padding check here and
            // throws instead of returning text.
            byte[] result = desencrypt.TransformFinalBlock(data, 0, data.Length);
            return System.Text.UTF8Encoding.UTF8.GetString(result);
        }

        /// <summary>
        /// 使用des加密算法加密字符串
        /// </summary>
        /// <param name="sInputString">要加密的字符串</param>
        /// <param name="sKey">密匙串</param>
        /// <returns>返回加密后的字节数组</returns>
        public static byte[] EncryptStringToByteArray(string sInputString, string sKey)
        {
            byte[] data = System.Text.UTF8Encoding.UTF8.GetBytes(sInputString);

            DESCryptoServiceProvider DES = new DESCryptoServiceProvider();

            DES.Key = ASCIIEncoding.ASCII.GetBytes(sKey);

            DES.IV = ASCIIEncoding.ASCII.GetBytes(sKey);

            ICryptoTransform desencrypt = DES.CreateEncryptor();
            byte[] result = desencrypt.TransformFinalBlock(data, 0, data.Length);

            return result;
        }
        /// <summary>
        /// Takes bytes already encoded, so its output is readable by DecryptStringToString or
        /// DecryptStringToByteArray with the same key.
        /// </summary>
        public static byte[] EncryptString(byte[] data, string sKey)
        {
            DESCryptoServiceProvider DES = new DESCryptoServiceProvider();

            DES.Key = ASCIIEncoding.ASCII.GetBytes(sKey);

            DES.IV = ASCIIEncoding.ASCII.GetBytes(sKey);

            ICryptoTransform desencrypt = DES.CreateEncryptor();

            byte[] result = desencrypt.TransformFinalBlock(data, 0, data.Length);

            return result;
        }
        public static string DecryptStringToString(byte[] data, string sKey)
        {
            DESCryptoServiceProvider DES = new DESCryptoServiceProvider();
            DES.Key = ASCIIEncoding.ASCII.GetBytes(sKey);
            DES.IV = ASCIIEncoding.ASCII.GetBytes(sKey);
            ICryptoTransform desencrypt = DES.CreateDecryptor();
            byte[] result = desencrypt.TransformFinalBlock(data, 0, data.Length);
            return System.Text.UTF8Encoding.UTF8.GetString(result);
        }
        /// <summary>
        /// Returns decrypted bytes without UTF-8 decoding, for plaintext that is not text.
        /// </summary>
        public static byte[] DecryptStringToByteArray(byte[] data, string sKey)
        {
            DESCryptoServiceProvider DES = new DESCryptoServiceProvider();
            DES.Key = ASCIIEncoding.ASCII.GetBytes(sKey);
            DES.IV = ASCIIEncoding.ASCII.GetBytes(sKey);
            ICryptoTransform desencrypt = DES.CreateDecryptor();
            byte[] result = desencrypt.TransformFinalBlock(data, 0, data.Length);
            return result;
        }
    }
}
