using System.Security.Cryptography;

namespace Signing
{
    static class SignatureVerifier
    {
        private static byte[] PublicKeyBlob = new byte[0]; // RSA public key blob placeholder
        private static RSACryptoServiceProvider Rsa = new RSACryptoServiceProvider();

        static SignatureVerifier()
        {
            Rsa.ImportCspBlob(PublicKeyBlob);
        }

        internal static bool VerifySignature(byte[] data, byte[] signature, int mode)
        {
            bool verified = false;

            if (mode == 1)
            {
                SHA1Managed sha1 = new SHA1Managed();
                byte[] hash = sha1.ComputeHash(data);
                verified = Rsa.VerifyHash(hash, null, signature);
            }
            else
            {
                object md5 = new MD5CryptoServiceProvider();
                verified = Rsa.VerifyData(data, md5, signature);
            }

            return verified;
        }
    }
}
