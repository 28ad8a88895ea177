/*
 * Contract for a storage location that names its file, directory and key and reads or writes
 * streams.
 */
using System.IO;

namespace Storage
{
    internal interface IDataStore
    {
        string GetFileName();

        string GetDirectory();

        string GetKey();

        Stream OpenStream();

        void Save(MemoryStream stream);
    }
}
