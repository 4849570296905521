/*
 * Carries one WeChat Pay message as fields kept in ordinal key order, so XML output, JSON output
 * and the signature all see the same sequence. SetValue replaces any field of the same name.
 * FromXml adds a reply's fields as strings on top of those already held. MakeSign2 hashes the
 * current set with the merchant key.
 */
namespace WxPayAPI
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;
    using System.Xml;

    /// <summary>
    /// 微信支付协议的数据：按字段名排序的键值对，可转为XML、JSON并签名
    /// </summary>
    public class WxPayData
    {
        private SortedDictionary<string, object> m_values = new SortedDictionary<string, object>(StringComparer.Ordinal);

        public void SetValue(string key, object value)
        {
            m_values[key] = value;
        }

        /// <summary>
        /// 字段不存在时返回null
        /// </summary>
        public object GetValue(string key)
        {
            object o;
            m_values.TryGetValue(key, out o);
            return o;
        }

        public string ToXml()
        {
            StringBuilder xml = new StringBuilder("<xml>");
            foreach (KeyValuePair<string, object> pair in m_values)
            {
                // Only int values go out bare; everything else, a null included, is wrapped in
                // CDATA as its string text.
                if (pair.Value is int)
                    xml.Append("<" + pair.Key + ">" + pair.Value + "</" + pair.Key + ">");
                else
                    xml.Append("<" + pair.Key + "><![CDATA[" + pair.Value + "]]></" + pair.Key + ">");
            }
            return xml.Append("</xml>").ToString();
        }

        /// <summary>
        /// 用微信返回的XML填充本对象
        /// </summary>
        public SortedDictionary<string, object> FromXml(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                // Only element children of the root are read, and InnerText flattens any nested
                // elements into one string.
                if (node is XmlElement)
                    m_values[node.Name] = node.InnerText;
            }
            return m_values;
        }

        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(m_values);
        }

        /// <summary>
        /// 签名：除sign外的非空字段按名排序，k=v以&amp;连接，再接&amp;key=商户密钥，取MD5大写
        /// </summary>
        public string MakeSign2(string key)
        {
            // Fields that are null or print as empty are left out. For body=x, total_fee=1,
            // sign=old and key K, the hashed text is body=x&total_fee=1&key=K, and the result is
            // 32 uppercase hex digits.
            string str = string.Join("&", m_values.Where(p => p.Key != "sign" && p.Value != null && p.Value.ToString() != "")
                .Select(p => p.Key + "=" + p.Value)) + "&key=" + key;
            using (MD5 md5 = MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(str))).Replace("-", "");
            }
        }
    }
}
