/*
 * Holds the mutable position, depth and timing state of one scan; the constructor sets index, mark
 * and level to -1 and draws a seed from SeedProvider.
 */
using System;

namespace Parsing
{
	internal class ScanState
	{
		internal int Position;
		internal int Length;
		internal int Depth;
		internal int Offset;
		internal int Index;
		internal int Mark;
		internal int Level;
		internal object Text;
		internal int Seed;
		internal object Tag;
		internal ScanSource Mode;
		internal DateTime StartTime;
		internal int Flags;
		internal object Owner;
		internal DateTime LastUpdate;
		internal ScanState() {
			Index = -1;
			Mark = -1;
			Level = -1;
			Text = "";
			Seed = ComputeSeed();
			Tag = null;
			LastUpdate = DateTime.MinValue;
		}
		internal static int ComputeSeed() {
			return SeedProvider.Yk65GObDq6();
		}
	}
}
