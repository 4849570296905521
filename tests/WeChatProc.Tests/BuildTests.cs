/*
 * Checks two helpers in xUnit tests that share the "site" collection fixture. An envelope made by
 * CommonFunction.EncryptMsg must decrypt back through CommonFunction.DecryptMsg with the same
 * timestamp and nonce. WeChatPayProc.GetSign must match a signing text built by hand from a nested
 * sample object.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using WeChatProc.WeChatMsg;
using Xunit;

namespace WeChatProc.Tests
{
    [Collection("site")]
    public class BuildTests
    {
        private readonly Site site;

        public BuildTests(Site site)
        {
            this.site = site;
        }

        [Fact]
        public void DecryptMsgGivesBackWhatEncryptMsgMadeAndRefusesAWrongSignature()
        {
            string result = site.Host.Run(_ =>
            {
                string envelope = string.Empty, plain = string.Empty, refused = string.Empty;
                int enc = CommonFunction.EncryptMsg("<xml><Content><![CDATA[你好]]></Content></xml>", "1700000000", "n1", ref envelope);
                // The hex signature is taken from the envelope's MsgSignature CDATA so that both
                // decrypt calls get the signature EncryptMsg computed.
                string sig = System.Text.RegularExpressions.Regex.Match(envelope, "<MsgSignature><!\\[CDATA\\[(\\w+)\\]\\]>").Groups[1].Value;
                int dec = CommonFunction.DecryptMsg(sig, "1700000000", "n1", envelope, ref plain);
                // Only the timestamp differs from the encrypt call, so the SHA-1 signature no
                // longer matches. The expected -40001 and the empty text after it show that a
                // refused decrypt leaves the ref string as it was.
                int bad = CommonFunction.DecryptMsg(sig, "1700000001", "n1", envelope, ref refused);
                return enc + "|" + dec + "|" + plain + "|" + bad + "|" + refused;
            });
            Assert.Equal("0|0|<xml><Content><![CDATA[你好]]></Content></xml>|-40001|", result);
        }

        public class SignItem
        {
            public int id { get; set; }
            public string n { get; set; }
        }

        public class SignInner
        {
            public string code { get; set; }
        }

        public class SignSample
        {
            public string name { get; set; }
            public string empty { get; set; }
            public SignInner inner { get; set; }
            public List<SignItem> items { get; set; }
        }

        [Fact]
        public void GetSignSignsSortedNonEmptyFieldsOfNestedObjectsAndLists()
        {
            SignSample sample = new SignSample
            {
                name = "张 三",
                empty = "",
                inner = new SignInner { code = "c1" },
                items = new List<SignItem> { new SignItem { id = 1, n = "x" }, new SignItem { id = 2, n = "" } }
            };
            // Keys are in name order and nested fields are joined with dots. List entries get
            // three-digit indexes. Empty strings such as empty and the second item's n are left
            // out. The timestamp and key text follow with no separator.
            string text = "inner.code=c1&items[000].id=1&items[000].n=x&items[001].id=2&name=张 三" + "1700000000SIGN_KEY_PLACEHOLDER";
            // Uri.EscapeDataString turns the space in 张 三 into %20 and the Chinese characters into
            // UTF-8 percent escapes, so ASCII bytes lose nothing. The MD5 is written as uppercase
            // hex without dashes.
            string expected = BitConverter.ToString(MD5.Create().ComputeHash(Encoding.ASCII.GetBytes(Uri.EscapeDataString(text)))).Replace("-", "");
            Assert.Equal(expected, WeChatPayProc.GetSign(sample, 1700000000));
        }
    }
}
