/*
 * Converts bytes to a printable text form and back. Encode packs each run of up to three input
 * bytes little-endian into one number, writes it as four base-64 digits with the least significant
 * digit first, and then inserts a '.' after every five output characters. Decode drops the '.'
 * bytes, regroups the remaining digits four at a time, rebuilds each number by weighting its
 * digits by powers of 64, and unpacks three bytes from it. The digit alphabets in EncodeBlock and
 * DecodeBlock must stay exact mirrors of each other. A separate holder class carries seven
 * integers and can be copied field by field.
 */
using System;
using System.Collections.Generic;

namespace Text.Base64
{
    internal class Base64Codec
    {
        private UInt64 radix;

        /// <summary>
        /// The encoded block length and the input chunk size are tied together: 64^4 equals 2^24,
        /// so four digits hold exactly three bytes.
        /// </summary>
        private int blockLength;

        private int chunkSize;

        internal Base64Codec()
        {
            radix = (UInt64)0x40;
            blockLength = 4;
            chunkSize = 3;
        }

        /// <summary>
        /// Reads block[0] as the lowest digit, so the value is the sum of each digit times 64^i;
        /// for example, "1100" gives 1 + 1*64 = 65.
        /// </summary>
        private UInt64 DecodeBlock(byte[] block)
        {
            UInt64 value = 0;
            UInt64 num = 0;
            for (int i = 0; i < block.Length; i++)
            {
                byte num2 = block[i];
                if ((num2 >= 0x30) && (num2 <= 0x39))
                {
                    num = (UInt64)(num2 - 0x30);
                }
                else if ((num2 >= 0x41) && (num2 <= 0x48))
                {
                    num = (UInt64)((num2 - 0x41) + 10);
                }
                else if ((num2 >= 0x4a) && (num2 <= 0x5a))
                {
                    num = (UInt64)((num2 - 0x4a) + 0x12);
                }
                else if ((num2 >= 0x61) && (num2 <= 0x68))
                {
                    num = (UInt64)((num2 - 0x61) + 0x23);
                }
                else if ((num2 >= 0x6a) && (num2 <= 0x7a))
                {
                    num = (UInt64)((num2 - 0x6a) + 0x2b);
                }
                else if (num2 == 0x2b)
                {
                    num = (UInt64)0x3c;
                }
                else if (num2 == 0x25)
                {
                    num = (UInt64)0x3d;
                }
                else if (num2 == 0x21)
                {
                    num = (UInt64)0x3e;
                }
                else if (num2 == 0x3f)
                {
                    num = (UInt64)0x3f;
                }
                // The largest weight for a four-digit block is 64^3 = 262144, which fits in uint.
                value += num * (uint)Math.Pow((double)this.radix, (double)i);
            }
            return value;
        }

        /// <summary>
        /// Writes the digits of dec into result, lowest digit first, by repeated remainder and
        /// division by 64. The array is filled in place, and its length sets how many digits are
        /// written.
        /// </summary>
        private void EncodeBlock(UInt64 dec, ref byte[] result)
        {
            UInt64 num = dec;
            for (int i = 0; i < result.Length; i++)
            {
                UInt64 num2 = num % this.radix;
                if ((num2 >= 0UL) && (num2 <= 9UL))
                {
                    result[i] = (byte)(0x30UL + num2);
                }
                else if ((num2 >= 10UL) && (num2 <= 0x11UL))
                {
                    result[i] = (byte)(0x41UL + (num2 - 10UL));
                }
                else if ((num2 >= 0x12UL) && (num2 <= 0x22UL))
                {
                    result[i] = (byte)(0x4aUL + (num2 - 0x12UL));
                }
                else if ((num2 >= 0x23UL) && (num2 <= 0x2aUL))
                {
                    result[i] = (byte)(0x61UL + (num2 - 0x23UL));
                }
                else if ((num2 >= 0x2bUL) && (num2 <= 0x3bUL))
                {
                    result[i] = (byte)(0x6aUL + (num2 - 0x2bUL));
                }
                else if (num2 == 0x3cUL)
                {
                    result[i] = 0x2b;
                }
                else if (num2 == 0x3dUL)
                {
                    result[i] = 0x25;
                }
                else if (num2 == 0x3eUL)
                {
                    result[i] = 0x21;
                }
                else if (num2 == 0x3fUL)
                {
                    result[i] = 0x3f;
                }
                num = (UInt64)(num / this.radix);
            }
        }

