// Stand-in for Chonla.ThaiEncoding (package Chonla.ThaiEncoding, not served here): TIS-620 bytes to UTF-8.
using System.Text;

namespace Chonla.ThaiEncoding
{
    public static class Convert
    {
        /// <summary>ASCII passes through; TIS-620 0xA1-0xFB become U+0E01-U+0E5B; other bytes are dropped.</summary>
        public static byte[] ToUTF8(byte[] tis620Bytes)
        {
            var text = new StringBuilder(tis620Bytes.Length);
            foreach (byte b in tis620Bytes)
            {
                if (b < 0x80)
                    text.Append((char)b);
                else if ((b >= 0xA1 && b <= 0xDA) || (b >= 0xDF && b <= 0xFB))
                    text.Append((char)(0x0E00 + b - 0xA0));
            }
            return Encoding.UTF8.GetBytes(text.ToString());
        }
    }
}
