/*
 * Resolves existing license nodes of kind Single that have a start date. Each such node is marked
 * with bit 31 and then flagged by ApplyResolution. ResolveSingle runs CollectExisting and then
 * ApplyResolution, and it returns singleNodes, which is never cleared between calls.
 */
using App.Records;
using Dependencies;
using LicenseTracking;
using Licensing5;
using Logging;
using System;
using System.Collections.Generic;

namespace SingleResolution
{
	internal class SingleBindingResolver : DependencyResolver
	{
		private List<LicenseNode> pendingNodes;

		private List<MessageNode> messageNodes;

		private List<LicenseNode> singleNodes;

		private List<LicenseInfo> installedLicenses;

		private bool strictMode;

		internal SingleBindingResolver(ILogger logger, List<LicenseInfo> installedLicenses, bool keepOptional, bool strictMode)
			: base(logger)
		{
			pendingNodes = new List<LicenseNode>();
			messageNodes = new List<MessageNode>();
			singleNodes = new List<LicenseNode>();
			this.installedLicenses = null;
			this.strictMode = false;
			this.installedLicenses = installedLicenses;
			this.strictMode = strictMode;
			this.keepOptional = keepOptional;
		}

		private void CollectExisting(List<LicenseNode> nodes)
		{
			if (nodes == null)
			{
				return;
			}
			for (int num = nodes.Count - 1; num >= 0; num--)
			{
				LicenseNode licenseNode = nodes[num];
				if (licenseNode.month == Kinds.EntryKind.Single && licenseNode.startDate != DateTime.MinValue)
				{
					licenseNode.Flags |= 2147483648u;
					singleNodes.Add(licenseNode);
				}
			}
		}

		internal List<LicenseNode> ResolveSingle(List<MessageNode> messages, List<LicenseNode> nodes)
		{
			CollectExisting(nodes);
			ApplyResolution();
			return singleNodes;
		}

		internal void ApplyResolution()
		{
			for (int num = 0; num < singleNodes.Count; num++)
			{
				LicenseNode licenseNode = singleNodes[num];
				// 6145 is 4096 + 2048 + 1, so every node gets bits 0, 11 and 12. With keepOptional
				// set, bits 0 and 1 are cleared first; otherwise MarkFlags is given bit 24
				// (16777216).
				if (keepOptional)
				{
					licenseNode.Flags &= 4294967292u;
					licenseNode.Flags |= 6145u;
				}
				else
				{
					licenseNode.MarkFlags(16777216u);
					licenseNode.Flags |= 6145u;
				}
			}
			int selectedCount = 0;
			// The count stops at 2 because only "more than one" matters. Since every node now has
			// bit 12, any list of two or more nodes triggers the clear below.
			for (int num2 = 0; num2 < singleNodes.Count && selectedCount < 2; num2++)
			{
				if ((singleNodes[num2].Flags & 4096u) != 0)
				{
					selectedCount++;
				}
			}
			if (selectedCount > 1)
			{
				for (int num3 = 0; num3 < singleNodes.Count; num3++)
				{
					// 4294963199 has every bit set except bit 12. With 3 nodes, bit 12 is
					// therefore cleared on all three, and only a lone node keeps it.
					singleNodes[num3].Flags &= 4294963199u;
				}
			}
		}
	}
}
