/*
 * Updates MessageNode records in place, through their index state bits, slot bits, limit, dayCount
 * and renewal date. ResetItems and UpdateDueDates either put a node into the initial state plus a
 * flag, or work out the days left from its dates and copy that result onto its children.
 * LinkChains takes nodes whose index is exactly the initial state, plus their children, and tries
 * to clear that state by linking each node to a matching node in the set. FlagOverlaps and
 * FlagDuplicates set the OneValue slot bit on index-0 nodes that another index-0 node supersedes.
 * No method adds entries to the given list or removes any.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Scheduling
{
    class Scheduler
    {
        /// <summary>
        /// Puts every node back to the initial state with the sixteen flag, and clears its limit
        /// and day count; the order of the loop has no effect on the result.
        /// </summary>
        internal void ResetItems( List<App.Records.MessageNode> items )
        {
            for ( int i = items.Count - 1; i >= 0; i-- )
            {

                App.Records.MessageNode dto = items[i];
                dto.index = ( App.Records.MessageNode.GetInitialState ( ) | App.Records.MessageNode.GetSixteenFlag ( ) );
                dto.SetLimit ( 0 );
                dto.dayCount = 0;

            }

        }

        /// <summary>
        /// Only nodes whose index equals the initial state, with nothing else set, start a chain;
        /// their children are added whatever their own state is, so a child that is also listed at
        /// top level can appear twice.
        /// </summary>
        internal void LinkChains( List<App.Records.MessageNode> items )
        {

            //Sadece hata olanları ve bağlı olanları alıyoruz
            List<App.Records.MessageNode> errorList = new List<App.Records.MessageNode> ( );
            for ( int i = 0; i < items.Count; i++ )
            {
                App.Records.MessageNode item = items[i];
                if ( item.index == App.Records.MessageNode.GetInitialState ( ) )
                {
                    errorList.Add ( item );
                    for ( int j = 0; j < item.children.Count; j++ )
                    {
                        errorList.Add ( item.children[j] );
                    }
                }
            }

            // visited[j] is true while entry j can still be picked as the next link; it is reset
            // for each starting node.
            bool[] visited = new bool[errorList.Count];
            for ( int i = 0; i < errorList.Count; i++ )
            {
                App.Records.MessageNode pc_1 = errorList[i];
                // A starting node with no positive quota skips the search and simply has its
                // initial-state bit cleared.
                if ( pc_1.GetQuota ( ) > 0 )
                {
                    for ( int k_1 = 0; k_1 < errorList.Count; k_1++ )
                        visited[k_1] = true;
                    // The search starts from the start node's quota, build, seats and month, and
                    // the start node itself is excluded.
                    bool finished = false;
                    int min = pc_1.GetQuota ( );
                    int minError = pc_1.GetBuild ( );
                    int minNode = pc_1.GetSeats ( );
                    int minHardDisk = pc_1.month;
                    visited[i] = false;
                    // Each pass picks at most one candidate. A candidate with positive quota
                    // becomes the new minimum and is excluded, and a candidate without quota ends
                    // the chain. Each pass either excludes an entry or ends the loop, so the loop
                    // always stops.
                    while ( !finished )
                    {
                        bool mininmumlInArray = false;
                        for ( int j = 0; j < errorList.Count; j++ )
                        {
                            if ( mininmumlInArray == false )
                            {
                                App.Records.MessageNode pc_2 = errorList[j];
                                if ( visited[j] )
                                {
                                    // The candidate's level must equal the current seats value,
                                    // and its month must match the start node's month.
                                    if ( pc_2.GetLevel ( ) == minNode && pc_2.month == minHardDisk )
                                    {

                                        // Rank and tier are folded into one key, for example rank
                                        // 3 with tier 7 gives 307. The candidate's key must lie
                                        // between 100*min+minError and the start node's own key,
                                        // both ends included.
                                        if ( 100 * pc_2.GetRank ( ) + pc_2.GetTier ( ) <= 100 * pc_1.GetRank ( ) + pc_1.GetTier ( ) &&
                                             !( 100 * min + minError > 100 * pc_2.GetRank ( ) + pc_2.GetTier ( ) ) )
                                        {
                                            mininmumlInArray = true;
                                            pc_2.SetDirty ( false );
                                            if ( pc_2.GetQuota ( ) > 0 )
                                            {
                                                min = pc_2.GetQuota ( );
                                                minError = pc_2.GetBuild ( );
                                                minNode = pc_2.GetSeats ( );
                                                visited[j] = false;
                                            }
                                            else
                                            {
                                                // Clearing the initial-state bit and storing the
                                                // candidate in payload links the start node to that
                                                // node, and the check below then ends the loop.
                                                pc_1.index = pc_1.index & ~( App.Records.MessageNode.GetInitialState ( ) );
                                                pc_1.payload = pc_2;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // The loop also ends after a pass with no candidate, and then the start
                        // node keeps its initial state.
                        finished = ( ( pc_1.index & App.Records.MessageNode.GetInitialState ( ) ) <= 0 || mininmumlInArray == false );
                    }
                }
                else
                {
                    pc_1.index = ( pc_1.index & ~App.Records.MessageNode.GetInitialState ( ) );
                }
            }

        }


        /// <summary>
        /// Items are either reset, because checkTime is more than 26 hours before referenceTime, or
        /// marked expired with the thirty-two flag, or given a limit of remaining days. Each node's
        /// result is then copied to its children.
        /// </summary>
        internal void UpdateDueDates( List<App.Records.MessageNode> items, DateTime checkTime, DateTime referenceTime )
        {
            for ( int i = items.Count - 1; i >= 0; i-- )
            {
                App.Records.MessageNode dto = items[i];
                if ( dto.month == Kinds.EntryKind.PXn1ImlpXq ( ) )
                {
                    if ( checkTime < referenceTime.AddHours ( -26.0 ) )
                    {
                        dto.index = ( App.Records.MessageNode.GetInitialState ( ) | App.Records.MessageNode.GetSixteenFlag ( ) );
                        dto.SetLimit ( 0 );
                        dto.dayCount = 0;
                    }
                    else
                    {
                        DateTimeParsing.DateParser util = new DateTimeParsing.DateParser ( );
                        // Due date = parsed Date + 1 + Days. For example, a parsed Monday with
                        // Days 7 is due eight days later; if checkTime is 3.5 days before that,
                        // span.Days is 3, and the limit becomes the smaller of that and Days.
                        DateTime weekFirstDay = util.ParseWithCustomFormat ( dto.Date );
                        DateTime dtoRctDueDate = weekFirstDay.AddDays ( 1 + dto.Days );
                        dto.renewalDate = dtoRctDueDate;
                        if ( checkTime > dtoRctDueDate )
                        {
                            dto.index = ( App.Records.MessageNode.GetInitialState ( ) | App.Records.MessageNode.GetThirtyTwoFlag ( ) );
                            dto.Message = ResourceNamespace.Messages.J6vYgcTtRQ ( );
                        }
                        else
                        {
                            // The TwoValue bit is set only on nodes that do not already have the
                            // OneValue bit.
                            if ( ( dto.slot & App.Records.MessageNode.GetOneValue ( ) ) == 0 )
                            {
                                dto.slot |= App.Records.MessageNode.GetTwoValue ( );
                            }
                            TimeSpan span = dtoRctDueDate.Subtract ( checkTime );
                            dto.SetLimit ( span.Days > dto.Days ? dto.Days : span.Days );
                        }
                    }
                }
                else
                {
                    // Other kinds are processed only when an end date is set; nodes without one
                    // keep their state but still pass it on to their children below.
                    if ( dto.GetEndDate ( ) != DateTime.MinValue )
                    {
                        if ( checkTime < referenceTime.AddHours ( -26.0 ) )
                        {
                            dto.index = ( App.Records.MessageNode.GetInitialState ( ) | App.Records.MessageNode.GetSixteenFlag ( ) );
                            // This branch leaves dayCount as it is, while the reset above also
                            // sets it to zero.
                            dto.SetLimit ( 0 );
                        }
                        else
                        {
                            // One grace day: renewal is the day after the end date, and the node
                            // expires only once checkTime is past that.
                            dto.renewalDate = dto.GetEndDate ( ).AddDays ( 1.0 );
                            if ( dto.renewalDate < checkTime )
                            {
                                dto.index = ( App.Records.MessageNode.GetInitialState ( ) | App.Records.MessageNode.GetThirtyTwoFlag ( ) );
                                dto.Message = ResourceNamespace.Messages.hFtO0cZSWj ( );
                            }
                            else
                            {
                                if ( ( dto.slot & App.Records.MessageNode.GetOneValue ( ) ) == 0 )
                                {
                                    dto.slot |= App.Records.MessageNode.GetTwoValue ( );
                                }
                                TimeSpan span2 = dto.GetEndDate ( ).Subtract ( checkTime );
                                // Days truncates toward zero, so during the grace day the limit is
                                // usually 0.
                                dto.SetLimit ( span2.Days );
                            }
                        }

                    }
                }

                // Children get the parent's Days, limit, slot and index after the parent has been
                // updated, whichever branch ran.
                for ( int j = 0; j < dto.children.Count; j++ )
                {
                    App.Records.MessageNode childDto = dto.children[j];
                    childDto.Days = dto.Days;
                    childDto.SetLimit ( dto.GetLimit ( ) );
                    childDto.slot = dto.slot;
                    childDto.index = dto.index;
                }
            }
        }

        /// <summary>
        /// Looks only at index-0 nodes, scanning in reverse order. A node marked with OneValue no
        /// longer counts as "other", so marks set earlier in the pass change what later nodes are
        /// compared with.
        /// </summary>
        internal void FlagOverlaps( List<App.Records.MessageNode> items )
        {
            DateTime now = DateTime.Now;
            //Tamam olanlar içinde, hataları bulalım

            List<App.Records.MessageNode> list = items;
            for ( int i = list.Count - 1; i >= 0; i-- )
            {
                App.Records.MessageNode dto = list[i];
                if ( dto.index == 0 )
                {
                    foreach ( App.Records.MessageNode otherDTO in list )
                        if ( otherDTO != dto && otherDTO.index == 0 && ( otherDTO.slot & App.Records.MessageNode.GetOneValue ( ) ) == 0 )
                        {
                            // For this kind, the node is marked if another node has not started or
                            // ends no earlier than it does, and has equivalent children. There is
                            // no break here, so the scan goes on.
                            if ( dto.month == Kinds.EntryKind.PXn1ImlpXq ( ) )
                            {
                                if ( otherDTO.month == Kinds.EntryKind.Net || otherDTO.month == Kinds.EntryKind.Multiple )
                                {
                                    continue; //Network, Multiple in hardisk durumu olmadığı için gördürmüyoruz. 21.11.2014
                                }
                                if ( otherDTO.GetStartDate ( ) == DateTime.MinValue || otherDTO.GetEndDate ( ) >= dto.GetEndDate ( ) )
                                {
                                    if ( otherDTO.HasEquivalentChildren ( dto ) )
                                    {
                                        dto.slot |= App.Records.MessageNode.GetOneValue ( );
                                    }
                                }
                            }
                            else if ( dto.month == Kinds.EntryKind.Single ) //Aynı yedeklemeden yeni tarihli varsa ack'le
                            {
                                if ( otherDTO.month == Kinds.EntryKind.Single )
                                {
                                    // Both nodes started: the one that ends sooner is marked, but
                                    // only once the other's start time has been reached.
                                    if ( otherDTO.GetStartDate ( ) != DateTime.MinValue && dto.GetStartDate ( ) != DateTime.MinValue )
                                    {
                                        if ( dto.endDate < otherDTO.endDate && now >= otherDTO.startDate )
                                        {
                                            if ( otherDTO.HasEquivalentChildren ( dto ) ) //Daha eski yedekleme ACK lenir
                                            {
                                                dto.slot |= App.Records.MessageNode.GetOneValue ( );
                                                break;
                                            }
                                        }
                                    }
                                    else if ( otherDTO.GetStartDate ( ) != DateTime.MinValue && dto.GetStartDate ( ) == DateTime.MinValue ) //Çalışmayan yedeklemeye, başlamış olanı dahil etmeyelim
                                    {
                                        if ( otherDTO.HasEquivalentChildren ( dto ) )
                                        {
                                            dto.slot |= App.Records.MessageNode.GetOneValue ( );
                                            break;
                                        }
                                    }
                                    else if ( otherDTO.GetStartDate ( ) == DateTime.MinValue && dto.GetStartDate ( ) != DateTime.MinValue )
                                    {
                                        if ( dto.HasEquivalentChildren ( otherDTO ) )
                                        {
                                            otherDTO.slot |= App.Records.MessageNode.GetOneValue ( );
                                            break;
                                        }
                                    }

                                }
                            }
                        }
                }
            }
        }

        /// <summary>
        /// Like FlagOverlaps, but a match always marks dto itself and stops its scan. When only the
        /// other node has started, or neither has, this method marks nothing, and a not-started
        /// other node leads to marking dto rather than the other node.
        /// </summary>
        internal void FlagDuplicates( List<App.Records.MessageNode> items )
        {
            DateTime now = DateTime.Now;
            //Tamam olanlar içinde, hataları bulalım

            List<App.Records.MessageNode> list = items;
            for ( int i = list.Count - 1; i >= 0; i-- )
            {
                App.Records.MessageNode dto = list[i];
                if ( dto.index == 0 ) //dto si tamam olarak gözükürken
                {
                    foreach ( App.Records.MessageNode otherDTO in list )
                        if ( otherDTO != dto && otherDTO.index == 0 && ( otherDTO.slot & App.Records.MessageNode.GetOneValue ( ) ) == 0 )
                        {
                            bool ack = false;
                            // As in FlagOverlaps, another node of the Net or Multiple kind is
                            // never compared with this kind.
                            if ( dto.month == Kinds.EntryKind.PXn1ImlpXq ( ) )
                            {
                                if ( otherDTO.month == Kinds.EntryKind.Net || otherDTO.month == Kinds.EntryKind.Multiple )
                                {
                                    continue; //Network, Multiple in hardisk durumu olmadığı için gördürmüyoruz. 21.11.2014
                                }
                                if ( otherDTO.GetStartDate ( ) == DateTime.MinValue || otherDTO.GetEndDate ( ) >= dto.GetEndDate ( ) )
                                {
                                    ack = true;
                                }
                            }
                            else if ( dto.month == Kinds.EntryKind.Single ) //Aynı yedeklemeden yeni tarihli varsa ack'le
                            {
                                if ( otherDTO.month == Kinds.EntryKind.Single )
                                {
                                    if ( otherDTO.GetStartDate ( ) != DateTime.MinValue )
                                    {
                                        if ( dto.GetStartDate ( ) != DateTime.MinValue )
                                        {
                                            if ( dto.endDate < otherDTO.endDate && now >= otherDTO.startDate ) //Daha eski yedekleme ACK lenir
                                                ack = true;
                                        }
                                        else
                                            continue;
                                    }
                                    else
                                    {
                                        if ( dto.GetStartDate ( ) != DateTime.MinValue )
                                            ack = true;
                                        else
                                            continue;
                                    }


                                }
                            }
                            // An ack decision alone is not enough; the other node must also have
                            // children equivalent to dto's before the mark is set.
                            if ( ack )
                            {
                                if ( otherDTO.HasEquivalentChildren ( dto ) )
                                {
                                    dto.slot |= App.Records.MessageNode.GetOneValue ( );
                                    break;
                                }

                            }
                        }
                }
            }
        }

    }
}
