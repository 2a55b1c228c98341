/*
 * Extension methods on ZXing decode results that choose the text to show for a scanned code.
 * GetFinalResultText reads the symbology identifier metadata and, only when it equals "]Q2", calls
 * GetThaiEncoindTextResult. That method converts the first raw byte segment with Chonla's Thai
 * converter and decodes the output as UTF-8. Every other path falls back to the decoder's own
 * Text.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Chonla;
using ZXing;
using ZXing.Common;

namespace MobileTAv4.Views.CustomCamera
{
    public static class QRCodeResultExtension
    {
        /// <summary>
        /// Only the first byte segment is converted; a missing BYTE_SEGMENTS key, a list of another
        /// type, or an empty list all return result.Text unchanged.
        /// </summary>
        public static string GetThaiEncoindTextResult(this Result result)
        {
            if (result.ResultMetadata.ContainsKey(ZXing.ResultMetadataType.BYTE_SEGMENTS))
            {
                var lst = result.ResultMetadata[ResultMetadataType.BYTE_SEGMENTS] as List<byte[]>;

                if (lst != null && lst.Count > 0)
                {
                    byte[] utf8Bytes = Chonla.ThaiEncoding.Convert.ToUTF8(lst[0]);

                    return Encoding.UTF8.GetString(utf8Bytes);
                }

                return result.Text;
            }

            return result.Text;
        }

        /// <summary>
        /// Returns the first raw byte segment, or a new empty array when there is none, so callers
        /// get a zero-length array rather than null in that case.
        /// </summary>
        public static byte[] GetByteSegment(this Result result)
        {
            if (result.ResultMetadata.ContainsKey(ZXing.ResultMetadataType.BYTE_SEGMENTS))
            {
                var lst = result.ResultMetadata[ResultMetadataType.BYTE_SEGMENTS] as List<byte[]>;

                if (lst != null && lst.Count > 0)
                {
                    return lst[0];
                }
                
                return new byte[] { };
            }

            return new byte[] { };
        }

        public static string GetFinalResultText(this Result result)
        {
            if (result.ResultMetadata.ContainsKey(ZXing.ResultMetadataType.SYMBOLOGY_IDENTIFIER))
            {
                string SYMBOLOGY_IDENTIFIER = result.ResultMetadata[ZXing.ResultMetadataType.SYMBOLOGY_IDENTIFIER] as string;

                // Any other identifier value, or an empty one, keeps the decoder's Text without
                // re-encoding.
                if (!string.IsNullOrEmpty(SYMBOLOGY_IDENTIFIER) && SYMBOLOGY_IDENTIFIER == "]Q2")
                {
                    return result.GetThaiEncoindTextResult();
                }

                return result.Text;
            }

            return result.Text;
        }
    }
}
