/*
 * Gathers nodes of kind Net, both new ones built from messages and existing ones passed in. When
 * merging is enabled, it uses interval merging to size and prune the existing ones. Merge collects
 * both sets and builds temporary nodes from the merged appointments. It sizes those together with
 * the existing nodes, removes them again, drops underfilled nodes and sets the result flags. With
 * mergeEnabled false, the collected nodes are not used and an empty list is returned.
 */
using App.Records;
using Dependencies;
using LicenseTracking;
using Logging;
using Scheduling2;
using System.Collections.Generic;

namespace RouteMerging
{
	internal class RouteMerger : DependencyResolver
	{
		private List<LicenseNode> incomingNodes;

		private List<LicenseNode> existingNodes;

		private List<LicenseNode> mergedNodes;

		private bool mergeEnabled;

		private bool ignoreExisting;

		internal RouteMerger(ILogger logger, bool mergeEnabled, bool keepOptional, bool ignoreExisting)
			: base(logger)
		{
			incomingNodes = new List<LicenseNode>();
			existingNodes = new List<LicenseNode>();
			mergedNodes = new List<LicenseNode>();
			this.mergeEnabled = false;
			this.ignoreExisting = false;
			this.mergeEnabled = mergeEnabled;
			this.ignoreExisting = ignoreExisting;
			this.keepOptional = keepOptional;
		}

		private void CollectIncoming(List<MessageNode> messages)
		{
			for (int num = messages.Count - 1; num >= 0; num--)
			{
				LicenseNode licenseNode = new LicenseNode(messages[num]);
				if (licenseNode.month == Kinds.EntryKind.Net)
				{
					licenseNode.Flags |= 1073741824u;
					incomingNodes.Add(licenseNode);
				}
			}
		}

		private void CollectExisting(List<LicenseNode> nodes)
		{
			if (nodes != null)
			{
				for (int num = nodes.Count - 1; num >= 0; num--)
				{
					LicenseNode licenseNode = nodes[num];
					if (licenseNode.month == Kinds.EntryKind.Net)
					{
						// With ignoreExisting set, passed-in nodes are skipped, so only the
						// temporary appointment nodes take part in the combined sizing.
						if (!ignoreExisting)
						{
							existingNodes.Add(licenseNode);
						}
					}
				}
			}
		}

		internal List<LicenseNode> Merge(List<MessageNode> messages, List<LicenseNode> nodes)
		{
			CollectIncoming(messages);
			CollectExisting(nodes);
			if (mergeEnabled)
			{
				List<Appointment> list = new List<Appointment>();
				List<LicenseNode> list2 = new List<LicenseNode>();
				DistributeSizes(incomingNodes);
				MergeIntervals(incomingNodes, list);
				for (int num = 0; num < list.Count; num++)
				{
					LicenseNode licenseNode = new LicenseNode();
					licenseNode.Position = list[num].Sequence;
					licenseNode.licensedUsers = list[num].licensedUsers;
					licenseNode.month = list[num].month;
					licenseNode.level = list[num].level;
					licenseNode.rank = list[num].rank;
					licenseNode.tier = list[num].tier;
					// Bit 20 (1048576) marks nodes created from appointments. They exist only for
					// the shared DistributeSizes pass and are removed right after it.
					licenseNode.Flags |= 1048576u;
					list2.Add(licenseNode);
				}
				mergedNodes.AddRange(existingNodes);
				mergedNodes.AddRange(list2);
				DistributeSizes(mergedNodes);
				for (int num2 = 0; num2 < list2.Count; num2++)
				{
					mergedNodes.Remove(list2[num2]);
				}
				RemoveUnderfilled(mergedNodes);
				for (int num3 = 0; num3 < mergedNodes.Count; num3++)
				{
					LicenseNode licenseNode2 = mergedNodes[num3];
					if (keepOptional)
					{
						// 4294967292 has every bit set except bits 0 and 1, so this clears those
						// two bits. With keepOptional set, this is the only change made to each
						// remaining node.
						licenseNode2.Flags &= 4294967292u;
						continue;
					}
					// Without keepOptional, only nodes carrying bit 30 have bits 0 and 1 cleared;
					// all others get 2049, which is bits 0 and 11.
					if ((licenseNode2.Flags & 1073741824u) != 0)
					{
						licenseNode2.Flags &= 4294967292u;
					}
					else
					{
						licenseNode2.Flags |= 2049u;
					}
				}
			}
			return mergedNodes;
		}
	}
}
