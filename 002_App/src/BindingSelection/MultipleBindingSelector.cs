/*
 * Picks out license nodes of kind Multiple that have a start date and flags them as selected.
 * SelectMultiple runs CollectIncoming, CollectExisting and ApplySelection in that order and
 * returns selectedNodes. Nodes built from messages go only into incomingNodes, so only the
 * passed-in existing nodes reach selectedNodes and get flags. The lists are fields that are never
 * cleared, so a second call on the same instance adds to the first call's results.
 */
using App.Records;
using Dependencies;
using LicenseTracking;
using Licensing5;
using Logging;
using System;
using System.Collections.Generic;

namespace BindingSelection
{
	internal class MultipleBindingSelector : DependencyResolver
	{
		private List<LicenseNode> incomingNodes;

		private List<LicenseNode> selectedNodes;

		private List<LicenseInfo> installedLicenses;

		private bool strictMode;

		internal MultipleBindingSelector(ILogger logger, List<LicenseInfo> installedLicenses, bool keepOptional, bool strictMode)
			: base(logger)
		{
			incomingNodes = new List<LicenseNode>();
			selectedNodes = new List<LicenseNode>();
			this.installedLicenses = null;
			this.strictMode = false;
			this.installedLicenses = installedLicenses;
			this.strictMode = strictMode;
			this.keepOptional = keepOptional;
		}

		private void CollectIncoming(List<MessageNode> messages)
		{
			// Walking backwards reverses the order: messages a, b, c give incomingNodes c, b, a.
			for (int num = messages.Count - 1; num >= 0; num--)
			{
				LicenseNode licenseNode = new LicenseNode(messages[num]);
				if (licenseNode.month == Kinds.EntryKind.Multiple && licenseNode.startDate != DateTime.MinValue)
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
					if (licenseNode.month == Kinds.EntryKind.Multiple && licenseNode.startDate != DateTime.MinValue)
					{
						if (!keepOptional)
						{
							FlagInstalled(installedLicenses, licenseNode);
						}
						selectedNodes.Add(licenseNode);
					}
				}
			}
		}

		internal List<LicenseNode> SelectMultiple(List<MessageNode> messages, List<LicenseNode> nodes)
		{
			CollectIncoming(messages);
			CollectExisting(nodes);
			ApplySelection();
			return selectedNodes;
		}

		internal void ApplySelection()
		{
			for (int num = 0; num < selectedNodes.Count; num++)
			{
				LicenseNode licenseNode = selectedNodes[num];
				// 2049 is 2048 + 1, so this sets bits 0 and 11 on each selected node. Bit 12
				// (4096) is added only when the node already carries bit 30, the mark that
				// CollectIncoming gives to message-built nodes.
				licenseNode.Flags |= 2049u;
				bool isNew = (licenseNode.Flags & 1073741824u) != 0;
				if (isNew)
				{
					licenseNode.Flags |= 4096u;
				}
			}
		}
	}
}
