using System;
using System.Security.Cryptography;
using System.Text;

namespace Shared
{
    /// <summary>
    /// The suite's reversible cipher: AES-256 (CBC) with a key made from a key text (the suite's own one unless a
    /// caller names another) and an IV made from the same text, so one text always gives one cipher text and
    /// passwords can be stored and compared encrypted. Cipher text is Base64. Returns 1, or -1 with rsErr set.
    /// </summary>
    public class Cryptography
    {
        private const string sSuiteKey = "Shared.Cryptography/Utilities-suite-key/2f6c1e0a";

        public static int Encrypt_String(string sText, ref string rsEncrypted, ref string rsErr)
        {
            return Encrypt_String(sText, sSuiteKey, ref rsEncrypted, ref rsErr);
        }

        public static int Decrypt_String(string sEncrypted, ref string rsText, ref string rsErr)
        {
            return Decrypt_String(sEncrypted, sSuiteKey, ref rsText, ref rsErr);
        }

        public static int Encrypt_String(string sText, string sKey, ref string rsEncrypted, ref string rsErr)
        {
            try
            {
                using (Aes oAes = Create(sKey))
                using (ICryptoTransform oEnc = oAes.CreateEncryptor())
                {
                    byte[] baText = Encoding.UTF8.GetBytes(sText ?? string.Empty);
                    rsEncrypted = Convert.ToBase64String(oEnc.TransformFinalBlock(baText, 0, baText.Length));
                }
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }

        public static int Decrypt_String(string sEncrypted, string sKey, ref string rsText, ref string rsErr)
        {
            try
            {
                if (string.IsNullOrEmpty(sEncrypted)) { rsText = string.Empty; return 1; }
                using (Aes oAes = Create(sKey))
                using (ICryptoTransform oDec = oAes.CreateDecryptor())
                {
                    byte[] baCipher = Convert.FromBase64String(sEncrypted.Trim());
                    rsText = Encoding.UTF8.GetString(oDec.TransformFinalBlock(baCipher, 0, baCipher.Length));
                }
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }

        /// <summary>The instance form: the cipher text of sText, or "" where it fails.</summary>
        public string EncryptString(string sText)
        {
            string sOut = string.Empty, sErr = string.Empty;
            return Encrypt_String(sText, ref sOut, ref sErr) == 1 ? sOut : string.Empty;
        }

        private static Aes Create(string sKey)
        {
            Aes oAes = Aes.Create();
            oAes.Mode = CipherMode.CBC;
            oAes.Padding = PaddingMode.PKCS7;
            using (SHA256 oSha = SHA256.Create())
            {
                oAes.Key = oSha.ComputeHash(Encoding.UTF8.GetBytes(sKey ?? string.Empty));
                byte[] baIv = new byte[16];
                Array.Copy(oSha.ComputeHash(Encoding.UTF8.GetBytes("IV:" + sKey)), baIv, 16);
                oAes.IV = baIv;
            }
            return oAes;
        }
    }
}
