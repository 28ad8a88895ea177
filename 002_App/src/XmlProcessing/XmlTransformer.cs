using System.Collections.Generic;
using System.Xml;
using Constants;
using DocumentLoading;
using Logging;
using Providers;

namespace XmlProcessing
{
    /// <summary>
    /// Answers the fingerprint commands: this machine's fingerprint, and whether a given
    /// fingerprint matches it. The fingerprint comes from the collector the dispatcher creates.
    /// </summary>
    internal class XmlTransformer
    {
        private ILogger logger;
        private IDocumentLoader loader;
        private ValueSourceRule rule;

        internal XmlTransformer(ILogger logger, IDocumentLoader loader)
        {
            this.logger = logger;
            this.loader = loader;
        }

        /// <summary>The collector runs every query when it is built, so it is built on first use.</summary>
        internal ValueSourceRule ValueRule()
        {
            if (rule == null)
                rule = new ValueSourceRule(App.Settings.LogWriterBase.GetInstance().CreateSink());
            return rule;
        }

        internal XmlDocument BuildFingerprintDocument()
        {
            XmlDocument document = loader.LoadDocument(LicenseStatus.FetchFingerprint);
            SetAttribute(document, LicenseStatus.Fingerprint, ValueRule().GetToken());
            return document;
        }

        /// <summary>
        /// The request's fingerprint is split at semicolons and matched at the level its mode
        /// attribute gives; the reply says yes or no.
        /// </summary>
        internal XmlDocument CompareFingerprint(XmlNode request)
        {
            List<string> parts = new List<string>();
            DelimitedText.DelimitedTextParser.SplitOnSemicolons(request.Attributes[LicenseStatus.Fingerprint].Value, ref parts);
            bool matched = ValueRule().TryMatch(parts, int.Parse(request.Attributes[LicenseStatus.ReadCacheKey()].Value));
            XmlDocument document = loader.LoadDocument(LicenseStatus.CompareFingerprint);
            SetAttribute(document, LicenseStatus.ReadPayloadSize(), Localization2.ResourceLookup.RVJCSRliqt(matched ? 1682 : 1640));
            return document;
        }

        private void SetAttribute(XmlDocument document, string name, string value)
        {
            new App.XmlConfig.XmlHelper(logger).AddAttribute(document.DocumentElement.SelectSingleNode(LicenseStatus.ReadSecondaryEntry()), name, value);
        }
    }
}
