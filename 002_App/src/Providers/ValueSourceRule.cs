using System.Collections.Generic;
using SystemInventory;
using Tokenizing;

namespace Providers
{
    /// <summary>
    /// Matches the fingerprint parts of a licence against this machine, through the fingerprint
    /// collector.
    /// </summary>
    internal class ValueSourceRule : ITokenizer
    {
        private SystemInfoCollector collector;

        internal ValueSourceRule(SystemInfoCollector collector)
        {
            this.collector = collector;
        }

        public bool TryMatch(List<string> tokens, int index)
        {
            return collector.MeetsThreshold(tokens, index);
        }

        public string GetToken()
        {
            return collector.BuildOutput();
        }

        internal SystemInfoCollector GetSource()
        {
            return collector;
        }
    }
}
