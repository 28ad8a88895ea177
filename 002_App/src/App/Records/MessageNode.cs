/*
 * A node in a tree of records built on LicenseInfo, holding text fields, a child list and rules
 * for matching a node and its direct children. EvaluateRule picks the rule by whether the
 * inherited startDate has been set. If it has, a node matches when its level equals the requested
 * value. If it has not, the node defers to the inherited MeetsThreshold. HasEquivalentChildren
 * compares two nodes with IsHeavierThan, using level and a score of 100 × rank + tier. The static
 * helpers cast their object arguments, so a wrong type throws InvalidCastException, and children
 * must be non-null before any matching runs.
 */
using System;
using System.Collections.Generic;

namespace App.Records;

using Licensing5;

internal class MessageNode : LicenseInfo
{
    private bool dirty;

    /// <summary>
    /// The text fields are held as object and cast to string on read, so a non-string value makes
    /// the getter throw.
    /// </summary>
    private object message;

    private object label;

    private object react;

    private int priority;

    private object fingerprint;

    private object tag;

    private object note;

    internal int slot;

    private bool active;

    internal int index;

    internal object payload;

    internal List<MessageNode> children;

    internal object rawValue;

    internal object errorSource;

    internal string React
    {
        get
        {
            return (string)react;
        }
    }

    internal int Priority
    {
        get
        {
            return priority;
        }
        set
        {
            priority = value;
        }
    }

    internal string Fingerprint
    {
        get
        {
            return (string)fingerprint;
        }
        set
        {
            fingerprint = value;
        }
    }

    internal string Message
    {
        get
        {
            return (string)message;
        }
        set
        {
            message = value;
        }
    }

    internal string GetLabel()
    {
        return (string)label;
    }

    internal void SetLabel2(string value)
    {
        label = value;
    }

    internal string GetTag()
    {
        return (string)tag;
    }

    internal void SetTag(string value)
    {
        tag = value;
    }

    internal bool IsActive()
    {
        return active;
    }

    internal void SetActive(bool value)
    {
        active = value;
    }

    internal string GetNote()
    {
        return (string)note;
    }

    internal void SetNote(string value)
    {
        note = value;
    }

    internal string GetRawValue()
    {
        return (string)rawValue;
    }

    /// <summary>
    /// This writes rawValue, the field GetRawValue reads, not the field behind Fingerprint.
    /// </summary>
    internal void SetFingerprintValue(string value)
    {
        rawValue = value;
    }

    internal string GetErrorSource()
    {
        return (string)errorSource;
    }

    /// <summary>
    /// Returns the inherited start date.
    /// </summary>
    internal DateTime GetLastUpdate()
    {
        return GetStartDate();
    }

    internal void SetDirty(bool value)
    {
        dirty = value;
    }

    /// <summary>
    /// A startDate other than DateTime.MinValue counts as set. A set date routes to level matching,
    /// and an unset one routes to MeetsThreshold.
    /// </summary>
    internal bool EvaluateRule(int rt, int colors, int type)
    {
        bool result;
        if (DateDiffers(startDate, DateTime.MinValue))
        {
            result = MatchAnyChild(rt, colors, type);
        }
        else
        {
            result = ScanChildrenRule(rt, colors, type);
        }
        return result;
    }

    internal bool MatchAnyChild(int rt, int colors, int type)
    {
        // This node is checked first, then each direct child, stopping at the first match.
        // MatchChildAt calls MatchesKey, so grandchildren are never reached.
        bool flag = MatchesKey(rt, colors, type);
        if (!flag)
        {
            for (int i = 0; i < children.Count && !flag; i++)
            {
                flag = MatchChildAt(children[i], rt, colors, type);
            }
        }
        return flag;
    }

    internal bool MatchesKey(int rt, int colors, int type)
    {
        // Only rt is compared; colors and type are ignored.
        return rt == GetLevel();
    }

    internal bool IsHeavierThan(MessageNode rt)
    {
        // Both nodes must have the same level before their scores are compared.
        if (GetLevel() != GetBaseKey(rt))
        {
            return false;
        }
        // Rank is weighted by 100 before tier is added. For example, rank 3 with tier 5 scores
        // 305, which passes against 304 and fails against 306.
        if (100 * GetRank() + GetTier() < 100 * GetBaseWeight(rt) + GetBaseBonus(rt))
        {
            return false;
        }
        // When the other node's Rate is 0, this node passes only if its own Rate is not 1.
        if (GetBaseRank(rt) == 0)
        {
            return Rate != 1;
        }
        return true;
    }

