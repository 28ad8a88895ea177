/*
 * Holds an ordered list of SchemaNode objects and answers queries over it; each aggregate method
 * walks the list, asks every node for its own items or names, and concatenates the non-null
 * results. LoadChildren fills the list from a report source, and FindNode and ParseNode select one
 * node by kind and name, ParseNode taking both from XML attributes. The logger, owner and options
 * fields are shared: they are passed into every node LoadChildren builds, and the logging methods
 * skip their trace call when logger is null. ApplyDateRules rewrites flag bits on items returned
 * by a RangeQuery.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using DateTimeParsing;

namespace Schema
{
    internal class NodeRegistry : INodeRegistry
    {
        /// <summary>
        /// Never created here, so it must be assigned before any method runs. Order matters:
        /// FindNode and FindEntry return the earliest match.
        /// </summary>
        internal List<SchemaNode> Nodes;
        private object logger;
        private object owner;
        private object options;
        private int counter;

        /// <summary>
        /// Delegates to FindEntry and gives null when no node recognises the key.
        /// </summary>
        NodeEntry INodeRegistry.YmjxSt2acU(string key)
        {
            return FindEntry(key);
        }

        internal void SetAllEnabled(bool enabled)
        {
            // Every node receives the same flag, with no early exit.
            foreach (SchemaNode node in Nodes)
            {
                node.AVfxNtQLYE(enabled);
            }
        }

        internal void ResetNodes()
        {
            // The list is cleared whether or not a logger exists; only the trace call depends on
            // it.
            Nodes.Clear();

            if (logger == null)
            {
                return;
            }

            ((ILogger)logger).fSVT4rmcHa(101001, "");
        }

        internal void AddNode(SchemaNode node)
        {
            // Duplicates are allowed; the same node added twice is visited twice by every query.
            Nodes.Add(node);

            if (logger == null)
            {
                return;
            }

            ((ILogger)logger).fSVT4rmcHa(101002, "");
        }

        /// <summary>
        /// Nodes returning null are skipped, so the result is a fresh list, empty when no node
        /// contributes.
        /// </summary>
        internal List<ErrorInfo> GetItemsByDate(DateTime date)
        {
            ((ILogger)logger)?.fSVT4rmcHa(101003, "");

            List<ErrorInfo> items = new List<ErrorInfo>();

            foreach (SchemaNode node in Nodes)
            {
                List<ErrorInfo> nodeItems = node.iFpxlAj0W8(date);
                if (nodeItems != null)
                {
                    items.AddRange(nodeItems);
                }
            }
            return items;
        }

        internal bool HasValidNodes()
        {
            bool result = false;

            foreach (SchemaNode node in Nodes)
            {
                // The |= operator does not short-circuit, so eE6YRyooJA runs on every node even
                // after one returns true; an empty list yields false.
                result |= node.eE6YRyooJA();
            }

            return result;
        }

        internal SchemaNode FindNode(SchemaNode.NodeKind kind, string name)
        {
            if (logger != null)
            {
                ((ILogger)logger).fSVT4rmcHa(101005, "");
            }

            SchemaNode result = null;

            // For Default the name is ignored and the first Default node wins. For Path an empty
            // name matches the first Path node, otherwise names must be equal (ordinal,
            // case-sensitive). Any other kind returns null. With Path nodes named "a" then "b",
            // name "b" returns the second and an empty name the first.
            bool isDefault = (kind == SchemaNode.NodeKind.Default);

            if (isDefault)
            {
                for (int i = 0; i < Nodes.Count; i++)
                {
                    if (Nodes[i].Y7VY3NsbOt() == kind)
                    {
                        return Nodes[i];
                    }
                }

                return null;
            }
            else
            {
                bool isPath = (kind == SchemaNode.NodeKind.Path);

                if (isPath)
                {
                    for (int i = 0; i < Nodes.Count; i++)
                    {
                        bool matchesKind = (Nodes[i].Y7VY3NsbOt() == SchemaNode.NodeKind.Path);

                        if (matchesKind)
                        {
                            SchemaNode candidate = Nodes[i];
                            // A null name is not empty, so it falls to the comparison below and
                            // matches only a node whose name is null.
                            bool anyName = (name == "");

                            if (anyName)
                            {
                                result = candidate;
                                break;
                            }
                            else
                            {
                                string candidateName = candidate.nbHTL2twZo();
                                bool sameName = (name == candidateName);

                                if (sameName)
                                {
                                    result = candidate;
                                    break;
                                }
                            }
                        }
                    }

                    return result;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Reads the FPS attribute of the element selected by AppConfig.Licences. A missing FPS
        /// value or the DPaIRiFG07 value selects the Default node. The eaoIMOBKY5 value selects the
        /// Path node named by the FP attribute. Any other value, a missing FP or a missing element
        /// gives null, and any exception is swallowed, also giving null.
        /// </summary>
        internal SchemaNode ParseNode(XmlNode xmlNode)
        {
            if (logger != null)
            {
                ((ILogger)logger).fSVT4rmcHa(101006, "");
            }

            SchemaNode result = null;

            try
            {
                XmlNode licences = xmlNode.SelectSingleNode((string)AppConfig.Licences);

                if (licences != null)
                {
                    XmlNode typeAttribute = licences.Attributes[(string)XmlNames.FPS];

                    if (typeAttribute == null || typeAttribute.Value == null)
                    {
                        result = FindNode(SchemaNode.NodeKind.Default, "");
                    }
                    else
                    {
                        string type = typeAttribute.Value;

                        // Equals here is an ordinal, case-sensitive comparison.
                        if (type.Equals((string)KeyProvider.DPaIRiFG07()))
                        {
                            result = FindNode(SchemaNode.NodeKind.Default, "");
                        }
                        else if (type.Equals((string)KeyProvider.eaoIMOBKY5()))
                        {
                            XmlNode pathAttribute = licences.Attributes[(string)XmlNames.FP];

                            if (pathAttribute != null && pathAttribute.Value != null)
                            {
                                result = FindNode(SchemaNode.NodeKind.Path, pathAttribute.Value);
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// Appends to the existing list rather than replacing it. A null entry list returns before
        /// logging, and every node built receives the same parent, owner, options and level.
        /// </summary>
        internal void LoadChildren(ParentContext parent, IReportSource source, int level)
        {
            List<DongleEntry> entries = source.XrTTxqxMLc();

            bool hasEntries = (entries != null);

            if (!hasEntries)
            {
                return;
            }

            if (logger != null)
            {
                ((ILogger)logger).fSVT4rmcHa(101007, "");
            }

            for (int i = 0; i < entries.Count; i++)
            {
                string text = (string)entries[i].lcfTJk2on1();

                bool hasText;
                // A null text is treated like an empty one, so that entry becomes an ElementNode.
                if ((object)text != null)
                {
                    hasText = text.Length > 0;
                }
                else
                {
                    hasText = false;
                }

                if (hasText)
                {
                    Nodes.Add(new AttributeNode((ILogger)logger, entries[i], parent, (ConfigOwner)owner, (IOptions)options, level));
                }
                else
                {
                    Nodes.Add(new ElementNode((ILogger)logger, entries[i], parent, (ConfigOwner)owner, (IOptions)options, level));
                }
            }
        }

        /// <summary>
        /// Same concatenation pattern as GetItemsByDate, using each node's uqjxaP2doU.
        /// </summary>
        internal List<ErrorInfo> GetAllItems()
        {
            List<ErrorInfo> items = new List<ErrorInfo>();

            foreach (SchemaNode node in Nodes)
            {
                List<ErrorInfo> nodeItems = node.uqjxaP2doU();
                if (nodeItems != null)
                {
                    items.AddRange(nodeItems);
                }
            }
            return items;
        }

        /// <summary>
        /// The name is passed unchanged to every node; filtering happens inside deBxjrs424.
        /// </summary>
        internal List<ErrorInfo> GetItemsByName(string name)
        {
            List<ErrorInfo> items = new List<ErrorInfo>();

            foreach (SchemaNode node in Nodes)
            {
                List<ErrorInfo> nodeItems = node.deBxjrs424(name);
                if (nodeItems != null)
                {
                    items.AddRange(nodeItems);
                }
            }
            return items;
        }

        /// <summary>
        /// Names are concatenated without removing duplicates across nodes.
        /// </summary>
        internal List<string> GetAllNames()
        {
            List<string> names = new List<string>();

            foreach (SchemaNode node in Nodes)
            {
                List<string> nodeNames = node.hcSxd2i332();
                if (nodeNames != null)
                {
                    names.AddRange(nodeNames);
                }
            }
            return names;
        }

        private NodeEntry FindEntry(string key)
        {
            NodeEntry entry = null;

            // The loop condition stops at the first node whose z2sY9grhtY returns non-null, and
            // that node itself, not the match, is returned.
            for (int i = 0; i < Nodes.Count && entry == null; i++)
            {
                ErrorInfo match = (ErrorInfo)Nodes[i].z2sY9grhtY(key);

                bool found = (match != null);

                if (found)
                {
                    entry = Nodes[i];
                }
            }

            return entry;
        }

        /// <summary>
        /// Queries from offset 0 for count items and mutates those items in place before returning
        /// the same list; the loop expects a non-null list.
        /// </summary>
        internal List<ErrorInfo> ApplyDateRules(string key, int count, DateRange range)
        {
            List<ErrorInfo> items = null;
            DateTextConverter converter = new DateTextConverter();
            RangeQuery query = new RangeQuery((ILogger)logger);
            items = query.RSVTwqnfMU(key, 0, count, range);

            for (int i = 0; i < items.Count; i++)
            {
                ErrorInfo item = items[i];

                // Only items of this rule kind are checked against a time window; every other item
                // just has the two bits cleared.
                if (item.sY5gt3xTN5 == DateRuleKind.SyuT9AaK51())
                {
                    DateTime start = converter.ParseWithSlashFormat(item.Date);
                    // Worked case: a start date D with Days 30 gives end D+30. At D+30 the item is
                    // still inside the window because of <=, and from D+31 on it is outside.
                    DateTime end = start.AddDays(item.Days);

                    if (DateTime.Now <= end)
                    {
                        // Clears only the two named bits and keeps the rest, so a mask holding
                        // those two plus a third bit ends up with the third bit alone.
                        item.mCH5s7HNtj &= ~(ErrorInfo.EgkxeQ2C74() | ErrorInfo.qw8xXCnKGo());
                    }
                    else
                    {
                        // Assignment replaces the whole mask, dropping any other bits the item
                        // carried.
                        item.mCH5s7HNtj = ErrorInfo.EgkxeQ2C74() | ErrorInfo.y0gxHVXAre();
                    }
                }
                else
                {
                    item.mCH5s7HNtj &= ~(ErrorInfo.EgkxeQ2C74() | ErrorInfo.qw8xXCnKGo());
                }
            }
            return items;
        }

        internal void RemoveStaleFile()
        {
            try
            {
                // The owner's path is fetched twice, once to test and once to delete. Any failure,
                // including a null or mistyped owner, is silently ignored.
                bool exists = File.Exists((string)((ConfigOwner)owner).Vj1xMfGN0E());

                if (exists)
                {
                    File.Delete((string)((ConfigOwner)owner).Vj1xMfGN0E());
                }
            }
            catch
            {
            }
        }
    }
}
