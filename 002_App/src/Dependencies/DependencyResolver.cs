/*
 * Turns rule messages, installed licenses and candidate license nodes into a shared list of
 * LicenseNode results, with each node's state kept as bits in its Flags field. Resolve clears that
 * list and prunes the candidates. It then tags each installed entry with the kind of the first
 * rule it matches and appends the output of Merge, MergeExceptions, ResolveSingle, SelectMultiple
 * and Filter, in that order, before adjusting the 0x1 and 0x1000 bits across the combined list.
 * Selection and conflict methods move bits along each node's Dependents and SubItems links, and
 * SetFlagsRecursive and ApplyFlags finish by clearing bit 0x200000 on every result.
 * BuildCandidates, DistributeSizes and MergeIntervals pair or group nodes by identity and date,
 * while LoadItems and ReadItem build nodes from XML attributes.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using App.Records;
using BindingSelection;
using Constants;
using DateTimeParsing;
using Expansion;
using Kinds;
using LicenseFilters;
using LicenseTracking;
using Licensing5;
using Localization2;
using Logging;
using RouteMerging;
using Scheduling2;
using SingleResolution;

namespace Dependencies
{
	/// <summary>
	/// Keeps one results list for its whole life: Resolve and BuildCandidates both clear and refill
	/// it, so a list obtained earlier from GetResults changes with every such call.
	/// </summary>
	internal class DependencyResolver
	{
		/// <summary>
		/// Stored as object and cast back to ILogger for each helper that Resolve creates.
		/// </summary>
		private object logger;
		internal List<LicenseNode> results;
		/// <summary>
		/// Copied from the optional argument of Resolve; ClearChildFlags reads it to choose how
		/// many bits to clear on linked nodes.
		/// </summary>
		internal bool keepOptional;
		internal object dateParser;
		public DependencyResolver(ILogger log)
		{
			logger = null;
			dateParser = new DateParser();
			logger = log;
			results = new List<LicenseNode>();
			keepOptional = false;
		}

		/// <summary>
		/// Returns the same List instance the resolver keeps filling, not a snapshot.
		/// </summary>
		internal List<LicenseNode> GetResults()
		{
			return results;
		}

		/// <summary>
		/// Each call starts from an empty results list. The candidates list is changed in place
		/// before any helper sees it, and each installed entry may get a new token.
		/// </summary>
		internal void Resolve(bool strict, bool optional, bool mergeRoutes, List<LicenseInfo> installed, List<MessageNode> messages, List<LicenseNode> candidates, bool expand)
		{
			results.Clear();
			keepOptional = optional;
			LicenseFilter filter = new LicenseFilter((ILogger)logger, installed, optional, strict);
			RouteMerger merger = new RouteMerger((ILogger)logger, mergeRoutes, optional, expand);
			OccurrenceExpander expander = new OccurrenceExpander((ILogger)logger, installed, optional, expand);
			SingleBindingResolver singleResolver = new SingleBindingResolver((ILogger)logger, installed, optional, strict);
			MultipleBindingSelector multipleSelector = new MultipleBindingSelector((ILogger)logger, installed, optional, strict);
			// Must run before the helpers, because all five receive the pruned candidates list.
			RemoveKnownCandidates(messages, candidates);
			bool hasSelected;
			// Tokens are assigned before the helpers run, because the helpers are built around the
			// installed list whose entries this loop updates.
			for(int i = 0; i < installed.Count; i++)
			{
				AssignToken(messages, installed[i]);
			}
			results.AddRange(merger.Merge(messages, candidates));
			results.AddRange(expander.MergeExceptions(messages, candidates));
			results.AddRange(singleResolver.ResolveSingle(messages, candidates));
			results.AddRange(multipleSelector.SelectMultiple(messages, candidates));
			results.AddRange(filter.Filter(messages, candidates));
			// Scans for any result carrying 0x1000 and stops at the first one.
			hasSelected = false;
			for(int i = 0; i < results.Count && !hasSelected; i++)
			{
				hasSelected = (results[i].Flags & 0x00001000) != 0;
			}
			// With no 0x1000 and no 0x1 in any result, every result having 0x400 or 0x800 gets
			// 0x1. Example: flags 0x400, 0x0 and 0x800 become 0x401, 0x0 and 0x801.
			if(!hasSelected)
			{
				bool hasDefault = false;
				for(int i = 0; i < results.Count && !hasDefault; i++)
				{
					hasDefault = (results[i].Flags & 0x00000001) != 0;
				}
				if(!hasDefault)
				{
					for(int i = 0; i < results.Count; i++)
					{
						if((results[i].Flags & 0x00000C00) != 0)
						{
							results[i].Flags |= 0x00000001;
						}
					}
				}
			}
			// Pairwise pass over results on the same level where both carry 0x1000: each one whose
			// start date is not DateTime.MinValue loses 0x1000. Two undated selections on one level
			// both keep it.
			for(int i = 0; i < results.Count; i++)
			{
				for(int j = i + 1; j < results.Count; j++)
				{
					LicenseNode first = results[i];
					LicenseNode second = results[j];
					if(first.level != second.level)
					{
						continue;
					}
					if((first.Flags & 0x00001000) == 0)
					{
						continue;
					}
					if((second.Flags & 0x00001000) == 0)
					{
						continue;
					}
					if(first.GetStartDate() != DateTime.MinValue)
					{
						first.Flags &= 0xFFFFEFFF;
					}
					if(second.GetStartDate() != DateTime.MinValue)
					{
						second.Flags &= 0xFFFFEFFF;
					}
				}
			}
		}

		/// <summary>
		/// Walks backwards so RemoveAt(i) never shifts a candidate that is still to be visited.
		/// Only the first message with an equal comment counts. The candidate is dropped unless
		/// both it and that message are of the physical kind. Candidates whose comment matches no
		/// message stay.
		/// </summary>
		private void RemoveKnownCandidates(List<MessageNode> messages, List<LicenseNode> candidates)
		{
			for(int i = candidates.Count - 1; i >= 0; i--)
			{
				LicenseNode candidate = candidates[i];
				for(int j = 0; j < messages.Count; j++)
				{
					if(messages[j].GetComment().Equals(candidate.GetComment()))
					{
						if((messages[j].month != EntryKind.GetPhysical()) || (candidate.GetMonth() != EntryKind.GetPhysical()))
						{
							candidates.RemoveAt(i);
						}
						break;
					}
				}
			}
		}

		/// <summary>
		/// Only top-level messages (index 0) that are not of kind Net are tried. A message matches
		/// if its own rule, or any child's rule, accepts the installed level, rank and tier. The
		/// token becomes the first matching message's kind as text, and the !matched loop condition
		/// stops at that match. With no match the token is left as it was.
		/// </summary>
		private void AssignToken(List<MessageNode> messages, LicenseInfo installed)
		{
			bool matched = false;
			for(int i = 0; i < messages.Count && !matched; i++)
			{
				MessageNode message = messages[i];
				if(message.index != 0)
				{
					continue;
				}
				if(message.month == EntryKind.Net)
				{
					continue;
				}
				matched = message.EvaluateRule(installed.level, installed.rank, installed.tier);
				if(!matched)
				{
					for(int j = 0; j < message.children.Count && !matched; j++)
					{
						MessageNode child = message.children[j];
						matched = child.EvaluateRule(installed.level, installed.rank, installed.tier);
					}
				}
				if(matched == false)
				{
					continue;
				}
				installed.token = message.month.ToString();
			}
		}

		/// <summary>
		/// Stops at the first message that matches. Each message is tested inside a while(true)
		/// block that runs once, so every break simply ends that message's test.
		/// </summary>
		private void MatchMessage(List<MessageNode> messages, LicenseNode node, bool includeChildren)
		{
			bool matched = false;
			for(int i = 0; i < messages.Count && !matched; i++)
			{
				MessageNode message = messages[i];
				while(true)
				{
					if(message.index != 0)
					{
						break;
					}
					// Physical or freeware nodes only need the message threshold, or a child's
					// threshold when includeChildren is set, and may match a message of any kind.
					if((node.month == EntryKind.GetPhysical()) || (node.month == EntryKind.Freeware))
					{
						matched = message.MeetsThreshold(node.level, node.rank, node.tier);
						if((matched == false) && (includeChildren == true))
						{
							for(int j = 0; j < message.children.Count && !matched; j++)
							{
								MessageNode child = message.children[j];
								matched = child.MeetsThreshold(node.level, node.rank, node.tier);
							}
						}
					}
					else
					{
						// Nodes of other kinds ignore physical and freeware messages. They also
						// need IsValidFor and a kind equal to the message's. In the child loop the
						// threshold is the child's, but IsValidFor is still called on the parent
						// message.
						if((message.month == EntryKind.GetPhysical()) || (message.month == EntryKind.Freeware))
						{
							break;
						}
						matched = message.MeetsThreshold(node.level, node.rank, node.tier);
						if(matched == true)
						{
							matched = message.IsValidFor(node);
						}
						else if(includeChildren == true)
						{
							for(int j = 0; j < message.children.Count && !matched; j++)
							{
								MessageNode child = message.children[j];
								matched = child.MeetsThreshold(node.level, node.rank, node.tier);
								if(matched == true)
								{
									matched = message.IsValidFor(node);
								}
							}
						}
						if(matched == false)
						{
							break;
						}
						matched = node.month == message.month;
					}
					if(matched == false)
					{
						break;
					}
					// A Net message must also carry the same comment as the node, but only when
					// the node's comment is non-empty.
					if(message.month == EntryKind.Net)
					{
						if(node.GetComment().Length > 0)
						{
							matched = message.GetComment().Equals(node.GetComment());
						}
					}
					break;
				}
				// Runs for each message tried: a match sets 0x02000000 for a physical-kind message
				// and 0x40000000 otherwise. A miss clears both bits, since 0xBDFFFFFF is the
				// complement of 0x42000000. When nothing matches, both bits end up cleared.
				if(matched == true)
				{
					if(message.month == EntryKind.GetPhysical())
					{
						node.Flags |= 0x02000000;
					}
					else
					{
						node.Flags |= 0x40000000;
					}
				}
				else
				{
					node.Flags &= 0xBDFFFFFF;
				}
			}
		}

		/// <summary>
		/// Covers the node and its direct children only, each allowed to match through message
		/// children.
		/// </summary>
		protected void ApplyRuleToAll(List<MessageNode> messages, LicenseNode node)
		{
			MatchMessage(messages, node, true);
			for(int i = 0; i < node.Children.Count; i++)
			{
				LicenseNode child = node.Children[i];
				MatchMessage(messages, child, true);
			}
		}

		/// <summary>
		/// A node or direct child gets 0x80000000 when some installed entry has the same level,
		/// rank and tier. The first equal entry ends that node's search.
		/// </summary>
		protected void FlagInstalled(List<LicenseInfo> installed, LicenseNode node)
		{
			for(int i = 0; i < installed.Count; i++)
			{
				LicenseInfo info = installed[i];
				if((node.level == info.level) && (node.rank == info.rank) && (node.tier == info.tier))
				{
					node.Flags |= 0x80000000;
					break;
				}
			}
			for(int i = 0; i < node.Children.Count; i++)
			{
				LicenseNode child = node.Children[i];
				for(int j = 0; j < installed.Count; j++)
				{
					LicenseInfo info = installed[j];
					if((child.level == info.level) && (child.rank == info.rank) && (child.tier == info.tier))
					{
						child.Flags |= 0x80000000;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Searches for a chain starting from a probe built with SetDetails from the candidate's
		/// seats, quota, build and month. On success the links run both ways. Example with chain
		/// [A, B]: candidate.Dependents gets A and A.SubItems gets candidate; A.Dependents gets B
		/// and B.SubItems gets A. Every chain member gets 0x20000000 and its predecessor gets
		/// 0x10000000.
		/// </summary>
		protected bool TryExpandCandidate(List<MessageNode> messages, List<LicenseNode> nodes, LicenseNode candidate)
		{
			bool found = false;
			LicenseNode probe = new LicenseNode();
			probe.SetDetails(candidate.seats, candidate.quota, candidate.build, candidate.month);
			List<LicenseNode> chain = new List<LicenseNode>();
			found = FindChain(nodes, probe, chain, messages);
			if(found == true)
			{
				LicenseNode previous = null;
				for(int i = 0; i < chain.Count; i++)
				{
					chain[i].Flags |= 0x20000000;
					if(i == 0)
					{
						candidate.Flags |= 0x10000000;
						candidate.Dependents.Add(chain[i]);
						previous = candidate;
					}
					else
					{
						chain[i - 1].Flags |= 0x10000000;
						bool linked = false;
						// Skips the Dependents link when chain[i - 1] already holds chain[i], so
						// calling this again does not duplicate it.
						for(int k = 0; (k < chain[i - 1].Dependents.Count) && !linked; k++)
						{
							linked = chain[i - 1].Dependents[k] == chain[i];
						}
						if(!linked)
						{
							chain[i - 1].Dependents.Add(chain[i]);
						}
						previous = chain[i - 1];
					}
					bool known = false;
					for(int k = 0; (k < chain[i].SubItems.Count) && !known; k++)
					{
						known = chain[i].SubItems[k] == previous;
					}
					if(!known)
					{
						chain[i].SubItems.Add(previous);
					}
					for(int k = 0; (k < chain[i].SubItems.Count) && !known; k++)
					{
						known = chain[i].SubItems[k] == previous;
					}
					if(!known)
					{
						chain[i].SubItems.Add(previous);
					}
				}
			}
			return found;
		}

		/// <summary>
		/// Returns true at once, leaving chain unchanged, when the target itself gets 0x40000000
		/// from MatchMessage without message children. Otherwise it looks for a node with the same
		/// month, level, rank and tier that is not the target and whose key differs from the
		/// looked-up string. A node with seats 0 ends the chain. Any other node is followed through
		/// a new probe built from its own details.
		/// </summary>
		private bool FindChain(List<LicenseNode> nodes, LicenseNode target, List<LicenseNode> chain, List<MessageNode> messages)
		{
			bool found = false;
			MatchMessage(messages, target, false);
			if((target.Flags & 0x40000000) != 0)
			{
				found = true;
			}
			else
			{
				for(int i = 0; (i < nodes.Count) && !found; i++)
				{
					LicenseNode node = nodes[i];
					while(node != target)
					{
						if(((string) node.Key).Equals(ResourceLookup.GetString(26968)) == true)
						{
							break;
						}
						if(target.month != node.month)
						{
							break;
						}
						if(!((target.level == node.level) && (target.rank == node.rank)) ||
							(target.tier != node.tier))
						{
							break;
						}
						if(node.seats == 0)
						{
							chain.Add(node);
							found = true;
							break;
						}
						// The deeper search fills its own list, so a failed branch adds nothing to
						// chain and the outer loop goes on to the next node.
						List<LicenseNode> subChain = new List<LicenseNode>();
						subChain.Add(node);
						LicenseNode next = new LicenseNode();
						next.SetDetails(node.seats, node.quota, node.build, node.month);
						found = FindChain(nodes, next, subChain, messages);
						if((found == true) && (subChain.Count>0))
						{
							chain.AddRange(subChain);
						}
						subChain.Clear();
						break;
					}
				}
			}
			return found;
		}

		/// <summary>
		/// Walks the whole Dependents tree below the node, leaving the node itself untouched. With
		/// keepOptional only 0x20000000 is cleared. Otherwise 0xDFFFE3FC also clears 0x1000, 0x800,
		/// 0x400, 0x2 and 0x1.
		/// </summary>
		private void ClearChildFlags(LicenseNode node)
		{
			bool hasLinks = (node.Dependents != null) &&
				(node.Dependents.Count > 0);
			if(!hasLinks)
			{
				return;
			}
			for(int i = 0; i < node.Dependents.Count; i++)
			{
				LicenseNode link = node.Dependents[i];
				bool optional = keepOptional;
				if(optional)
				{
					link.Flags &= 0xDFFFFFFF;
				}
				else
				{
					link.Flags &= 0xDFFFE3FC;
				}
				ClearChildFlags(link);
			}
		}

		/// <summary>
		/// Follows only the first Dependents link at each step. Returns whether the last node
		/// reached has seats 0, and a node without links is tested itself.
		/// </summary>
		private bool EndsWithoutSeats(LicenseNode node)
		{
			LicenseNode current = node;
			while((current.Dependents != null) && (current.Dependents.Count > 0))
			{
				current = current.Dependents[0];
			}
			bool result = current.seats == 0;
			return result;
		}

		/// <summary>
		/// Bit 0x200000 is cleared afterwards on every node in results, whatever UpdateFlags set on
		/// it.
		/// </summary>
		internal void SetFlagsRecursive(LicenseNode node, uint flags)
		{
			node.UpdateFlags(flags, false, true);
			ClearTemporaryFlags();
		}

		internal void ApplyFlags(LicenseNode node, uint flags)
		{
			node.ApplyFlags(flags);
			ClearTemporaryFlags();
		}

		/// <summary>
		/// 0xFFDFFFFF clears only bit 0x200000. Nodes outside results keep it.
		/// </summary>
		internal void ClearTemporaryFlags()
		{
			for(int i = 0; i < results.Count; i++)
			{
				results[i].Flags &= 0xFFDFFFFF;
			}
		}

		/// <summary>
		/// Refills results with one node per message of priority 3 or more that is not of the
		/// freeware, reserved or physical kind; null messages leave results empty. DistributeSizes
		/// then sorts the list and links nodes.
		/// </summary>
		internal void BuildCandidates(List<MessageNode> messages)
		{
			results.Clear();
			if (messages == null)
			{
				return;
			}
			for(int i = 0; i < messages.Count; i++)
			{
				MessageNode message = messages[i];
				if(message.Priority < 3)
				{
					continue;
				}
				if(message.month == EntryKind.Freeware)
				{
					continue;
				}
				if(message.month == EntryKind.GetReserved())
				{
					continue;
				}
				if(message.month == EntryKind.GetPhysical())
				{
					continue;
				}
				LicenseNode node = new LicenseNode(message);
				results.Add(node);
			}
			DistributeSizes(results);
			// Nodes that handed users to another (0x20000000) get 0x2 and, unless of kind Net,
			// lose 0x1. Every other node gets 0x1.
			for(int i = 0; i < results.Count; i++)
			{
				LicenseNode node = results[i];
				if((node.Flags & 0x20000000) != 0)
				{
					if(node.month != EntryKind.Net)
					{
						node.Flags &= 0xFFFFFFFE;
						node.Flags |= 0x00000002;
					}
					else
					{
						node.Flags |= 0x00000002;
					}
				}
				else
				{
					node.Flags |= 0x00000001;
				}
			}
		}

		/// <summary>
		/// Clears flag on the node and then down its SubItems. Descent stops at any node lacking a
		/// bit of mask or holding a bit of excluded, and that check includes the starting node. A
		/// mask and excluded of 0 pass every node, so PropagateMask(node, 0x1000, 0, 0) clears
		/// 0x1000 across the whole SubItems tree.
		/// </summary>
		internal void PropagateMask(LicenseNode node, uint flag, uint mask, uint excluded)
		{
			bool matches = (node.Flags & mask) == mask;
			if(!matches)
			{
				return;
			}
			bool clear = (node.Flags & excluded) == 0;
			if(!clear)
			{
				return;
			}
			node.Flags &= ~flag;
			for(int i = 0; i < node.SubItems.Count; i++)
			{
				PropagateMask(node.SubItems[i], flag, mask, excluded);
			}
		}

		/// <summary>
		/// Same test as PropagateMask, but it walks Dependents and never touches the starting node.
		/// A link that fails the test stops the walk below it.
		/// </summary>
		internal void ClearFlagsRecursive(LicenseNode node, uint flag, uint mask, uint excluded)
		{
			for(int i = 0; i < node.Dependents.Count; i++)
			{
				LicenseNode link = node.Dependents[i];
				bool matches = (link.Flags & mask) == mask;
				if(matches)
				{
					bool clear = (link.Flags & excluded) == 0;
					if(clear)
					{
						link.Flags &= ~flag;
						ClearFlagsRecursive(link, flag, mask, excluded);
					}
				}
			}
		}

		/// <summary>
		/// Acts only on nodes holding 0x400 or 0x800, and returns false for all others. Selecting
		/// sets 0x1000 but reports a change only when the node has Dependents, which then get
		/// 0x1800 through SetFlagsRecursive. Deselecting always reports a change.
		/// </summary>
		internal bool TryMarkSelected(LicenseNode node, bool select)
		{
			bool changed = false;
			bool eligible = (node.Flags & 0x00000C00) != 0;
			if(eligible)
			{
				if(select)
				{
					node.Flags |= 0x00001000;
					bool hasLinks = node.Dependents.Count > 0;
					if(hasLinks)
					{
						changed = true;
						SetFlagsRecursive(node, 0x00001800);
					}
				}
				else
				{
					// Clears 0x1000 up through all SubItems. Then clears 0x800 on those SubItems
					// that have 0x01000000 and neither 0x80000000 nor 0x400.
					PropagateMask(node, 0x00001000, 0, 0);
					PropagateMask(node, 0x00000800, 0x01000000, 0x80000400);
					if((node.Flags & 0x20000000) != 0)
					{
						if(((node.Flags & 0x01000000) != 0) && ((node.Flags & 0x80000000) == 0))
						{
							node.Flags &= 0xFFFFF7FF;
						}
					}
					// For a node with 0x01000000, the links below are cleared as well. If the node
					// also has 0x80000000, every link loses 0x1800. Otherwise only links with
					// 0x01000000 lose 0x1000, and only those without 0x80000000 or 0x400 also lose
					// 0x800.
					if((node.Flags & 0x01000000) != 0)
					{
						if((node.Flags & 0x80000000) != 0)
						{
							ClearFlagsRecursive(node, 0x00001800, 0, 0);
						}
						else
						{
							ClearFlagsRecursive(node, 0x00001000, 0x01000000, 0);
							ClearFlagsRecursive(node, 0x00000800, 0x01000000, 0x80000400);
						}
					}
					changed = true;
				}
			}
			return changed;
		}

		/// <summary>
		/// Returns true on both paths. Selecting goes through ApplyFlags, which also clears
		/// 0x200000 on every result. Deselecting clears 0x1000 on the node and on its whole
		/// Dependents tree.
		/// </summary>
		internal bool TrySelect(LicenseNode node, bool select)
		{
			bool changed = false;
			if (select == true)
			{
				node.Flags |= 0x00001000;
				ApplyFlags(node, 0x00001000);
				changed = true;
			}
			else
			{
				node.Flags &= 0xFFFFEFFF;
				changed = true;
				ClearFlagsRecursive(node, 0x00001000, 0, 0);
			}
			return changed;
		}

		/// <summary>
		/// Takes top-level messages (index 0) whose slot has none of the GetOneValue bits.
		/// CollectResolved takes exactly the rest, so calling both on one list puts each message in
		/// exactly one output. Both append to nodes without clearing it.
		/// </summary>
		internal void CollectUnresolved(List<MessageNode> messages, List<LicenseNode> nodes)
		{
			for(int i = 0; i < messages.Count; i++)
			{
				MessageNode message = messages[i];
				if ((message.index == 0) && ((message.slot & MessageNode.GetOneValue()) == 0))
				{
					nodes.Add(new LicenseNode(message));
				}
			}
		}

		internal void CollectResolved(List<MessageNode> messages, List<LicenseNode> nodes)
		{
			for(int i = 0; i < messages.Count; i++)
			{
				MessageNode message = messages[i];
				if ((message.index != 0) || (((message.slot & MessageNode.GetOneValue()) != 0)))
				{
					nodes.Add(new LicenseNode(message));
				}
			}
		}

		/// <summary>
		/// Versions are compared as 100 * rank + tier; for example rank 3 tier 5 gives 305. Only
		/// installed entries whose token equals the looked-up string count.
		/// </summary>
		protected void ApplyOverrides(List<LicenseInfo> installed, LicenseNode node)
		{
			int nodeVersion = 100 * node.rank + node.tier;
			for(int i = 0; i < installed.Count; i++)
			{
				if(((string)installed[i].token).Equals(ResourceLookup.GetString(1640)) == true)
				{
					int installedVersion = 100 * installed[i].rank + installed[i].tier;
					// At the same level, an older installed version gives the node 0x400 and an
					// entry holding that version. At another level, each child on the installed
					// level is checked instead. An installed version older than or equal to the
					// child's gives the node 0x400. Only a strictly older one also flags the child
					// and records the version on it.
					if(node.level == installed[i].level)
					{
						if(installedVersion < nodeVersion)
						{
							node.Products.Add(new LicenseNode.ProductEntry(installed[i].rank, installed[i].tier, ""));
							node.Flags |= 0x00000400;
						}
					}
					else
					{
						for(int j = 0; j < node.Children.Count; j++)
						{
							LicenseNode child = node.Children[j];
							if(child.level == installed[i].level)
							{
								int childRank = child.rank;
								int childTier = child.tier;
								int childVersion = 100 * childRank + childTier;
								if(installedVersion <= childVersion)
								{
									if(installedVersion < childVersion)
									{
										child.Flags |= 0x00000400;
										child.Products.Add(new LicenseNode.ProductEntry(installed[i].rank, installed[i].tier, ""));
									}
									node.Flags |= 0x00000400;
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Kind Net nodes take no part. Each node holding 0x400 or 0x800 and lacking 0x20000000 is
		/// compared with others of the same kind. Others are skipped when they hold 0x01000000
		/// without 0x80000000, hold 0x200 or 0x100, or hold neither 0x400 nor 0x800. The inner
		/// while runs once per pair, and handled stops the search after the first other that
		/// decides the node.
		/// </summary>
		protected void ResolveConflicts(List<LicenseNode> nodes)
		{
			List<LicenseNode> candidates = ExcludeKind(nodes, EntryKind.Net);
			for(int i = 0; i < candidates.Count; i++)
			{
				LicenseNode node = candidates[i];
				if((node.Flags & 0x00000C00) == 0)
				{
					continue;
				}
				if((node.Flags & 0x20000000) != 0)
				{
					continue;
				}
				bool handled = false;
				for(int j = 0; (j<candidates.Count) && !handled; j++)
				{
					while(i != j)
					{
						LicenseNode other = candidates[j];
						if(node.month != other.month)
						{
							break;
						}
						if(((other.Flags & 0x01000000) != 0) && ((other.Flags & 0x80000000) == 0))
						{
							break;
						}
						if((other.Flags & 0x00000200) != 0)
						{
							break;
						}
						if((other.Flags & 0x00000100) != 0)
						{
							break;
						}
						if((other.Flags & 0x00000C00) == 0)
						{
							break;
						}
						// At the same level the lower version gets 0x200. Example: node 2.10 gives
						// 210 and other 3.0 gives 300, so the node is marked.
						if(node.level == other.level)
						{
							int otherVersion = 100 * other.rank + other.tier;
							int nodeVersion = 100 * node.rank + node.tier;
							if(nodeVersion < otherVersion)
							{
								node.Flags |= 0x00000200;
							}
							else if(nodeVersion == otherVersion)
							{
								// Two seatless equals: the node loses 0x1C00 and keeps 0x1 and
								// 0x2.
								if((node.seats == 0) && (other.seats == 0))
								{
									node.Flags &= 0xFFFFE3FF;
								}
								else if((node.seats != 0) && (other.seats == 0))
								{
									if (EndsWithoutSeats(node))
									{
										node.Flags &= 0xFFFFE3FC;
										ClearChildFlags(node);
									}
									else
									{
										other.Flags &= 0xFFFFE3FC;
									}
								}
								else if(node.seats == 0 && (other.seats != 0))
								{
									if (EndsWithoutSeats(other))
									{
										other.Flags &= 0xFFFFE3FC;
										ClearChildFlags(other);
									}
									else
									{
										node.Flags &= 0xFFFFE3FC;
									}
								}
								else if(node.seats != 0 && other.seats != 0)
								{
									// When both have seats, a node whose seats equal its level is
									// preferred. If both qualify, the lower 100 * quota + build
									// loses 0x1C03. If only other qualifies, the node loses
									// 0x1C03. If neither does, the node loses only 0x1000.
									if(node.level == node.seats)
									{
										if(other.level == other.seats)
										{
											int nodeBuild = 100 * node.quota + node.build;
											int otherBuild = 100 * other.quota + other.build;
											if(nodeBuild < otherBuild)
											{
												node.Flags &= 0xFFFFE3FC;
											}
										}
									}
									else
									{
										if(other.level == other.seats)
										{
											node.Flags &= 0xFFFFE3FC;
										}
										else
										{
											node.Flags &= 0xFFFFEFFF;
										}
									}
								}
							}
						}
						else
						{
							// At different levels the node is compared with each of other's
							// children on its own level: older gets 0x200 and equal gets 0x4000.
							for(int k = 0; k < other.Children.Count; k++)
							{
								LicenseNode child = other.Children[k];
								int childVersion = 100 * child.rank + child.tier;
								int nodeVersion = 100 * node.rank + node.tier;
								if(node.level == child.level)
								{
									if(nodeVersion < childVersion)
									{
										node.Flags |= 0x00000200;
									}
									else
									{
										if(nodeVersion == childVersion)
										{
											node.Flags |= 0x00004000;
										}
									}
								}
							}
						}
						// A node marked 0x200 or 0x4000 is decided. If it holds 0x01000000 but not
						// 0x80000000, it loses 0xC01 (mask 0xFFFFF3FE). Otherwise it loses 0x400
						// and 0x1000 and records other's rank, tier and Name attribute in Bundles,
						// and without 0x01000000 it also gets 0x2.
						if((((node.Flags & 0x00000200) > 0) ||
							((node.Flags & 0x00004000) != 0))
							)
						{
							handled = true;
							if((node.Flags & 0x01000000) != 0)
							{
								if((node.Flags & 0x80000000) != 0)
								{
									node.Flags &= 0xFFFFFBFF;
									node.Flags &= 0xFFFFEFFF;
									node.Bundles.Add(new LicenseNode.ProductEntry(other.rank, other.tier, ((XmlNode)other.Note).Attributes[LicenseStatus.Name].Value));
								}
								else
								{
									node.Flags &= 0xFFFFF3FE;
								}
							}
							else
							{
								node.Flags &= 0xFFFFFBFF;
								node.Flags &= 0xFFFFEFFF;
								node.Bundles.Add(new LicenseNode.ProductEntry(other.rank,  other.tier, ((XmlNode)other.Note).Attributes[LicenseStatus.Name].Value));
								node.Flags |= 0x00000002;
							}
						}
						else
						{
							// A node already holding 0x100 is decided the same way even without a
							// version difference.
							if((node.Flags & 0x00000100) != 0)
							{
								handled = true;
								node.Flags &= 0xFFFFFBFF;
								node.Flags &= 0xFFFFEFFF;
								node.Bundles.Add(new LicenseNode.ProductEntry(other.rank,  other.tier, ((XmlNode)other.Note).Attributes[LicenseStatus.Name].Value));
							}
						}
						// The winning other gets 0x2000 when it is selected (0x1000) and the node
						// was decided by 0x200, 0x4000 or 0x100.
						if(handled)
						{
							if(((node.Flags & 0x00000200) > 0)
								|| ((node.Flags & 0x00004000) > 0)
								|| ((node.Flags & 0x00000100) != 0))
							{
								if((other.Flags & 0x00001000) != 0)
								{
									other.Flags |= 0x00002000;
								}
							}
						}
						break;
					}
				}
			}
		}

		/// <summary>
		/// Builds a new list, so the caller's list is not changed.
		/// </summary>
		private List<LicenseNode> ExcludeKind(List<LicenseNode> nodes, int kind)
		{
			List<LicenseNode> remaining = new List<LicenseNode>();
			for(int i = 0; i < nodes.Count; i++)
			{
				if(nodes[i].month == kind)
				{
					continue;
				}
				remaining.Add(nodes[i]);
			}
			return remaining;
		}

		/// <summary>
		/// Picks the highest 100 * Id + Version, and the earliest one wins ties. Example: (1,5),
		/// (2,0), (2,0) give 105, 200, 200, so the result is 1. An empty list also returns 0.
		/// </summary>
		private int IndexOfNewest(List<LicenseNode.ProductEntry> entries)
		{
			int newest = 0;
			for(int i = 1; i < entries.Count; i++)
			{
				if((100 * entries[newest].Id + entries[newest].Version) < (100 * entries[i].Id + entries[i].Version))
				{
					newest = i;
				}
			}
			return newest;
		}

		/// <summary>
		/// Sorts the caller's list in place with ItemComparer, so finished[i] refers to positions
		/// after the sort. A node is finished when it has no seats or nothing remaining. Otherwise
		/// it takes users from finished nodes that IsSameAs reports equal. Rounds repeat until
		/// every node is finished or a round changes nothing.
		/// </summary>
		internal void DistributeSizes(List<LicenseNode> nodes)
		{
			bool done = false;
			bool[] finished = new bool[nodes.Count];
			ItemComparer comparer = new ItemComparer();
			nodes.Sort(comparer);
			do
			{
				bool progress = false;
				for(int i = 0; i < nodes.Count; i++)
				{
					LicenseNode node = nodes[i];
					while(!finished[i]){
						if(node.HasSeats() == false)
						{
							finished[i] = progress = true;
							break;
						}
						if(node.HasRemaining() == false)
						{
							finished[i] = progress = true;
							break;
						}
						for(int j = 0; (j < nodes.Count) && (!finished[i]); j++)
						{
							LicenseNode other = nodes[j];
							if(i != j)
							{
								if(finished[j])
								{
									if(other.IsSameAs(node))
									{
										// The two nodes are linked both ways before the amount is
										// known, so they are linked even when nothing moves.
										other.SubItems.Add(node);
										node.Dependents.Add(other);
										// Moves only what the node still lacks, capped by what the
										// other holds. Example: licensedUsers 10, Position 4 and
										// other.Position 3 move 3, leaving 7 and 0. The node is
										// finished once Position reaches licensedUsers.
										int missing = node.licensedUsers - node.Position;
										int moved = Math.Min(other.Position, missing);
										if(moved > 0)
										{
											node.Position += moved;
											node.Flags |= 0x10000000;
											other.Position -= moved;
											other.Flags |= 0x20000000;
											progress = true;
											if(node.Position == node.licensedUsers)
											{
												finished[i] = true;
											}
										}
									}
								}
							}
						}
						break;
					}
				}
				bool allFinished = true;
				for(int k = 0; (k < finished.Length) && allFinished; k++)
				{
					allFinished &= finished[k];
				}
				// The loop also ends when a round makes no progress, which leaves unfinished nodes
				// short of users.
				done = (allFinished == true) || (!allFinished && (progress == false));
			} while (!done);
		}

		/// <summary>
		/// Walks backwards so RemoveAt keeps the remaining indices valid. A node with Position
		/// below licensedUsers that gave nothing away (no 0x20000000) is dropped, and it is removed
		/// from the SubItems of each node it links to. The dropped node's own Dependents list is
		/// left as it was.
		/// </summary>
		internal void RemoveUnderfilled(List<LicenseNode> nodes)
		{
			for(int i = nodes.Count - 1; i >= 0; i--)
			{
				LicenseNode node = nodes[i];
				if((node.Position < node.licensedUsers) &&
					((node.Flags & 0x20000000) == 0))
				{
					for(int j = 0; j < node.Dependents.Count; j++)
					{
						LicenseNode link = node.Dependents[j];
						for(int k = link.SubItems.Count - 1; k >= 0; k--)
						{
							if(link.SubItems[k] == node)
							{
								link.SubItems.RemoveAt(k);
							}
						}
					}
					nodes.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// Multiple-kind nodes with an end date go to dated, ordered by startDate. A node is
		/// inserted before the first node with a later start, so equal starts keep their input
		/// order. All other nodes go to undated. Undated ones are merged first, and the
		/// appointments list grows as new entries are created.
		/// </summary>
		internal void MergeIntervals(List<LicenseNode> nodes, List<Appointment> appointments)
		{
			List<LicenseNode> dated = new List<LicenseNode>();
			List<LicenseNode> undated = new List<LicenseNode>();
			for(int i = 0; i < nodes.Count; i++)
			{
				LicenseNode node = nodes[i];
				if((node.GetMonth() == EntryKind.Multiple) &&
					(node.endDate != DateTime.MinValue))
				{
					int position = 0;
					for(position = 0; position < dated.Count; position++)
					{
						if(node.startDate < dated[position].startDate)
						{
							break;
						}
					}
					dated.Insert(position, node);
				}
				else
				{
					undated.Add(node);
				}
			}
			for(int i = 0; i<undated.Count; i++)
			{
				LicenseNode item = undated[i];
				while(true)
				{
					bool merged = false;
					for(int j = 0; (j < appointments.Count) && !merged; j++)
					{
						Appointment appointment = appointments[j];
						// An undated item joins the first undated appointment that MatchesKeys
						// accepts, adding its Position to Sequence and its licensedUsers to the
						// appointment's.
						if(appointment.startDate == DateTime.MinValue)
						{
							if(item.startDate == DateTime.MinValue)
							{
								if(appointment.MatchesKeys(item))
								{
									appointment.Sequence += item.Position;
									appointment.licensedUsers += item.licensedUsers;
									appointment.Exceptions.Add(item);
									merged = true;
								}
							}
						}
						else
						{
							if(item.startDate!= DateTime.MinValue)
							{
								// A dated Multiple-kind appointment absorbs any dated item without
								// any change to its fields or Exceptions.
								if(appointment.GetMonth() == EntryKind.Multiple)
								{
									merged = true;
								}
								else if(appointment.GetMonth() == EntryKind.Net)
								{
									if(appointment.OverlapsWithin(item))
									{
										// Same dates: the version is raised to the item's when
										// higher, and the counts are added. Example: appointment
										// rank 2 tier 3 against item 2.5 becomes 2.5; against item
										// 3.0 it becomes 3.0.
										if((appointment.endDate == item.endDate) &&
											(appointment.startDate == item.startDate))
										{
											if(appointment.rank < item.rank)
											{
												appointment.rank = item.rank;
												appointment.tier = item.tier;
											}
											else if(appointment.rank == item.rank)
											{
												if(appointment.tier < item.tier)
												{
													appointment.tier = item.tier;
												}
											}
											appointment.Sequence += item.Position;
											appointment.licensedUsers += item.licensedUsers;
											appointment.Exceptions.Add(item);
											merged = true;
										}
										else if(appointment.endDate.AddDays(1) == item.startDate)
										{
											if(appointment.Sequence == item.Position)
											{
												if(appointment.rank < item.rank)
												{
													appointment.rank = item.rank;
													appointment.tier = item.tier;
												}
												else if(appointment.rank == item.rank)
												{
													if(appointment.tier < item.tier)
													{
														appointment.tier = item.tier;
													}
												}
												appointment.endDate = appointment.endDate < item.endDate ? item.endDate : appointment.endDate;
												appointment.startDate = appointment.startDate > item.startDate ? item.startDate : appointment.startDate;
												appointment.limit = appointment.endDate.AddDays(1).Subtract(appointment.startDate).Days;
												appointment.renewalDate = appointment.endDate.AddDays(1);
												appointment.Exceptions.Add(item);
												merged = true;
											}
										}
									}
								}
								else
								{
									if(appointment.OverlapsWithin(item))
									{
										if(appointment.rank < item.rank)
										{
											appointment.rank = item.rank;
											appointment.tier = item.tier;
										}
										else if(appointment.rank == item.rank)
										{
											if(appointment.tier < item.tier)
											{
												appointment.tier = item.tier;
											}
										}
										appointment.endDate = appointment.endDate < item.endDate ? item.endDate : appointment.endDate;
										appointment.startDate = appointment.startDate > item.startDate ? item.startDate : appointment.startDate;
										appointment.limit = appointment.endDate.AddDays(1).Subtract(appointment.startDate).Days;
										appointment.renewalDate = appointment.endDate.AddDays(1);
										appointment.Exceptions.Add(item);
										merged = true;
									}
								}
							}
						}
					}
					// No appointment took the item, so a new one is copied from it, with its
					// Position as the starting Sequence.
					if(merged == false)
					{
						Appointment created = new Appointment();
						created.CopyFrom(item);
						created.Sequence = item.Position;
						created.Exceptions.Add(item);
						appointments.Add(created);
					}
					break;
				}
			}
			for(int i = 0; i < dated.Count; i++)
			{
				LicenseNode item = dated[i];
				while (true)
				{
					bool merged = false;
					for(int j = 0; (j < appointments.Count) && !merged; j++)
					{
						Appointment appointment = appointments[j];
						// Only appointments accepted by MatchesKeys and holding a start date can
						// take a dated item. Otherwise the item forms its own appointment.
						if(appointment.MatchesKeys(item))
						{
							if((item.startDate != DateTime.MinValue) &&
								(appointment.startDate != DateTime.MinValue))
							{
								// Counts as continuing when the item starts no more than a day
								// before appointment.endDate + 1. Example: end day 10 with start
								// day 11 gives 0 and start day 10 gives 1, so both continue; start
								// day 9 gives 2. The end moves only when the counts are equal, and
								// limit is then counted from now.
								if((appointment.endDate.AddDays(1) - item.startDate).Days < 2)
								{
									if(appointment.Sequence == item.Position)
									{
										appointment.endDate = item.endDate;
										appointment.limit = appointment.endDate.AddDays(1).Subtract(DateTime.Now).Days;
										appointment.renewalDate = appointment.endDate.AddDays(1);
									}
								}
								else
								{
									// Other dated items narrow the appointment to the earlier
									// start and earlier end. Their counts are added only if the
									// item has started and the new end has not passed.
									appointment.startDate = appointment.startDate < item.startDate ? appointment.startDate : item.startDate;
									appointment.endDate = appointment.endDate < item.endDate ? appointment.endDate : item.endDate;
									appointment.renewalDate = appointment.endDate.AddDays(1);
									DateTime now = DateTime.Now;
									if((item.startDate <= now) && (now <= appointment.endDate))
									{
										appointment.Sequence += item.Position;
										appointment.licensedUsers += item.licensedUsers;
									}
									appointment.limit = appointment.endDate.AddDays(1).Subtract(DateTime.Now).Days;
								}
								// The item is recorded and counted as merged in both branches,
								// even when the continuing branch changed nothing.
								appointment.Exceptions.Add(item);
								merged = true;
							}
						}
					}
					if(merged == false)
					{
						Appointment created = new Appointment();
						created.CopyFrom(item);
						created.Sequence = item.Position;
						created.Exceptions.Add(item);
						appointments.Add(created);
					}
					break;
				}
			}
		}

		/// <summary>
		/// Expects an XmlDocument. Each node matched by the LicenseStatus.LicenseText query under
		/// the document element becomes one item, read with invariant date parsing. Any exception
		/// ends reading and returns the items completed so far. A null document gives an empty
		/// list.
		/// </summary>
		internal static List<LicenseNode> LoadItems(object document, object parser)
		{
			List<LicenseNode> items = new List<LicenseNode>();
			try
			{
				if(document != null)
				{
					XmlNodeList nodes = ((XmlDocument) document).DocumentElement.SelectNodes(LicenseStatus.LicenseText);
					if(nodes != null)
					{
						for(int i = 0; i < nodes.Count; i++)
						{
							LicenseNode item = new LicenseNode();
							ReadItem(nodes[i], item, parser, true);
							items.Add(item);
						}
					}
				}
			}
			catch
			{
			}
			return items;
		}

		/// <summary>
		/// The target must pass both the LicenseInfo and the LicenseNode cast. Attributes read
		/// without a null check must be present, or the .Value access throws.
		/// </summary>
		internal static void ReadItem(object node, object target, object parser, bool invariantDates)
		{
			if (node == null)
			{
				return;
			}
			XmlAttributeCollection attributes = ((XmlNode)node).Attributes;
			((LicenseInfo)target).m_Name = attributes[LicenseStatus.Name].Value;
			((LicenseInfo)target).level = TryParseInt(attributes[LicenseStatus.ProductId].Value);
			((LicenseInfo)target).rank = TryParseInt(attributes[LicenseStatus.MajorVersion].Value);
			((LicenseInfo)target).tier = TryParseInt(attributes[LicenseStatus.SubVersion].Value);
			((LicenseInfo)target).seats = TryParseInt(attributes[LicenseStatus.BuildId].Value);
			((LicenseInfo)target).quota = TryParseInt(attributes[LicenseStatus.BuildMajorVersion].Value);
			((LicenseInfo)target).build = TryParseInt(attributes[LicenseStatus.BuildSubVersion].Value);
			((LicenseInfo)target).SetComment(attributes[LicenseStatus.LicenseName].Value);
			((LicenseInfo)target).month = TryParseInt(attributes[LicenseStatus.TypeID].Value);
			((LicenseNode)target).Description = attributes[LicenseStatus.Msg].Value;
			((LicenseInfo)target).dayCount = TryParseInt(attributes[LicenseStatus.Days].Value);
			if (attributes[LicenseStatus.DaysRem] != null)
			{
				((LicenseInfo)target).SetLimit(TryParseInt(attributes[LicenseStatus.DaysRem].Value));
			}
			((LicenseInfo)target).dateText = attributes[LicenseStatus.Date].Value;
			((LicenseInfo)target).label = attributes[LicenseStatus.ReadBackupSlot()].Value;
			// The licensed-user count comes from LicUsers when present, otherwise from User,
			// otherwise -1.
			int users = -1;
			if (attributes[LicenseStatus.User] != null)
			{
				users = TryParseInt(attributes[LicenseStatus.User].Value);
			}
			if (attributes[LicenseStatus.LicUsers] != null)
			{
				((LicenseInfo)target).licensedUsers = TryParseInt(attributes[LicenseStatus.LicUsers].Value);
			}
			else
			{
				((LicenseInfo)target).licensedUsers = users;
			}
			// Unlike the other numeric fields, RuntimeType and ErrFlag go through int.Parse, so
			// non-numeric text throws instead of giving 0. A missing ErrFlag falls back to the
			// looked-up string.
			int rate = 0;
			if ((attributes[LicenseStatus.RuntimeType] != null) && (attributes[LicenseStatus.RuntimeType].Value.Length > 0))
			{
				rate = int.Parse(attributes[LicenseStatus.RuntimeType].Value);
			}
			((LicenseInfo)target).rate = rate;
			((LicenseNode)target).Quantity = int.Parse(attributes[LicenseStatus.ErrFlag] != null ?
				attributes[LicenseStatus.ErrFlag].Value : ResourceLookup.GetString(1640));
			((LicenseNode)target).Comment = attributes[LicenseStatus.ReadDeviceHandle()] != null ?
				attributes[LicenseStatus.ReadDeviceHandle()].Value : "";
			// Each XML child becomes a child node holding only level, rank and tier.
			XmlNodeList childNodes = ((XmlNode)node).ChildNodes;
			if (childNodes != null)
			{
				for (int i = 0; i < childNodes.Count; i++)
				{
					XmlNode childNode = childNodes[i];
					LicenseNode child = new LicenseNode();
					child.level = TryParseInt(childNode.Attributes[LicenseStatus.ProductId].Value);
					child.rank = TryParseInt(childNode.Attributes[LicenseStatus.MajorVersion].Value);
					child.tier = TryParseInt(childNode.Attributes[LicenseStatus.SubVersion].Value);
					((LicenseNode)target).Children.Add(child);
				}
			}
			// Dates are set only when both date attributes exist. invariantDates chooses which
			// DateParser method reads them.
			if ((attributes[LicenseStatus.ReadAuditLog()] != null) && (attributes[LicenseStatus.ReadSignatureBlock()] != null))
			{
				if (invariantDates)
				{
					((LicenseInfo)target).startDate = ((DateParser)parser).ParseDateInvariant(attributes[LicenseStatus.ReadAuditLog()].Value);
					((LicenseInfo)target).endDate = ((DateParser)parser).ParseDateInvariant(attributes[LicenseStatus.ReadSignatureBlock()].Value);
				}
				else
				{
					((LicenseInfo)target).startDate = ((DateParser)parser).ParseDateWithFallback(attributes[LicenseStatus.ReadAuditLog()].Value);
					((LicenseInfo)target).endDate = ((DateParser)parser).ParseDateWithFallback(attributes[LicenseStatus.ReadSignatureBlock()].Value);
				}
			}
		}

		/// <summary>
		/// Returns 0 for null, empty text, text equal to the looked-up string, or text int.TryParse
		/// rejects; "42" gives 42 and "abc" gives 0. A non-string value fails the cast.
		/// </summary>
		internal static int TryParseInt(object value)
		{
			int result = 0;
			bool usable = (value != null) && (((string)value).Length > 0) &&
				!((string)value).Equals(ResourceLookup.GetString(2080));
			if (usable)
			{
				int parsed;
				if (int.TryParse((string)value, out parsed))
				{
					result = parsed;
				}
			}
			return result;
		}

		/// <summary>
		/// Orders by level ascending, then by 100 * rank + tier ascending. After that, nodes with
		/// 0x100000 come first, then nodes with non-zero seats, then larger licensedUsers. Example:
		/// two level 5 nodes at 2.1, seats 3 and seats 0, sort the seats 3 one first. The
		/// difference is reduced to -1, 0 or 1.
		/// </summary>
		internal class ItemComparer : IComparer<LicenseNode>
		{
			public int Compare(LicenseNode first, LicenseNode second)
			{
				int result = first.level - second.level;
				if(result == 0)
				{
					result = 100 * first.rank + first.tier - (100 * second.rank + second.tier);
				}
				if(result == 0)
				{
					int firstFlag = ((first.Flags & 0x00100000) > 0) ? 1 : 0;
					int secondFlag = ((second.Flags & 0x00100000) > 0) ? 1 : 0;
					result = secondFlag - firstFlag;
				}
				if(result == 0)
				{
					int firstSeats = (first.seats != 0) ? 1 : 0;
					int secondSeats = (second.seats != 0) ? 1 : 0;
					result = secondSeats - firstSeats;
				}
				if(result == 0)
				{
					result = second.licensedUsers - first.licensedUsers;
				}
				if(result < 0)
				{
					return -1;
				}
				if(result > 0)
				{
					return 1;
				}
				return 0;
			}
		}
	}
}