        internal byte[] Encode(byte[] data)
        {
            byte[] buffer = new byte[this.blockLength];
            List<byte> list = new List<byte>();
            int i = 0;
            int remaining = data.Length - i;
            while (remaining > 0)
            {
                int length;
                if (remaining <= this.chunkSize)
                {
                    length = remaining;
                }
                else
                {
                    length = this.chunkSize;
                }

                UInt64 dec = 0;
                for (int j = 0; j < length; j++)
                {
                    // Packs the bytes little-endian, so byte j lands in bits 8j to 8j+7; a single
                    // byte 0x41 gives dec = 65.
                    UInt64 value = data[i + j];
                    value <<= j * 8;
                    dec |= value;
                }
                // A short final chunk still yields four digits, with the higher ones '0'; for
                // example, 65 encodes as "1100".
                this.EncodeBlock(dec, ref buffer);
                i += length;
                remaining = data.Length - i;

                // The buffer is reused on every pass, so its digits are copied out before the next
                // chunk overwrites them.
                for (int k = 0; k < this.blockLength; k++)
                {
                    list.Add(buffer[k]);
                }
            }

            // Adds one separator per full group of five digits, except after the last group. For 8
            // digits, (8+4)/5-1 = 1, giving 9 bytes with the '.' at index 5.
            int count = list.Count == 0 ? 0 : (list.Count + 4) / 5 - 1;
            byte[] result = new byte[list.Count + count];
            int index = 0;
            int group = 0;
            for (int n = 0; n < result.Length; n++)
            {
                if (group == 5)
                {
                    result[n] = 0x2e;
                    group = 0;
                }
                else
                {
                    result[n] = list[index++];
                    group++;
                }
            }
            return result;
        }

        /// <summary>
        /// Each group of four non-'.' bytes becomes three output bytes, so a short final chunk
        /// comes back padded with zero bytes; "1100" decodes to 0x41, 0x00, 0x00.
        /// </summary>
        internal byte[] Decode(byte[] data)
        {
            byte[] buffer = new byte[this.blockLength];
            List<byte> list = new List<byte>();
            int i = 0;
            while (i < data.Length)
            {
                int filled = 0;
                // Separators are skipped without counting toward the four-digit block, so they may
                // appear at any position.
                while (filled < this.blockLength && i < data.Length)
                {
                    byte b = data[i++];
                    if (b != 0x2e)
                    {
                        buffer[filled++] = b;
                    }
                }

                UInt64 value = this.DecodeBlock(buffer);
                for (int k = 0; k < this.chunkSize; k++)
                {
                    // Unpacks the low byte first, which reverses the packing done in Encode.
                    list.Add((byte)(value >> (8 * k)));
                }
            }
            return list.ToArray();
        }
    }
}
namespace Text.Base64.State
{
    /// <summary>
    /// Holds seven integer fields. The second constructor copies all seven from source, so any
    /// added field must also be copied there.
    /// </summary>
    internal class CodecState
    {
        internal int FirstField;

        internal int SecondField;

        internal int ThirdField;

        internal int FourthField;

        internal int FifthField;

        internal int SixthField;

        internal int SeventhField;

        internal CodecState()
        {

        }

        internal CodecState(CodecState source)
        {
            FirstField = source.FirstField;
            SecondField = source.SecondField;
            ThirdField = source.ThirdField;
            FourthField = source.FourthField;
            FifthField = source.FifthField;
            SixthField = source.SixthField;
            SeventhField = source.SeventhField;
        }
    }
}
