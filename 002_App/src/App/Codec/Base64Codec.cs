using System.Text;
using App.Records;

namespace App.Codec
{
	internal class Base64Codec
	{
		internal Base64Codec()
		{
			Startup.AppBootstrap.Initialize();
		}

		/// <summary>
		/// Only the low 6 bits of the first byte count, so the value is always 0 to 63, and an
		/// empty array gives 0.
		/// </summary>
		internal uint ReadSextet(byte[] e)
		{
			uint l = 0U;
			l = (uint)((e.Length == 0) ? 0 : ((int)e[0]));
			l &= 63U;
			return l;
		}

		/// <summary>
		/// The first byte holds the entry count in its low 6 bits, and 6-byte entries follow from
		/// offset 1. An index at or beyond the count leaves the node unchanged.
		/// </summary>
		internal void EncodeBlock(byte[] data, int index, MessageNode node)
		{
			uint count = data.Length <= 0 ? 0U : ((uint)data[0]);
			count &= 63U;
			bool inRange = index < count;
			if (!inRange)
			{
				return;
			}

			// For example, index 2 starts at offset 13.
			int offset = 1 + 6 * index;
			int level = (int)data[offset];
			node.SetLevel(level);

			int packed = (int)data[offset + 1];
			packed <<= 8;
			packed |= (int)data[offset + 2];
			// The two bytes form a 16-bit value: the top 11 bits are the rank and the low 5 bits
			// the tier. For example, 0x0123 = 291 gives rank 9 and tier 3.
			int rank = packed >> 5;
			node.SetRank(rank);
			int tier = packed & 31;
			node.SetTier(tier);

			int seats = (int)data[offset + 3];
			node.SetSeats(seats);

			packed = (int)data[offset + 4];
			packed <<= 8;
			packed |= (int)data[offset + 5];
			// This pair is split the same way: 11 bits of quota and 5 bits of build.
			int quota = packed >> 5;
			node.SetQuota(quota);
			int build = packed & 31;
			node.SetBuild(build);
		}

		internal byte[] EncodeAscii(string e)
		{
			// Each char maps to one byte, so the byte count equals the string length.
			// ASCIIEncoding replaces chars outside ASCII with '?'.
			byte[] l = new byte[e.Length];
			ASCIIEncoding ascii = new ASCIIEncoding();
			ascii.GetBytes(e.ToCharArray(), 0, l.Length, l, 0);
			return new global::Text.Base64.Base64Codec().Decode(l);
		}
	}
}
