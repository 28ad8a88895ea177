/*
 * Resolves dependency nodes against package specs and product licenses, and keeps the outcome in
 * the shared results list. Each node's state is a set of bits in its E0WR7xAwSd field. ResolveAll
 * prunes the existing nodes, stamps license tokens, appends the output of five helper resolvers
 * and then normalises those bits. The protected helpers link nodes through their pT4RTxdIvT and
 * l0VRpXedFu lists and set or clear bits, and the Clear* and Release* methods walk those links to
 * spread a change. BuildFromPackages and BalanceDependencies move seat counts between nodes,
 * GroupNodes merges nodes into groups, and LoadFromXml and ReadNode build nodes from an XML
 * document.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using App.Licensing2;
namespace DependencyResolution
{
	internal class DependencyResolver
	{
		private ILogger logger;
	   	/// <summary>
	   	/// Filled by ResolveAll and BuildFromPackages, and both clear it first. GetResults hands
	   	/// out this same list object, so a caller sees later runs overwrite it.
	   	/// </summary>
	   	internal List<DependencyNode>	results;
		/// <summary>
		/// Recorded by ResolveAll. ReleaseChain reads it to decide which bits it strips from linked
		/// nodes.
		/// </summary>
		internal bool linkedMode;
		internal DateParser parser;
	
		/// <summary>
		/// The logger is kept so that ResolveAll can pass it to every helper resolver it creates.
		/// </summary>
		public DependencyResolver(ILogger log)
		{
			parser = new DateParser();
			logger = log;
			results = new List<DependencyNode>();
			linkedMode = false;
		}
			
		internal List<DependencyNode> GetResults()
		{
			return results;
		}
		
		/// <summary>
		/// Mutates its inputs. The existing list may shrink in place, and each license's Token may
		/// be overwritten. Results are rebuilt from scratch on every call.
		/// </summary>
		internal void ResolveAll(bool directOnly, bool linked, bool followChains, List<ProductLicense> licenses, List<PackageSpec> packages, List<DependencyNode> existing, bool usePrefixes)
		{
			results.Clear();
			linkedMode = linked;
			DirectResolver direct = new DirectResolver(logger, licenses, linked, directOnly);
			ChainResolver chain = new ChainResolver(logger, followChains, linked, usePrefixes);
			PrefixResolver prefix = new PrefixResolver(logger, licenses, linked, usePrefixes); 
			ProviderResolver provider = new ProviderResolver(logger, licenses, linked, directOnly);
			ReferenceResolver reference = new ReferenceResolver(logger, licenses, linked, directOnly);
			// Runs before any resolver sees the existing list, so all five resolvers work on the
			// pruned list.
			RemoveMismatchedNodes(packages, existing);
			
			// Tokens must be stamped before the resolvers run, because they receive the same
			// license objects.
			foreach (ProductLicense license in licenses)
			{
				AssignToken(packages, license);
			}
			
			// Results are appended in a fixed order: chain, prefix, provider, reference, then
			// direct. The scans below walk them in that order.
			results.AddRange(chain.KMBn5ZE6at(packages, existing));
			results.AddRange(prefix.Tk6RtSDQDU(packages, existing));
			results.AddRange(provider.Bp3nhhxLFh(packages, existing));
			results.AddRange(reference.QGqnPFiGWL(packages, existing));
			results.AddRange(direct.o3rnudhnyM(packages, existing)); 
			
			// Fallback: when no result carries bit 0x1000 and none carries bit 0x1, every result
			// that has either of bits 0x400 or 0x800 gains bit 0x1. If any result already has
			// 0x1000 or 0x1, nothing changes.
			bool hasLocked = false;
			for (int i = 0; i < results.Count && !hasLocked; ++i)
			{
				hasLocked = (results[i].E0WR7xAwSd & 0x00001000u) != 0;
			}
			if (!hasLocked)
			{
				bool hasSelected = false;
				for (int i = 0; i < results.Count && !hasSelected; ++i)
				{
					hasSelected = (results[i].E0WR7xAwSd & 0x00000001u) != 0;
				}
				if (!hasSelected)
				{
					for (int i = 0; i < results.Count; ++i)
					{
						if ((results[i].E0WR7xAwSd & 0x00000C00u) != 0)
						{
							results[i].E0WR7xAwSd |= 0x00000001u;
						}
					}
				}
			}
			
			// Pairwise pass over results with the same Level. When both nodes carry 0x1000, each
			// one whose expiry date is not DateTime.MinValue loses the bit. For two Level 5 nodes,
			// one undated and one dated, only the undated node keeps 0x1000.
			for (int i = 0; i < results.Count; ++i)
			{
				for (int j = i + 1; j < results.Count; ++j)
				{
					DependencyNode first = results[i];
					DependencyNode second = results[j];
					
					if (first.Level != second.Level)
					{
						continue;
					}
					
					if ((first.E0WR7xAwSd & 0x00001000u) != 0 &&
						(second.E0WR7xAwSd & 0x00001000u) != 0)
					{
						if (first.GetExpiryDate() != DateTime.MinValue)
							first.E0WR7xAwSd &= ~0x00001000u;
						if (second.GetExpiryDate() != DateTime.MinValue)
							second.E0WR7xAwSd &= ~0x00001000u; 
					}
				}
			}
		}
		
		/// <summary>
		/// Walks backwards so that RemoveAt never shifts an unvisited node into an index already
		/// passed. Each node is checked only against the first package with an equal owner. Nodes
		/// with no owner match are kept.
		/// </summary>
		private void RemoveMismatchedNodes(List<PackageSpec> packages, List<DependencyNode> nodes)
		{
			for (int i = nodes.Count - 1; i >= 0; --i)
			{
				DependencyNode node = nodes[i];
				
				for (int j = 0; j < packages.Count; ++j)
				{
					if (packages[j].GetOwner().Equals(node.GetOwner()))
					{
						// Keeps the node only if both the package quota and the node quota equal
						// PackageKind.iYrXyIOy7n(). Any other pairing removes it.
						if (packages[j].Quota != PackageKind.iYrXyIOy7n() ||
							node.GetQuota() != PackageKind.iYrXyIOy7n())
						{
							nodes.RemoveAt(i);
						}
						break;
					}
				}
			}
		}
		
		/// <summary>
		/// Tries packages in list order, skipping any with non-zero CSMPjgn2eg or a Net quota. The
		/// first package whose Lif417BCIa, or a kRYP21Ow6i child's Lif417BCIa, accepts the
		/// license's Level, Hits and Misses supplies the token. If none matches, Token keeps its
		/// previous value.
		/// </summary>
		private void AssignToken(List<PackageSpec> packages, ProductLicense license)
		{
			bool matched = false;
			
			for (int i = 0; i < packages.Count && !matched; ++i)
			{
				PackageSpec package = packages[i];
				
				if (package.CSMPjgn2eg == 0 &&
					package.Quota != PackageKind.Net)
				{
					matched = package.Lif417BCIa(license.Level, license.Hits, license.Misses);
					if (!matched)
					{
						for (int j = 0; j < package.kRYP21Ow6i.Count && !matched; ++j)
						{
							PackageSpec child = package.kRYP21Ow6i[j];
							matched = child.Lif417BCIa(license.Level, license.Hits, license.Misses);
						}
					}
					
					if (matched)
					{
						license.Token = package.Quota.ToString();
						break;
					}
				}
			}
		}
		
		/// <summary>
		/// Leaves at most one of bits 0x02000000 and 0x40000000 set on the node. Each package tried
		/// without a match clears both, and the loop stops at the first match. The set bit is
		/// 0x02000000 for a package with quota iYrXyIOy7n() and 0x40000000 for any other. With an
		/// empty package list the bits are left untouched.
		/// </summary>
		private void MatchPackage(List<PackageSpec> packages, DependencyNode node,
								bool includeChildren)
		{
			bool matched = false;
			
			for (int i = 0; i < packages.Count && !matched; ++i)
			{
				PackageSpec package = packages[i];
			
				if (package.CSMPjgn2eg == 0)
				{
					// Nodes of these two quotas match on the limit check alone, with no expiry or
					// quota-equality test.
					if (node.Quota == PackageKind.iYrXyIOy7n() ||
						node.Quota == PackageKind.Freeware)
					{
						matched = package.IsWithinLimit(node.Level, node.Hits, node.Misses);
						if (!matched && includeChildren)
						{
							for (int j = 0; j < package.kRYP21Ow6i.Count && !matched; ++j)
							{
								PackageSpec child = package.kRYP21Ow6i[j];
								matched = child.IsWithinLimit(node.Level, node.Hits, node.Misses);
							}
						}
					}
					else if (package.Quota != PackageKind.iYrXyIOy7n() &&
							 package.Quota != PackageKind.Freeware)
					{
						matched = package.IsWithinLimit(node.Level, node.Hits, node.Misses);
						if (matched)
						{
							matched = package.IsExpired(node);
						}
						else if (includeChildren)
						{
							for (int j = 0; j < package.kRYP21Ow6i.Count && !matched; ++j)
							{
								PackageSpec child = package.kRYP21Ow6i[j];
								matched = child.IsWithinLimit(node.Level, node.Hits, node.Misses);
								if (matched)
								{
									// The expiry test is made against the outer package, even when
									// a child passed the limit check.
									matched = package.IsExpired(node);
								}
							}
						}
						
						if (matched)
						{
							matched = node.Quota == package.Quota;
						}
					}
					
					if (matched)
					{
						// Net packages also need equal owners, unless the node's owner is empty.
						if (package.Quota == PackageKind.Net)
						{
							if (node.GetOwner().Length > 0)
							{
								matched = package.GetOwner().Equals(node.GetOwner());
							}
						}
					}
				}
				
				if (matched)
				{
					if (package.Quota == PackageKind.iYrXyIOy7n())
					{
						node.E0WR7xAwSd |= 0x02000000u;
					}
					else
					{
						node.E0WR7xAwSd |= 0x40000000u;
					}
				}
				else
				{
					node.E0WR7xAwSd &= ~0x42000000u;
				}
			}
		}

		/// <summary>
		/// Covers the node and its direct lGmRBTbTco children only, and always includes child
		/// packages. Deeper descendants are not matched.
		/// </summary>
		protected void ResolveWithChildren(List<PackageSpec> packages, DependencyNode node)
		{
			MatchPackage(packages, node, true);
			
			for (int i = 0; i < node.lGmRBTbTco.Count; ++i)
			{
				DependencyNode child = node.lGmRBTbTco[i];
				MatchPackage(packages, child, true);
			}
		}
		
		/// <summary>
		/// Sets bit 0x80000000 on the node, and on each direct child, whose Level, Hits and Misses
		/// all equal those of some license. Each node stops at its first matching license.
		/// </summary>
		protected void MarkRootItems(List<ProductLicense> licenses, DependencyNode node)
		{
			for (int i = 0; i < licenses.Count; ++i)
			{
				ProductLicense license = licenses[i];
				if (node.Level == license.Level &&
					node.Hits == license.Hits &&
					node.Misses == license.Misses)
				{
					node.E0WR7xAwSd |= 0x80000000u;
					break;
				}
			}
			for (int i = 0; i < node.lGmRBTbTco.Count; ++i)
			{
				DependencyNode child = node.lGmRBTbTco[i];
				
				for (int j = 0; j < licenses.Count; ++j)
				{
					ProductLicense license = licenses[j];
					if (child.Level == license.Level &&
						child.Hits == license.Hits &&
						child.Misses == license.Misses)
					{
						child.E0WR7xAwSd |= 0x80000000u;
						break;
					}
				}
			}	
		}
		
		/// <summary>
		/// Returns true either when the probe matches a non-iYrXyIOy7n package directly, in which
		/// case the chain stays empty and nothing is linked, or when FindChain finds a node chain.
		/// </summary>
		protected bool TryBuildChain(List<PackageSpec> packages,
									List<DependencyNode> nodes, DependencyNode node)
		{
			bool found = false;
			DependencyNode probe = new DependencyNode();
			probe.H1IRGjDvMG(node.Flags, node.Offset, node.Seed, node.Quota);
			List<DependencyNode> chain = new List<DependencyNode>();
			
			found = FindChain(nodes, probe, chain, packages);
			
			if (found)
			{
				// For chain [A, B]: node links to A and A links to B through pT4RTxdIvT. A records
				// node and B records A in l0VRpXedFu. Node and A get 0x10000000, and A and B get
				// 0x20000000.
				DependencyNode parent = null;
				for (int i = 0; i < chain.Count; ++i)
				{
					chain[i].E0WR7xAwSd |= 0x20000000u;
				
					if (i == 0)
					{
						node.E0WR7xAwSd |= 0x10000000u;
						// The first link from the node itself is added without a duplicate check.
						// Later links test for an existing entry first.
						node.pT4RTxdIvT.Add(chain[i]);
						parent = node;
					}
					else
					{
						chain[i - 1].E0WR7xAwSd |= 0x10000000u;
						bool linked = false;
						for (int j = 0; j < chain[i - 1].pT4RTxdIvT.Count && !linked; ++j)
						{
							linked = (chain[i - 1].pT4RTxdIvT[j] == chain[i]);
						}
						if (!linked)
						{
							chain[i - 1].pT4RTxdIvT.Add(chain[i]);
						}
						parent = chain[i - 1];
					}
					
					bool known = false;
					for (int j = 0; j < chain[i].l0VRpXedFu.Count && !known; ++j)
					{
						known = (chain[i].l0VRpXedFu[j] == parent);
					}
					if (!known)
					{
						chain[i].l0VRpXedFu.Add(parent);
					}
					
					for (int j = 0; j < chain[i].l0VRpXedFu.Count && !known; ++j)
					{
						known = (chain[i].l0VRpXedFu[j] == parent);
					}
					
					if (!known)
					{
						chain[i].l0VRpXedFu.Add(parent);
					}
				}
			}
			
			return found;
		}
		
		/// <summary>
		/// Depth-first search. A probe that matches a package on its own (bit 0x40000000) ends the
		/// search with nothing added. Otherwise the search looks for a candidate with the same
		/// Quota, Level, Hits and Misses. A candidate with zero Flags ends the chain. Any other
		/// candidate recurses with a new probe built from that candidate's Flags, Offset and Seed.
		/// </summary>
		private bool FindChain(List<DependencyNode> nodes,
								DependencyNode probe,
								List<DependencyNode> chain,
								List<PackageSpec> packages)
		{
			bool found = false;
			MatchPackage(packages, probe, false);
			
			if ((probe.E0WR7xAwSd & 0x40000000u) != 0)
			{
				found = true;
			}
			else
			{
				for (int i = 0; i < nodes.Count && !found; ++i)
				{
					DependencyNode candidate = nodes[i];
					
					if (candidate == probe)
					{
						continue;
					}
					// Candidates whose mw2R2B9QNE equals the TokenStore string for id 25848 are
					// never used as chain links.
					if (candidate.mw2R2B9QNE.Equals(TokenStore.ResourceStrings.llb1oBoAR7(25848)))
					{
						continue;
					}
					
					if (probe.Quota != candidate.Quota)
					{
						continue;
					}
					
					if (probe.Level != candidate.Level ||
						probe.Hits != candidate.Hits ||
						probe.Misses != candidate.Misses)
					{
						continue;
					}
					
					if (candidate.Flags == 0)
					{
						chain.Add(candidate);
						found = true;
					}
					else
					{
						// The sub-chain starts with the candidate, and the recursion appends the
						// rest. It is merged into the caller's chain only on success, so a failed
						// branch leaves chain unchanged and the loop tries the next candidate.
						List<DependencyNode> subChain = new List<DependencyNode>();
						subChain.Add(candidate);
						DependencyNode nextProbe = new DependencyNode();
						nextProbe.H1IRGjDvMG(candidate.Flags, candidate.Offset, candidate.Seed, candidate.Quota);
						
						found = FindChain(nodes, nextProbe, subChain, packages);
						if (found && subChain.Count > 0)
						{
							chain.AddRange(subChain);
						}
						subChain.Clear();
					}
				}
			}
			
			return found;
		}
		
		/// <summary>
		/// Recursively strips bits from every node reachable through pT4RTxdIvT, but never from the
		/// starting node. In linked mode only 0x20000000 is cleared; otherwise bits 0x20001C03 are
		/// cleared. A null or empty link list returns at once.
		/// </summary>
		private void ReleaseChain(DependencyNode node)
		{
			bool hasLinks = false;
			DependencyNode link;
			int index;
			
			if (node.pT4RTxdIvT != null)
			{
				hasLinks = (node.pT4RTxdIvT.Count > 0);
			}
			
			if (!hasLinks)
			{
				return;
			}
			
			index = 0;
			while(index < node.pT4RTxdIvT.Count)
			{
				link = node.pT4RTxdIvT[index];
				if (linkedMode)
				{
					link.E0WR7xAwSd &= ~0x20000000u;
				}
				else
				{
					link.E0WR7xAwSd &= ~0x20001C03u;
				}
						
				ReleaseChain(link);
				index++;
			}
		}
		
		/// <summary>
		/// Follows only the first forward link at each step to the end of the chain. A node with no
		/// links tests its own Flags.
		/// </summary>
		private bool EndsAtBase(DependencyNode node)
		{
			DependencyNode current = node;
			
			while (current.pT4RTxdIvT != null && current.pT4RTxdIvT.Count > 0)
			{
				current = current.pT4RTxdIvT[0];
			}
			
			return current.Flags == 0;
		}
		
		/// <summary>
		/// Both this method and the next delegate to a DependencyNode method, then clear bit
		/// 0x00200000 across results. Nodes outside results keep that bit.
		/// </summary>
		internal void ApplyExclusion(DependencyNode node, uint mask)
		{
			node.vFORLSpd5a(mask, false, true);
			ClearLinkFlags();
		}
		
		internal void ApplyFlagsRecursive(DependencyNode node, uint mask)
		{
			node.TvYRiJot3R(mask);
			ClearLinkFlags();
		}
		
		internal void ClearLinkFlags()
		{
			for (int i = 0; i < results.Count; ++i)
			{
				results[i].E0WR7xAwSd &= ~0x00200000u;
			}
		}

		/// <summary>
		/// Versions are compared as 100 * Hits + Misses, so Hits 3 and Misses 7 give 307. Only
		/// licenses whose Token equals the TokenStore string for id 1628 are considered.
		/// </summary>
		protected void MarkOutdatedMatches(List<ProductLicense> licenses, DependencyNode node)
		{
			int version = (100 * node.Hits) + node.Misses;
			for (int i = 0; i < licenses.Count; ++i)
			{
				if (licenses[i].Token.Equals(TokenStore.ResourceStrings.llb1oBoAR7(1628)))
				{
					int otherVersion = (100 * licenses[i].Hits) + licenses[i].Misses;
				
					// For the same Level, an older license (a lower version) records a ConflictRef
					// and sets bit 0x400 on the node.
					if (node.Level == licenses[i].Level)
					{
						if (otherVersion < version)
						{
							node.uwuRDQdaBY.Add(new DependencyNode.ConflictRef(licenses[i].Hits, licenses[i].Misses, ""));
							node.E0WR7xAwSd |= 0x00000400u;
						}
					}
					else
					{
						// For another Level, each direct child of that Level is compared. A
						// license newer than the child is skipped. An older one marks the child
						// and records the reference. Equal or older sets 0x400 on the node.
						// Example: license 205 against child 300 marks both, while license 300
						// against child 300 marks only the node.
						for (int j = 0; j < node.lGmRBTbTco.Count; ++j)
						{
							DependencyNode child = node.lGmRBTbTco[j];
								
							if (child.Level == licenses[i].Level)
							{
								int childHits = child.Hits;
								int childMisses = child.Misses;
								int childVersion = (100 * childHits) + childMisses;
								if (otherVersion > childVersion)
								{
									continue;
								}
								if (otherVersion < childVersion)
								{
									child.E0WR7xAwSd |= 0x00000400u;
									child.uwuRDQdaBY.Add(new DependencyNode.ConflictRef(licenses[i].Hits,
																						licenses[i].Misses, ""));
								}
								node.E0WR7xAwSd |= 0x00000400u;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Net nodes are excluded. Only nodes with bit 0x400 or 0x800, and without 0x20000000, are
		/// resolved. Each one is paired with others of the same quota until a pair resolves it.
		/// </summary>
		protected void ResolveConflicts(List<DependencyNode> nodes)
		{
			List<DependencyNode> candidates = ExcludeKind(nodes, PackageKind.Net);
			
			for (int i = 0; i < candidates.Count; ++i)
			{
				DependencyNode node = candidates[i];
				
				if ((node.E0WR7xAwSd & 0x00000C00u) == 0)
				{
					continue;
				}
				
				if ((node.E0WR7xAwSd & 0x20000000u) != 0)
				{
					continue;
				}
				
				bool resolved = false;
				
				for (int j = 0; j < candidates.Count && !resolved; ++j)
				{
					if (i == j)
					{
						continue;
					}
					
					DependencyNode other = candidates[j];
					
					if (node.Quota != other.Quota)
					{
						continue;
					}
					
					// An other node is skipped if it has 0x01000000 without 0x80000000, if it has
					// 0x200 or 0x100, or if it has neither 0x400 nor 0x800.
					if ((other.E0WR7xAwSd & 0x01000000u) != 0 &&
						(other.E0WR7xAwSd & 0x80000000u) == 0)
					{
						continue;
					}
					
					if ((other.E0WR7xAwSd & 0x00000200u) != 0)
					{
						continue;
					}
					
					if ((other.E0WR7xAwSd & 0x00000100u) != 0)
					{
						continue;
					}
					
					if ((other.E0WR7xAwSd & 0x00000C00u) == 0)
					{
						continue;
					}
					
					if (node.Level == other.Level)
					{
						int otherVersion = (100 * other.Hits) + other.Misses;
						int nodeVersion = (100 * node.Hits) + node.Misses;
						
						// A node with a lower version than other gets 0x200. Equal versions fall
						// through to the tie-breaks on Flags, and a higher version leaves the node
						// unchanged.
						if (nodeVersion < otherVersion)
						{
							node.E0WR7xAwSd |= 0x00000200u;
						}
						else if (nodeVersion == otherVersion)
						{
							// With both Flags zero, the node loses bits 0x1C00 and the pair stays
							// unresolved, so the scan moves on to the next other.
							if ((node.Flags == 0) && (other.Flags == 0))
							{
								node.E0WR7xAwSd &= ~0x00001C00u;
							}
							else if (((node.Flags != 0) && (other.Flags == 0)))
							{
								// When only one side has Flags, the chained side loses bits 0x1C03
								// and has its chain released if its chain ends at a node with zero
								// Flags. Otherwise the plain side loses those bits.
								if (EndsAtBase(node))
								{
									node.E0WR7xAwSd &= ~0x00001C03u;
									ReleaseChain(node);
								}
								else
								{
									other.E0WR7xAwSd &= ~0x00001C03u;
								}
							}
							else if (((node.Flags == 0 ) && (other.Flags != 0)))
							{
								if (EndsAtBase(other))
								{
									other.E0WR7xAwSd &= ~0x00001C03u;
									ReleaseChain(other);
								}
								else
								{
									node.E0WR7xAwSd &= ~0x00001C03u;
								}
							}
							else if ((node.Flags != 0) && (other.Flags != 0))
							{
								if (node.Level == node.Flags)
								{
									if (other.Level == other.Flags)
									{
										// When both nodes satisfy Level == Flags, they are
										// compared by 100 * Offset + Seed. A node with Offset 2
										// and Seed 1 (201) loses to an other with 203. A node that
										// satisfies the rule against an other that does not is
										// left alone.
										int nodeBase = (100 * node.Offset) + node.Seed;
										int otherBase = (100 * other.Offset) + other.Seed;
										
										if (nodeBase < otherBase)
										{
											node.E0WR7xAwSd &= ~0x00001C03u;
										}
									}
								}
								else
								{
									if (other.Level == other.Flags)
									{
										node.E0WR7xAwSd &= ~0x00001C03u;
									}
									else
									{
										node.E0WR7xAwSd &= ~0x00001000u;
									}
								}
							}
						}
					}
					else
					{
						// For a different Level, each child of other with the node's Level is
						// compared. An older node gets 0x200, an equal one gets 0x4000, and a
						// newer one is unchanged.
						for (int k = 0; k < other.lGmRBTbTco.Count; ++k)
						{
							DependencyNode child = other.lGmRBTbTco[k];
							int childVersion = (100 * child.Hits) + child.Misses;
							int nodeVersion = (100 * node.Hits) + node.Misses;
							
							if (node.Level == child.Level)
							{
								if (nodeVersion < childVersion)
								{
									node.E0WR7xAwSd |= 0x00000200u;
								}
								else
								{
									if (nodeVersion == childVersion)
									{
										node.E0WR7xAwSd |= 0x00004000u;
									}
								}
							}
						}
					}
					
					if ((node.E0WR7xAwSd & 0x00000200u) != 0 || (node.E0WR7xAwSd & 0x00004000u) != 0)
					{
						resolved = true;
						
						// The outcome depends on bit 0x01000000. With it and 0x80000000, the node
						// drops 0x400 and 0x1000 and records other. With it but without
						// 0x80000000, the node drops 0xC01. Without it, the node also records
						// other and gains 0x2. Recording casts other.Ra2ReKZcQW to XmlNode and
						// reads its Name attribute, so that value must be an XmlNode carrying the
						// attribute.
						if ((node.E0WR7xAwSd & 0x01000000u) != 0)
						{
							if ((node.E0WR7xAwSd & 0x80000000u) != 0)
							{
								node.E0WR7xAwSd &= ~0x00000400u;
								node.E0WR7xAwSd &= ~0x00001000u;
								
								node.ip0R9OYi1x.Add(new DependencyNode.ConflictRef(other.Hits, other.Misses, ((XmlNode)other.Ra2ReKZcQW).Attributes[XmlAttributeNames.Name].Value));
							}
							else
							{
								node.E0WR7xAwSd &= ~0x00000C01u;
							}
						}
						else
						{
							node.E0WR7xAwSd &= ~0x00000400u;
							node.E0WR7xAwSd &= ~0x00001000u;
							node.ip0R9OYi1x.Add(new DependencyNode.ConflictRef(other.Hits, other.Misses, ((XmlNode)other.Ra2ReKZcQW).Attributes[XmlAttributeNames.Name].Value));
							node.E0WR7xAwSd |= 0x00000002u;
						}
					}
					else if ((node.E0WR7xAwSd & 0x00000100u) != 0)
					{
						resolved = true;
						
						node.E0WR7xAwSd &= ~0x00000400u;
						node.E0WR7xAwSd &= ~0x00001000u;
						node.ip0R9OYi1x.Add(new DependencyNode.ConflictRef(other.Hits, other.Misses, ((XmlNode)other.Ra2ReKZcQW).Attributes[XmlAttributeNames.Name].Value));
					}
					
					if (resolved)
					{
						if (((node.E0WR7xAwSd & 0x00000200u) != 0) || ((node.E0WR7xAwSd & 0x00004000u) != 0) ||
							((node.E0WR7xAwSd & 0x00000100u) != 0))
						{
							// Once the node gives way, an other that holds 0x1000 is marked with
							// 0x2000.
							if ((other.E0WR7xAwSd & 0x00001000u) != 0)
							{
								other.E0WR7xAwSd |= 0x00002000u;
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Builds a new list in the original order and leaves the input untouched.
		/// </summary>
		private List<DependencyNode> ExcludeKind(List<DependencyNode> nodes, int kind)
		{
			List<DependencyNode> remaining = new List<DependencyNode>();
			
			for (int i = 0; i < nodes.Count; ++i)
			{
				if (nodes[i].Quota != kind)
				{
					remaining.Add(nodes[i]);
				}
			}
			return remaining;
		}
		
		/// <summary>
		/// A null list leaves results empty. Packages with Co below 3, or with quota Freeware,
		/// oFEXawH0SJ() or iYrXyIOy7n(), produce no node.
		/// </summary>
		internal void BuildFromPackages(List<PackageSpec> packages)
		{
			results.Clear();
			
			if (packages == null)
			{
				return;
			}
			
			for (int i = 0; i < packages.Count; ++i)
			{
				PackageSpec package = packages[i];
				
				if (package.Co < 3)
				{
					continue;
				}
				if (package.Quota == PackageKind.Freeware)
				{
					continue;
				}
				if (package.Quota == PackageKind.oFEXawH0SJ())
				{
					continue;
				}
				if (package.Quota == PackageKind.iYrXyIOy7n())
				{
					continue;
				}
				
				DependencyNode node = new DependencyNode(package);
				results.Add(node);
			}
			
			// Sorts results and moves seats between them. The flags below depend on the 0x20000000
			// bit that this step sets on providers.
			BalanceDependencies(results);
			
			for (int i = 0; i < results.Count; ++i)
			{
				DependencyNode node = results[i];
				
				// Providers get 0x2, and non-Net providers also lose 0x1. Every other node gets
				// 0x1.
				if((node.E0WR7xAwSd & 0x20000000u) != 0 )
				{
					if (node.Quota != PackageKind.Net)
					{
						node.E0WR7xAwSd &= ~0x00000001u;
						node.E0WR7xAwSd |= 0x00000002u;
					}
					else
					{
						node.E0WR7xAwSd |= 0x00000002u;
					}
				}
				else
				{
					node.E0WR7xAwSd |= 0x00000001u;
				}
			}
		}
		
		/// <summary>
		/// The node must carry all requiredMask bits (0 always passes) and none of the blockMask
		/// bits (0 never blocks). If so, clearMask is cleared and the walk continues through
		/// l0VRpXedFu. A node that fails the test stops the walk along that path.
		/// </summary>
		internal void ClearFlagsUpward(DependencyNode node, uint clearMask, uint requiredMask, uint blockMask)
		{
			if ((node.E0WR7xAwSd & requiredMask) != requiredMask)
			{
				return;
			}
			if ((node.E0WR7xAwSd & blockMask) != 0)
			{
				return;
			}
			
			node.E0WR7xAwSd &= ~clearMask;
			
			int index = 0;
			while (index < node.l0VRpXedFu.Count)
			{
				ClearFlagsUpward(node.l0VRpXedFu[index], clearMask, requiredMask, blockMask);
				index++;
			}
		}
		
		/// <summary>
		/// The tests apply to each linked node, not to the starting node, which is never cleared.
		/// The recursion descends only through nodes that pass.
		/// </summary>
		internal void ClearFlagsRecursive(DependencyNode node, uint clearMask, uint requiredMask, uint blockMask)
		{
			for (int i = 0; i < node.pT4RTxdIvT.Count; ++i)
			{
				DependencyNode link = node.pT4RTxdIvT[i];
				bool required = ((link.E0WR7xAwSd & requiredMask) == requiredMask);
				bool free = ((link.E0WR7xAwSd & blockMask) == 0);
				if (required && free)
				{
					link.E0WR7xAwSd &= ~clearMask;
					ClearFlagsRecursive(link, clearMask, requiredMask, blockMask);
				}
			}
		}
		
		/// <summary>
		/// Returns false with no changes when the node has neither 0x400 nor 0x800. In linked mode
		/// the result is true only if the node has links. In unlinked mode it is always true.
		/// </summary>
		internal bool ReleaseNode(DependencyNode node, bool linked)
		{
			bool handled = false;
			
			if ((node.E0WR7xAwSd & 0x00000C00u) == 0)
			{
				return handled;
			}
			
			if (linked)
			{
				node.E0WR7xAwSd |= 0x00001000u;
				
				if (node.pT4RTxdIvT.Count > 0)
				{
					handled = true;
					ApplyExclusion(node, 0x00001800);
				}
			}
			else
			{
				// The second call clears 0x800 only on nodes that have 0x01000000 and neither
				// 0x80000000 nor 0x400.
				ClearFlagsUpward(node, 0x00001000, 0, 0);
				ClearFlagsUpward(node, 0x00000800, 0x01000000, 0x80000400);
				
				// The upward pass skips this node when it carries 0x400, so a provider with
				// 0x01000000 but not 0x80000000 has its 0x800 cleared directly here.
				if ((node.E0WR7xAwSd & 0x20000000u) != 0 &&
					(node.E0WR7xAwSd & 0x01000000u) != 0 &&
					(node.E0WR7xAwSd & 0x80000000u) == 0)
				{
					node.E0WR7xAwSd &= ~0x00000800u;
				}
				
				if ((node.E0WR7xAwSd & 0x01000000u) != 0)
				{
					if ((node.E0WR7xAwSd & 0x80000000u) != 0)
					{
						ClearFlagsRecursive(node, 0x00001800, 0, 0);
					}
					else
					{
						ClearFlagsRecursive(node, 0x00001000, 0x01000000, 0);
						ClearFlagsRecursive(node, 0x00000800, 0x01000000, 0x80000400);
					}
				}
				
				handled = true;
			}
			
			return handled;
		}
		
		/// <summary>
		/// Always returns true. Linked mode sets 0x1000 on the node and passes it on through
		/// TvYRiJot3R. Otherwise 0x1000 is cleared on the node and on every node reachable through
		/// its links.
		/// </summary>
		internal bool IsDirectlyRequired(DependencyNode node, bool linked)
		{
			bool handled = false;
			
			if (linked)
			{
				node.E0WR7xAwSd |= 0x00001000u;
				ApplyFlagsRecursive(node, 0x00001000);
			}
			else
			{
				node.E0WR7xAwSd &= ~0x00001000u;
				ClearFlagsRecursive(node, 0x00001000, 0, 0);
			}
			
			handled = true;
			return handled;
		}
		
		/// <summary>
		/// Uses the exact complement of CollectInactive's test, so for the same packages each one
		/// lands in exactly one of the two lists. Appends only, without clearing nodes first.
		/// </summary>
		internal void CollectActive(List<PackageSpec> packages, List<DependencyNode> nodes)
		{
			for (int i = 0; i < packages.Count; ++i)
			{
				PackageSpec package = packages[i];
				
				if ((package.CSMPjgn2eg == 0) &&
					((package.Ko7P0eAQDD & PackageSpec.AO94IWq84H()) == 0 ))
				{
					nodes.Add(new DependencyNode(package));
				}
			}
		}
		
		internal void CollectInactive(List<PackageSpec> packages, List<DependencyNode> nodes)
		{
			for (int i = 0; i < packages.Count; ++i)
			{
				PackageSpec package = packages[i];
				
				if ((package.CSMPjgn2eg != 0) ||
					((package.Ko7P0eAQDD & PackageSpec.AO94IWq84H()) != 0 ))
				{
					nodes.Add(new DependencyNode(package));
				}
			}
		}

		/// <summary>
		/// The done flags are indexed by position after the sort. Inactive nodes, and nodes for
		/// which s9uRnLmOD1 is false, are finished at once and act as seat providers. Pending nodes
		/// draw seats only from finished providers that gQMRS4rRtI accepts.
		/// </summary>
		internal void BalanceDependencies(List<DependencyNode> nodes)
		{
			bool finished = false;
			bool[] done = new bool[nodes.Count];
			
			DependencyComparer comparer = new DependencyComparer();
			nodes.Sort(comparer);
			
			do
			{
				bool changed = false;
				
				for (int i = 0; i < nodes.Count; ++i)
				{
					DependencyNode node = nodes[i];
					
					if (done[i])
					{
						continue;
					}
					
					if (!node.IsActive())
					{
						done[i] = changed = true;
						continue;
					}
					
					if (!node.s9uRnLmOD1())
					{
						done[i] = changed = true;
						continue;
					}
					
					for (int j = 0; j < nodes.Count && !done[i]; ++j)
					{
						DependencyNode provider = nodes[j];
						
						if (i == j)
						{
							continue;
						}
						
						if (done[j])
						{
							if (provider.gQMRS4rRtI(node))
							{
								provider.l0VRpXedFu.Add(node);
								node.pT4RTxdIvT.Add(provider);
								// Example: Seats 10 with 4 held means 6 are missing. A provider
								// holding 5 gives 5, leaving the node at 9. A second provider
								// holding 3 gives 1, which fills the node and finishes it.
								int missing = node.Seats - node.s0hRArdmuQ;
								int moved = Math.Min(provider.s0hRArdmuQ, missing);
								if (moved > 0)
								{
									node.s0hRArdmuQ += moved;
									node.E0WR7xAwSd |= 0x10000000u;
									provider.s0hRArdmuQ -= moved;
									provider.E0WR7xAwSd |= 0x20000000u;
									changed = true;
									if (node.s0hRArdmuQ == node.Seats)
									{
										done[i] = true;
									}
								}
							}
						}
					}
				}
				
				bool allDone = true;
				for (int i = 0; i < done.Length && allDone; ++i)
				{
					allDone = allDone && done[i];
				}
				
				// The loop ends once every node is done, or after a pass that changed nothing, so
				// nodes that can never be filled do not loop forever.
				finished = allDone || (!allDone && !changed);
			} 
			while (!finished);
		}
		
		/// <summary>
		/// Walks backwards so that RemoveAt skips no node. A node that lacks seats and provides
		/// none is dropped, and its back-reference is removed from each provider. The dropped
		/// node's own link list is left as it was.
		/// </summary>
		internal void RemoveUnfilled(List<DependencyNode> nodes)
		{
			for (int i = nodes.Count - 1; i >= 0; --i)
			{
				DependencyNode node = nodes[i];
				
				if ((node.s0hRArdmuQ < node.Seats) &&
					((node.E0WR7xAwSd & 0x20000000u) == 0))
				{
					for (int j = 0; j < node.pT4RTxdIvT.Count; ++j)
					{
						DependencyNode provider = node.pT4RTxdIvT[j];
						for (int k = provider.l0VRpXedFu.Count - 1; k >= 0; --k)
						{
							if (provider.l0VRpXedFu[k] == node)
							{
								provider.l0VRpXedFu.RemoveAt(k);
							}
						}
					}
					
					nodes.RemoveAt(i);
				}
			}
		}
			
		/// <summary>
		/// A node joins the first group that k5kRMUIF0R accepts and that has the same kind of
		/// expiry: both undated, or both dated. Undated groups always add up seats.
		/// </summary>
		internal void GroupNodes(List<DependencyNode> nodes,
										List<DependencyGroup> groups)
		{
			for (int i = 0; i < nodes.Count; ++i)
			{
				DependencyNode node = nodes[i];
				bool grouped = false;
				
				for (int j = 0; j < groups.Count && !grouped; ++j)
				{
					DependencyGroup group = groups[j];
					
					if (group.k5kRMUIF0R(node))
					{
						if (node.ExpiryDate == DateTime.MinValue)
						{
							if (group.ExpiryDate == DateTime.MinValue)
							{
								group.F02RE6Xqct += node.s0hRArdmuQ;
								group.Seats += node.Seats;
								group.VvZRc9cnYH.Add(node);
								grouped = true;
							}
						}
						else
						{
							if (group.ExpiryDate != DateTime.MinValue)
							{
								// Dated groups keep the latest LastCheck and the earliest
								// ExpiryDate. Revision is LastCheck minus ExpiryDate in whole
								// days, so it is negative when the last check came 30 days before
								// expiry (-30). Seats are added only for Multiple or Net groups.
								group.LastCheck = (group.LastCheck < node.LastCheck) ?
												node.LastCheck : group.LastCheck;
								
								group.ExpiryDate = (group.ExpiryDate > node.ExpiryDate) ?
												node.ExpiryDate : group.ExpiryDate;
												
								group.Revision = group.LastCheck.Subtract(group.ExpiryDate).Days;
									
								if (group.GetQuota() == PackageKind.Multiple ||
									group.GetQuota() == PackageKind.Net)
								{
									group.F02RE6Xqct += node.s0hRArdmuQ;
									group.Seats += node.Seats;
								}
								group.VvZRc9cnYH.Add(node);
								grouped = true;
							}
						}
					}
				}
				
				// No group took the node, so a new group starts from it with the node's own seat
				// count.
				if (grouped == false)
				{
					DependencyGroup group = new DependencyGroup();
					
					group.CopyFrom(node);
					group.F02RE6Xqct = node.s0hRArdmuQ;
					group.VvZRc9cnYH.Add(node);
					groups.Add(group);
				}
			}
		}

		/// <summary>
		/// A null document gives an empty list. A non-null document must be an XmlDocument, because
		/// of the cast. Elements are selected under the root by the XPath in XmlAttributeNames.L.
		/// </summary>
		internal static List<DependencyNode> LoadFromXml(object document, object dateParser)
		{
			List<DependencyNode> nodes = new List<DependencyNode>();

			if (document != null)
			{
				XmlNodeList elements = ((XmlDocument)document).DocumentElement.SelectNodes(XmlAttributeNames.L);
				if (elements != null)
				{
					for (int i = 0; i < elements.Count; ++i)
					{
						DependencyNode node = new DependencyNode();
						ReadNode(elements[i], node, dateParser);
						nodes.Add(node);
					}
				}
			}
			return nodes;
		}

		/// <summary>
		/// Required attributes are read through .Value directly. Because XmlAttributeCollection
		/// returns null for a missing name, a missing required attribute throws
		/// NullReferenceException. Optional attributes fall back to "", -1 or a default.
		/// </summary>
		internal static void ReadNode(object source, object target, object dateParser)
		{
			if (source == null)
			{
				return;
			}

			XmlNode element = (XmlNode)source;
			XmlAttributeCollection attributes = element.Attributes;
			DependencyNode node = (DependencyNode)target;
			int users = -1;

			node.m_Name = attributes[XmlAttributeNames.Name].Value;
			node.Level = ParseInt(attributes[XmlAttributeNames.ID].Value);
			node.Hits = ParseInt(attributes[XmlAttributeNames.MV].Value);
			node.Misses = ParseInt(attributes[XmlAttributeNames.SV].Value);
			node.Flags = ParseInt(attributes[XmlAttributeNames.BID].Value);
			node.Offset = ParseInt(attributes[XmlAttributeNames.BMV].Value);
			node.Seed = ParseInt(attributes[XmlAttributeNames.BSV].Value);
			node.SetOwner(attributes[XmlAttributeNames.LN].Value);
			node.Quota = ParseInt(attributes[XmlAttributeNames.TypeID].Value);
			node.Bi6R8STq9R = attributes[XmlAttributeNames.Msg].Value;
			node.Revision = ParseInt(attributes[XmlAttributeNames.DaysRem].Value);
			node.DaysCount = ParseInt(attributes[XmlAttributeNames.Days].Value);
			node.DateText = attributes[XmlAttributeNames.Date].Value;
			node.Signature = (attributes[XmlAttributeNames.A733tNvcMn()] != null) ?
									attributes[XmlAttributeNames.A733tNvcMn()].Value : "";

			if (attributes[XmlAttributeNames.User] != null)
			{
				users = ParseInt(attributes[XmlAttributeNames.User].Value);
			}

			// Seats come from LicUsers, then from User, and -1 if both are absent.
			if (attributes[XmlAttributeNames.LicUsers] != null)
			{
				node.Seats = ParseInt(attributes[XmlAttributeNames.LicUsers].Value);
			}
			else
			{
				node.Seats = users;
			}

			// TierCode and y0IRvwUWre use int.Parse, so unlike ParseInt they throw on non-numeric
			// text.
			node.TierCode = attributes[XmlAttributeNames.RT].Value.Length > 0 ?
				int.Parse(attributes[XmlAttributeNames.RT].Value) : 0;

			node.y0IRvwUWre = int.Parse((attributes[XmlAttributeNames.ErrFlag] != null) ?
									attributes[XmlAttributeNames.ErrFlag].Value : TokenStore.ResourceStrings.llb1oBoAR7(1628));
			
			node.oQbR1JYaNS = (attributes[XmlAttributeNames.X7P3fJaI2c()] != null) ?
								  attributes[XmlAttributeNames.X7P3fJaI2c()].Value : "";

			// Each child element becomes a DependencyNode holding only Level, Hits and Misses.
			if (element.ChildNodes != null)
			{
				for (int i = 0; i < element.ChildNodes.Count; ++i)
				{
					XmlNode childElement = element.ChildNodes[i];
					DependencyNode child = new DependencyNode();

					child.Level = ParseInt(childElement.Attributes[XmlAttributeNames.ID].Value);
					child.Hits = ParseInt(childElement.Attributes[XmlAttributeNames.MV].Value);
					child.Misses = ParseInt(childElement.Attributes[XmlAttributeNames.SV].Value);

					node.lGmRBTbTco.Add(child);
				}
			}

			// Dates are parsed only when both attributes are present. Otherwise ExpiryDate and
			// LastCheck keep their defaults.
			if (attributes[XmlAttributeNames.faW3FpOPf5()] != null &&
				attributes[XmlAttributeNames.Skg3kb6DM8()] != null)
			{
				DateParser dates = (DateParser)dateParser;
				node.ExpiryDate = dates.mU40a4XYwA(attributes[XmlAttributeNames.faW3FpOPf5()].Value);
				node.LastCheck = dates.mU40a4XYwA(attributes[XmlAttributeNames.Skg3kb6DM8()].Value);
			}
		}

		/// <summary>
		/// Returns 0 for null, empty, non-numeric text, or text equal to the TokenStore string for
		/// id 2008. The value must be a string, because of the cast. "42" gives 42 and "abc" gives
		/// 0.
		/// </summary>
		internal static int ParseInt(object value)
		{
			int result = 0;
			string text = (string)value;

			if (text != null && text.Length > 0 &&
				!text.Equals(TokenStore.ResourceStrings.llb1oBoAR7(2008)))
			{
				int parsed;
				if (int.TryParse(text, out parsed))
				{
					result = parsed;
				}
			}
			return result;
		}

		internal class DependencyComparer : IComparer<DependencyNode>
		{
			internal DependencyComparer()
			{
			}

			/// <summary>
			/// Orders nodes by Level ascending, then by version ascending, then nodes with bit
			/// 0x00100000 first, then non-zero Flags first, then larger Seats first. For equal
			/// Level, 302 against 310 gives -8, which is returned as -1.
			/// </summary>
			public int Compare(DependencyNode first, DependencyNode second)
			{
				int result = first.Level - second.Level;

				if (result == 0)
				{
					result = (100 * first.Hits + first.Misses) - (100 * second.Hits + second.Misses);
				}

				if (result == 0)
				{
					int firstPinned = ((first.E0WR7xAwSd & 0x00100000u) != 0) ? 1 : 0;
					int secondPinned = ((second.E0WR7xAwSd & 0x00100000u) != 0) ? 1 : 0;
					result = secondPinned - firstPinned;
				}

				if (result == 0)
				{
					int firstChained = (first.Flags == 0) ? 0 : 1;
					int secondChained = (second.Flags == 0) ? 0 : 1;
					result = secondChained - firstChained;
				}

				if (result == 0)
				{
					result = second.Seats - first.Seats;
				}

				if (result < 0)
				{
					return -1;
				}
				if (result > 0)
				{
					return 1;
				}
				return 0;
			}
		}
	}
}
