using System.IO;

namespace ContentSources
{
    /// <summary>
    /// One licence source found on this machine, such as a dongle's device record. A subclass maps
    /// its own data onto the accessors, which the report runner compares and looks up by label.
    /// As a storage it holds the licences kept on the device.
    /// </summary>
    internal abstract class ContentSource : Content.IStorage
    {
        internal object Label = "";
        internal object Buffer = "";
        internal int Version;

        internal abstract uint GetLength();

        internal abstract uint GetOffset();

        internal abstract uint GetFlags();

        internal abstract ulong EloH3inkdJ();

        internal abstract string GetName();

        internal abstract bool IsSameAs(ContentSource other);

        internal abstract string GetLabel();

        internal abstract bool IsMatch(string text);

        public abstract string GetPath();

        string Content.IStorage.GetName() => GetName();

        public abstract string GetExtension();

        public abstract Stream OpenStream();

        public abstract void Write(MemoryStream stream);
    }
}
