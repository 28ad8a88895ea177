using System.Security.Cryptography;
using App.Config;
using App.Configuration2;
using CipherResults;
using Logging;

namespace Cryptography
{
    /// <summary>The dispatcher's cipher: AES through App.Cryptography.CryptoHelper.</summary>
    internal class UploadQueue : ICipher
    {
        private ILogger logger;
        private AsyncInvoker invoker;
        private IClock clock;
        private CipherResult result;

        internal UploadQueue(ILogger logger, AsyncInvoker invoker, IClock clock)
        {
            this.logger = logger;
            this.invoker = invoker;
            this.clock = clock;
        }

        /// <summary>
        /// The helper's ciphertext replaces output. The returned value is the stored result field,
        /// which this method leaves unchanged.
        /// </summary>
        public CipherResult Encrypt(byte[] input, ref byte[] output)
        {
            output = App.Cryptography.CryptoHelper.EncryptAes(input);
            return result;
        }

        /// <summary>
        /// Fills size bytes from the platform's cryptographic generator. A size of 0 yields an
        /// empty array, and a negative size throws OverflowException.
        /// </summary>
        public byte[] GenerateKey(int size)
        {
            byte[] key = new byte[size];
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
                random.GetBytes(key);
            return key;
        }

        public CipherResult GetResult() => result;
    }
}
