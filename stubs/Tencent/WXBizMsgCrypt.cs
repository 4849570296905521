// Stand-in for Tencent's message-crypt code (not served), written from WeChat's documented safe
// mode: AES-256-CBC with the EncodingAESKey, msg_signature over token, timestamp, nonce and Encrypt.
using System;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace Tencent
{
    public class WXBizMsgCrypt
    {
        private const int OK = 0;
        private const int ValidateSignature_Error = -40001;
        private const int ParseXml_Error = -40002;
        private const int IllegalAesKey = -40004;
        private const int ValidateAppid_Error = -40005;
        private const int EncryptAES_Error = -40006;
        private const int DecryptAES_Error = -40007;

        private readonly string m_sToken;
        private readonly string m_sEncodingAESKey;
        private readonly string m_sAppID;

        public WXBizMsgCrypt(string sToken, string sEncodingAESKey, string sAppID)
        {
            m_sToken = sToken;
            m_sEncodingAESKey = sEncodingAESKey;
            m_sAppID = sAppID;
        }

        public int DecryptMsg(string sMsgSignature, string sTimeStamp, string sNonce, string sPostData, ref string sMsg)
        {
            byte[] key = AesKey();
            if (key == null)
                return IllegalAesKey;
            string sEncrypt;
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(sPostData);
                sEncrypt = doc.DocumentElement["Encrypt"].InnerText;
            }
            catch (Exception)
            {
                return ParseXml_Error;
            }
            if (Signature(sTimeStamp, sNonce, sEncrypt) != sMsgSignature)
                return ValidateSignature_Error;
            byte[] plain;
            try
            {
                plain = Aes(key, Convert.FromBase64String(sEncrypt), false);
                plain = plain.Take(plain.Length - plain[plain.Length - 1]).ToArray();
            }
            catch (Exception)
            {
                return DecryptAES_Error;
            }
            int len = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(plain, 16));
            if (len < 0 || 20 + len > plain.Length)
                return DecryptAES_Error;
            if (Encoding.UTF8.GetString(plain, 20 + len, plain.Length - 20 - len) != m_sAppID)
                return ValidateAppid_Error;
            sMsg = Encoding.UTF8.GetString(plain, 20, len);
            return OK;
        }

        public int EncryptMsg(string sReplyMsg, string sTimeStamp, string sNonce, ref string sEncryptMsg)
        {
            byte[] key = AesKey();
            if (key == null)
                return IllegalAesKey;
            string sEncrypt;
            try
            {
                byte[] random = new byte[16];
                new RNGCryptoServiceProvider().GetBytes(random);
                byte[] msg = Encoding.UTF8.GetBytes(sReplyMsg);
                byte[] plain = random.Concat(BitConverter.GetBytes(IPAddress.HostToNetworkOrder(msg.Length)))
                    .Concat(msg).Concat(Encoding.UTF8.GetBytes(m_sAppID)).ToArray();
                int pad = 32 - plain.Length % 32;
                plain = plain.Concat(Enumerable.Repeat((byte)pad, pad)).ToArray();
                sEncrypt = Convert.ToBase64String(Aes(key, plain, true));
            }
            catch (Exception)
            {
                return EncryptAES_Error;
            }
            sEncryptMsg = "<xml><Encrypt><![CDATA[" + sEncrypt + "]]></Encrypt><MsgSignature><![CDATA["
                + Signature(sTimeStamp, sNonce, sEncrypt) + "]]></MsgSignature><TimeStamp><![CDATA[" + sTimeStamp
                + "]]></TimeStamp><Nonce><![CDATA[" + sNonce + "]]></Nonce></xml>";
            return OK;
        }

        private byte[] AesKey()
        {
            try
            {
                // Unlike Tencent's class, which refuses any EncodingAESKey that is not 43
                // characters long, this stub only checks that the key with one '=' added decodes
                // from base64 to 32 bytes.
                byte[] key = Convert.FromBase64String(m_sEncodingAESKey + "=");
                return key.Length == 32 ? key : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static byte[] Aes(byte[] key, byte[] data, bool encrypt)
        {
            using (RijndaelManaged aes = new RijndaelManaged())
            {
                aes.KeySize = 256;
                aes.BlockSize = 128;
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.None;
                aes.Key = key;
                aes.IV = key.Take(16).ToArray();
                ICryptoTransform t = encrypt ? aes.CreateEncryptor() : aes.CreateDecryptor();
                return t.TransformFinalBlock(data, 0, data.Length);
            }
        }

        private string Signature(string sTimeStamp, string sNonce, string sEncrypt)
        {
            string[] parts = { m_sToken, sTimeStamp, sNonce, sEncrypt };
            Array.Sort(parts, StringComparer.Ordinal);
            using (SHA1 sha = SHA1.Create())
            {
                return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(string.Concat(parts)))).Replace("-", "").ToLower();
            }
        }
    }
}
