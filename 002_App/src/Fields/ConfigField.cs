using System;
using Commands;

namespace Fields
{
    /// <summary>One timed step of a pending request: its kind and how long it lasts.</summary>
    internal class ConfigField
    {
        internal CommandKind Kind;
        internal TimeSpan Span;

        internal ConfigField(CommandKind kind, TimeSpan span)
        {
            Kind = kind;
            Span = span;
        }
    }
}
