/*
 * Keeps a list of entries, giving each one a back-reference to this collection as it is added or
 * inserted. It also holds a selected index, which starts at -1, and a state value, and it can
 * report whether any entry carries a given flag bit.
 */
using System;
using System.Linq;
using LJye234qyJhrChTOQcN;
using tPdQWISsKe93MVWpm5;

namespace EntryCollections
{
    internal partial class EntryCollection : vMa7DX407RH0eIj2DWc.ListBase
    {
        internal EntryCollection()
        {
            // Starts at -1, which is below any valid list index.
            selectedIndex = -1;
            state = EntryCollection.EntryState.Normal;
        }

        internal void AddEntry(ListEntry entry)
        {
            entry.xVa4DdGcYW = this;
            QE6qImSBuG.Add((EntryItem)entry);
        }

        internal void InsertEntry(int index, ListEntry entry)
        {
            entry.xVa4DdGcYW = this;
            QE6qImSBuG.Insert(index, (EntryItem)entry);
        }

        internal bool HasUnflaggedEntries()
        {
            bool found = false;
            int index = 0;
            while (index < QE6qImSBuG.Count)
            {
                // Stops at the first entry with the 134217728u bit set and returns true, so an
                // empty list returns false.
                found = (QE6qImSBuG[index].rotVJl9ab2 & 134217728u) != 0;
                index++;
                if (found)
                {
                    break;
                }
            }
            return found;
        }

        internal int selectedIndex;

        internal EntryCollection.EntryState state;
    }
}