    internal bool HasEquivalentChildren(MessageNode rt)
    {
        // The first stage requires this node, or one of its direct children, to outweigh rt.
        bool flag = IsHeavierThan(rt);
        if (!flag)
        {
            for (int i = 0; i < CountChildren(children) && !flag; i++)
            {
                flag = IsNodeHeavier(children[i], rt);
            }
            if (!flag)
            {
                return false;
            }
        }
        // The second stage requires every child of rt to be outweighed by some child of this node.
        // If rt has no children, the result rests on the first stage alone.
        for (int j = 0; j < rt.children.Count && flag; j++)
        {
            bool found = false;
            for (int k = 0; k < CountChildren(children) && !found; k++)
            {
                found = IsNodeHeavier(children[k], rt.children[j]);
            }
            flag &= found;
        }
        return flag;
    }

    internal bool ScanChildrenRule(int rt, int colors, int type)
    {
        // Works like MatchAnyChild but applies the inherited MeetsThreshold to this node and each
        // direct child.
        bool flag = MeetsThreshold(rt, colors, type);
        if (!flag)
        {
            for (int i = 0; i < children.Count && !flag; i++)
            {
                flag = MatchBaseChild(children[i], rt, colors, type);
            }
        }
        return flag;
    }

    /// <summary>
    /// This is true only when both startDate and endDate differ from MinValue; neither date is
    /// compared with the current time.
    /// </summary>
    internal bool IsExpired()
    {
        if (DateDiffers(startDate, DateTime.MinValue))
        {
            return DateDiffers(endDate, DateTime.MinValue);
        }
        return false;
    }

    internal static int GetInitialState()
    {
        return 1;
    }

    internal static int GetLoopResult()
    {
        return 2;
    }

    internal static int GetQuadFlag()
    {
        return 4;
    }

    internal static int GetEightFlag()
    {
        return 8;
    }

    internal static int GetSixteenFlag()
    {
        return 16;
    }

    internal static int GetThirtyTwoFlag()
    {
        return 32;
    }

    internal static int GetOneTwentyEightFlag()
    {
        return 128;
    }

    internal static int GetFortySevenValue()
    {
        return 47;
    }

    internal static int GetOneValue()
    {
        return 1;
    }

    internal static int GetTwoValue()
    {
        return 2;
    }

    internal static void StartHost()
    {
        Startup.AppBootstrap.Initialize();
    }

    /// <summary>
    /// Forwards to GetInitialState, so it also yields 1.
    /// </summary>
    internal static int GetStartState()
    {
        return GetInitialState();
    }

    internal static bool DateDiffers(DateTime rt, DateTime colors)
    {
        return rt != colors;
    }

    internal static bool MatchChildAt(object rt, int colors, int type, int sequences)
    {
        return ((MessageNode)rt).MatchesKey(colors, type, sequences);
    }

    /// <summary>
    /// Each helper casts its argument and throws InvalidCastException for a value of another type.
    /// </summary>
    internal static int GetBaseKey(object rt)
    {
        return ((LicenseInfo)rt).GetLevel();
    }

    internal static int GetBaseWeight(object rt)
    {
        return ((LicenseInfo)rt).GetRank();
    }

    internal static int GetBaseBonus(object rt)
    {
        return ((LicenseInfo)rt).GetTier();
    }

    internal static int GetBaseRank(object rt)
    {
        return ((LicenseInfo)rt).Rate;
    }

    internal static bool IsNodeHeavier(object rt, object colors)
    {
        return ((MessageNode)rt).IsHeavierThan((MessageNode)colors);
    }

    /// <summary>
    /// Casting a null argument gives null, so Count then throws NullReferenceException.
    /// </summary>
    internal static int CountChildren(object rt)
    {
        return ((List<MessageNode>)rt).Count;
    }

    internal static bool MatchBaseChild(object rt, int colors, int type, int sequences)
    {
        return ((LicenseInfo)rt).MeetsThreshold(colors, type, sequences);
    }
}
