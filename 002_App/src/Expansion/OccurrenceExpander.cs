using System;
using System.Collections.Generic;
using App.Records;
using Dependencies;
using LicenseTracking;
using Licensing5;
using Logging;
using Scheduling2;

namespace Expansion
{
	/// <summary>
	/// Merges incoming Multiple entries into combined periods, resolves the undated existing
	/// Multiple entries against them and sets display and activation flags on the result.
	/// </summary>
	internal class OccurrenceExpander : DependencyResolver
	{
		private List<LicenseNode> incomingNodes;

		private List<LicenseNode> existingNodes;

		private List<LicenseNode> resultNodes;

		private List<LicenseInfo> installedLicenses;

		private bool ignoreExisting;

		internal OccurrenceExpander(ILogger logger, List<LicenseInfo> installedLicenses, bool keepOptional, bool ignoreExisting)
			: base(logger)
		{
			incomingNodes = new List<LicenseNode>();
			existingNodes = new List<LicenseNode>();
			resultNodes = new List<LicenseNode>();
			this.installedLicenses = installedLicenses;
			this.ignoreExisting = ignoreExisting;
			this.keepOptional = keepOptional;
		}

		/// <summary>
		/// Only Multiple entries are taken; bit 0x40000000 marks them as incoming.
		/// </summary>
		private void CollectIncoming(List<MessageNode> messages)
		{
			for (int num = messages.Count - 1; num >= 0; num--)
			{
				LicenseNode licenseNode = new LicenseNode(messages[num]);
				if (licenseNode.month == Kinds.EntryKind.Multiple)
				{
					licenseNode.Flags |= 1073741824u;
					incomingNodes.Add(licenseNode);
				}
			}
		}

		/// <summary>
		/// Only undated Multiple nodes are taken, and none when existing nodes are ignored.
		/// </summary>
		private void CollectExisting(List<LicenseNode> nodes)
		{
			if (nodes != null)
			{
				for (int num = nodes.Count - 1; num >= 0; num--)
				{
					LicenseNode licenseNode = nodes[num];
					if (licenseNode.month == Kinds.EntryKind.Multiple && licenseNode.startDate == DateTime.MinValue && !ignoreExisting)
					{
						if (!keepOptional)
						{
							FlagInstalled(installedLicenses, licenseNode);
						}
						existingNodes.Add(licenseNode);
					}
				}
			}
		}

		/// <summary>
		/// The merged periods join the existing nodes only while sizes are distributed; they are
		/// then removed, so only existing nodes are returned.
		/// </summary>
		internal List<LicenseNode> MergeExceptions(List<MessageNode> messages, List<LicenseNode> nodes)
		{
			CollectIncoming(messages);
			CollectExisting(nodes);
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
				licenseNode.Flags |= 1048576u;
				list2.Add(licenseNode);
			}
			resultNodes.AddRange(existingNodes);
			resultNodes.AddRange(list2);
			DistributeSizes(resultNodes);
			for (int num2 = 0; num2 < list2.Count; num2++)
			{
				resultNodes.Remove(list2[num2]);
			}
			RemoveUnderfilled(resultNodes);
			UpdateStates();
			return resultNodes;
		}

		/// <summary>
		/// Sets display bits from the status bits 0x20000000, 0x40000000, 0x80000000 and
		/// 0x10000000. With optional entries kept, incoming nodes lose their two low bits and
		/// others get 0x1801.
		/// </summary>
		private void UpdateStates()
		{
			for (int num = 0; num < resultNodes.Count; num++)
			{
				LicenseNode node = resultNodes[num];
				if (keepOptional)
				{
					if ((node.Flags & 1073741824u) != 0)
					{
						node.Flags &= 4294967292u;
					}
					else
					{
						node.Flags |= 6145u;
					}
					continue;
				}
				node.MarkFlags(16777216u);
				if ((node.Flags & 536870912u) != 0)
				{
					if ((node.Flags & 1073741824u) == 0)
					{
						if ((node.Flags & 2147483648u) != 0)
						{
							node.Flags |= 6145u;
							if ((node.Flags & 268435456u) != 0)
							{
								SetFlagsRecursive(node, 6146u);
							}
						}
						else
						{
							node.Flags |= 2u;
							if ((node.Flags & 268435456u) != 0)
							{
								SetFlagsRecursive(node, 2u);
							}
						}
					}
				}
				else if ((node.Flags & 2147483648u) != 0)
				{
					if ((node.Flags & 1073741824u) == 0)
					{
						node.Flags |= 6145u;
						if ((node.Flags & 268435456u) != 0)
						{
							SetFlagsRecursive(node, 6146u);
						}
					}
				}
				else
				{
					ApplyOverrides(installedLicenses, node);
					node.Flags |= 2u;
					if ((node.Flags & 268435456u) != 0 && (node.Flags & 1024u) != 0)
					{
						SetFlagsRecursive(node, 1026u);
					}
				}
			}
			// Runs after all other flags are set, so bit 0x1000 never stays on Multiple nodes.
			for (int num = 0; num < resultNodes.Count; num++)
			{
				if (resultNodes[num].month == Kinds.EntryKind.Multiple)
				{
					resultNodes[num].Flags &= 4294963199u;
				}
			}
		}
	}
}
