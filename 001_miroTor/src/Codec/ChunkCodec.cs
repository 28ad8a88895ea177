/*
 * Converts bytes to printable text and back. Encode packs each run of up to 3 bytes into a number,
 * lowest byte first. It writes that number as 4 base-64 digits, least significant first, from a
 * 64-symbol alphabet, and puts a '.' after every fifth output symbol. Decode skips the '.'
 * symbols, reads the digits back in groups of 4 and emits 3 bytes per group. EncodeChunk and
 * DecodeChunk hold the two directions of one symbol table, so a change to one must be made in the
 * other.
 */
using System;
using System.Collections.Generic;

namespace Codec
{
    internal class ChunkCodec
    {
        /// <summary>
        /// With 4 digits per chunk this base covers 64^4 = 16,777,216 values, exactly the range of
        /// 3 bytes.
        /// </summary>
        private ulong radix;
        private int charsPerChunk;
        private int bytesPerChunk;
        internal ChunkCodec()
        {
            radix = 64uL;
            charsPerChunk = 4;
            bytesPerChunk = 3;
        }
        /// <summary>
        /// chars[i] carries weight 64^i. For example "18o0" gives 1 + 8*64 + 48*4096 = 197121 =
        /// 0x030201. Symbols: '0'-'9' are 0-9, 'A'-'H' 10-17, 'J'-'Z' 18-34 ('I' is skipped),
        /// 'a'-'h' 35-42, 'j'-'z' 43-59 ('i' is skipped), then '+', '%', '!', '?' are 60-63.
        /// </summary>
        private ulong DecodeChunk(byte[] chars)
        {
            ulong result = 0uL;
            ulong digit = 0uL;
            for (int i = 0; i < chars.Length; i++)
            {
                byte b = chars[i];
                if (48 <= b && b <= 57)
                {
                    digit = (ulong)((long)b - 48L);
                }
                else if (65 <= b && b <= 72)
                {
                    digit = (ulong)((long)b - 65L + 10L);
                }
                else if (74 <= b && b <= 90)
                {
                    digit = (ulong)((long)b - 74L + 18L);
                }
                else if (97 <= b && b <= 104)
                {
                    digit = (ulong)((long)b - 97L + 35L);
                }
                else if (106 <= b && b <= 122)
                {
                    digit = (ulong)((long)b - 106L + 43L);
                }
                else if (b == 43)
                {
                    digit = 60uL;
                }
                else if (b == 37)
                {
                    digit = 61uL;
                }
                else if (b == 33)
                {
                    digit = 62uL;
                }
                else if (b == 63)
                {
                    digit = 63uL;
                }
                // Math.Pow works in double, but the largest power reached with 4 digits is 64^3 =
                // 262144, which double holds exactly.
                result += digit * Convert.ToUInt64(Math.Pow((double)radix, (double)i));
            }
            return result;
        }
        /// <summary>
        /// Fills the caller's buffer in place, lowest digit first, taking value % 64 and then
        /// dividing. Positions past the value's size become '0', so a 1-byte chunk still yields all
        /// 4 symbols.
        /// </summary>
        private void EncodeChunk(ulong value, ref byte[] chars)
        {
            ulong rest = value;
            for (int i = 0; i < chars.Length; i++)
            {
                ulong digit = rest % radix;
                if (0uL <= digit && digit <= 9uL)
                {
                    chars[i] = (byte)(48uL + digit);
                }
                else if (10uL <= digit && digit <= 17uL)
                {
                    chars[i] = (byte)(65uL + (digit - 10uL));
                }
                else if (18uL <= digit && digit <= 34uL)
                {
                    chars[i] = (byte)(74uL + (digit - 18uL));
                }
                else if (35uL <= digit && digit <= 42uL)
                {
                    chars[i] = (byte)(97uL + (digit - 35uL));
                }
                else if (43uL <= digit && digit <= 59uL)
                {
                    chars[i] = (byte)(106uL + (digit - 43uL));
                }
                else if (60uL == digit)
                {
                    chars[i] = 43;
                }
                else if (61uL == digit)
                {
                    chars[i] = 37;
                }
                else if (62uL == digit)
                {
                    chars[i] = 33;
                }
                else if (63uL == digit)
                {
                    chars[i] = 63;
                }
                rest /= radix;
            }
        }
        /// <summary>
        /// Example: {0x01, 0x02, 0x03} packs to 0x030201 = 197121 and encodes as "18o0". An empty
        /// input gives an empty array.
        /// </summary>
        internal byte[] Encode(byte[] data)
        {
            byte[] chars = new byte[charsPerChunk];
            List<byte> list = new List<byte>();
            int count = 0;
            int offset = 0;
            int remaining = data.Length - offset;
            while (remaining > 0)
            {
                // The last chunk may hold 1 or 2 bytes; its unused high bytes stay zero, and
                // Decode later returns them as zero bytes.
                count = ((remaining > bytesPerChunk) ? bytesPerChunk : remaining);
                ulong value = 0uL;
                for (int k = 0; k < count; k++)
                {
                    ulong part = data[offset + k];
                    part <<= k * 8;
                    value |= part;
                }
                EncodeChunk(value, ref chars);
                offset += count;
                remaining = data.Length - offset;
                for (int l = 0; l < charsPerChunk; l++)
                {
                    byte item = 0;
                    item = chars[l];
                    list.Add(item);
                }
            }
            // Separators go between groups of 5, never at the end: 8 symbols give (8+4)/5-1 = 1
            // and 11 give 2. With 0 symbols the formula yields -1, hence the clamp.
            int separators = (list.Count + 4) / 5 - 1;
            if (separators < 0)
            {
                separators = 0;
            }
            int total = list.Count + separators;
            byte[] array = new byte[total];
            int source = 0;
            int position = 0;
            // position runs 0 to 5; slot 5 receives '.' (byte 46) and resets it, giving the shape
            // xxxxx.xxxxx.xx.
            for (int m = 0; m < total; m++)
            {
                if (position == 5)
                {
                    array[m] = 46;
                }
                else
                {
                    array[m] = list[source++];
                }
                position = ((position == 5) ? 0 : (position + 1));
            }
            return array;
        }
        /// <summary>
        /// Every group yields 3 bytes, so the output length is always a multiple of 3: 4 encoded
        /// bytes come back as 6, the last two zero. A '.' is skipped wherever it appears, not only
        /// at every sixth position.
        /// </summary>
        internal byte[] Decode(byte[] data)
        {
            byte[] chars = new byte[charsPerChunk];
            int index = 0;
            ulong value = 0uL;
            List<byte> list = new List<byte>();
            while (index < data.Length)
            {
                int filled = 0;
                // Stops at 4 symbols or at the end of data, so the last group can hold fewer
                // symbols.
                while (filled < charsPerChunk && index < data.Length)
                {
                    byte b = data[index++];
                    if (b != 46)
                    {
                        chars[filled++] = b;
                    }
                }
                value = DecodeChunk(chars);
                for (int i = 0; i < bytesPerChunk; i++)
                {
                    byte item = 0;
                    item = (byte)(value >> 8 * i);
                    list.Add(item);
                }
            }
            byte[] result = list.ToArray();
            return result;
        }
    }
}
