using System.Collections.Generic;
using LicenseTracking;
using Licensing5;

namespace Scheduling2
{
	/// <summary>
	/// A merged licence period: Sequence sums the Position of the nodes merged into it, and
	/// Exceptions holds those nodes.
	/// </summary>
	internal class Appointment : LicenseInfo
	{
		internal int Sequence;

		internal List<LicenseNode> Exceptions;

		internal Appointment()
		{
			Exceptions = new List<LicenseNode>();
			month = Sequence = 0;
		}

		/// <summary>
		/// Same kind, product, version and fingerprint. FPS.Equals throws if this entry's
		/// fingerprint is null.
		/// </summary>
		internal bool MatchesKeys(LicenseNode node)
		{
			return month == node.month && level == node.level && rank == node.rank && tier == node.tier && FPS.Equals(node.FPS);
		}

		/// <summary>
		/// Same kind, product and fingerprint, with versions close together. When the smaller
		/// rank is above 20, ranks within 2 count as near. Otherwise the same rank needs tiers
		/// within 2, the next rank needs tier 0 or 1, and two ranks on needs tier 0. Example:
		/// 5.3 and 6.1 are near.
		/// </summary>
		internal bool OverlapsWithin(LicenseNode node)
		{
			bool result = month == node.month && level == node.level && FPS.Equals(node.FPS);
			if (result)
			{
				int min1, min2, max1, max2;
				if (rank <= node.rank)
				{
					min1 = rank;
					max1 = tier;
					min2 = node.rank;
					max2 = node.tier;
				}
				else
				{
					min1 = node.rank;
					max1 = node.tier;
					min2 = rank;
					max2 = tier;
				}
				if (min1 > 20)
				{
					result = min1 <= min2 ? min2 - min1 <= 2 : min1 - min2 <= 2;
				}
				else if (min1 == min2)
				{
					result = max1 <= max2 ? max2 - max1 <= 2 : max1 - max2 <= 2;
				}
				else if (min1 + 1 == min2)
				{
					result = max2 == 0 || max2 == 1;
				}
				else if (min1 + 2 == min2)
				{
					result = max2 == 0;
				}
			}
			return result;
		}
	}
}
