/*
 * Checks an RSA signature over a byte array against the static publicKey provider. Mode 1 hashes
 * the data with SHA-1 and verifies the hash, and any other mode lets the provider hash the data
 * with MD5. The remaining helpers cast untyped arguments to their crypto or runtime types.
 */
using System;

namespace SignatureChecks
{
    internal abstract class SignatureVerifier
    {
        private static object storedValue;
        /// <summary>
        /// Both verification paths use this provider, and each helper casts it to
        /// RSACryptoServiceProvider.
        /// </summary>
        private static object publicKey;
        internal static object CurrentState;

        internal static bool VerifySignature(object data, object signature, int mode)
        {
            bool result;
            // Only exactly 1 takes the SHA-1 path; for example, 0 or 2 both verify with MD5.
            if (mode == 1)
            {
                System.Security.Cryptography.SHA1Managed sha1 = new System.Security.Cryptography.SHA1Managed();
                byte[] hash = sha1.ComputeHash((byte[])data);
                result = VerifyHashSignature(publicKey, hash, null, signature);
            }
            else
            {
                object md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
                result = VerifyDataSignature(publicKey, data, md5, signature);
            }
            return result;
        }

        internal static void InitializeRuntime()
        {
            Startup.AppBootstrap.Initialize();
        }

        /// <summary>
        /// Fills the array from a field's static initial data through RuntimeHelpers.
        /// </summary>
        internal static void InitializeArrayFromHandle(object array, System.RuntimeFieldHandle handle)
        {
            System.Runtime.CompilerServices.RuntimeHelpers.InitializeArray((System.Array)array, handle);
        }

        /// <summary>
        /// Loads a CSP-format key blob into the given provider.
        /// </summary>
        internal static void ImportPublicKey(object provider, object blob)
        {
            ((System.Security.Cryptography.RSACryptoServiceProvider)provider).ImportCspBlob((byte[])blob);
        }

        internal static bool IsStateUnset()
        {
            return CurrentState == null;
        }

        internal static SignatureVerifier GetState()
        {
            return (SignatureVerifier)CurrentState;
        }

        internal static bool VerifyHashSignature(object provider, object hash, object algorithm, object signature)
        {
            return ((System.Security.Cryptography.RSACryptoServiceProvider)provider).VerifyHash((byte[])hash, (string)algorithm, (byte[])signature);
        }

        internal static bool VerifyDataSignature(object provider, object data, object hashAlgorithm, object signature)
        {
            return ((System.Security.Cryptography.RSACryptoServiceProvider)provider)
                .VerifyData((byte[])data,
                hashAlgorithm,
                (byte[])signature);
        }
    }
}
