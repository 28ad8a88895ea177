using System;

namespace CryptoErrors
{
    /// <summary>
    /// A failure of the licence file cryptography, with the step that failed.
    /// </summary>
    internal class CryptoException : Exception
    {
        internal enum CryptoErrorCode { LoadKey, LoadXmlToDigi, Sign, SignForDigi, Compress, DeCompress }

        internal CryptoErrorCode Code;

        internal CryptoException(CryptoErrorCode code, string message) : base(message)
        {
            Code = code;
        }
    }
}
