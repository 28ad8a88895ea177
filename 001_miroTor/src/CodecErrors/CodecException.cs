/*
 * Exception carrying, besides its message, one of the ErrorKind values, which the constructor
 * stores in the kind field.
 */
using System;

namespace CodecErrors
{
    internal partial class CodecException : Exception
    {
        internal enum ErrorKind { KeyImportFailed, SignatureInvalid, SignatureMissing, SignatureLoadFailed, SigningFailed, EncryptionFailed, DecryptionFailed }

        internal CodecException(CodecException.ErrorKind kind, string message) : base(message)
        {
            this.kind = kind;
        }

        internal ErrorKind kind;
    }
}
