/*
 * Checks a signature carried on an XML node against the node's other attribute values. The values
 * of the names in LicenceList are turned into ASCII bytes and joined in list order; the attribute
 * named by keyName is left out because it holds the signature. The signature text goes through the
 * codec, and SignatureVerifier checks the joined bytes against it. When a logger is present, one
 * log call comes before the check and one after it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace Configuration
{
    class ConfigParser
    {
        private Logging.ILogger logger;
        private App.Codec.Base64Codec codec;

        /// <summary>
        /// The logger may be null, and every log call checks for that; the codec is created here
        /// and reused for each node.
        /// </summary>
        internal ConfigParser( Logging.ILogger log )
        {
            logger = log;
            codec = new App.Codec.Base64Codec ( );
        }

        /// <summary>
        /// Returns true if either verification attempt succeeds. The node must have the keyName
        /// attribute, or reading its Value below throws.
        /// </summary>
        internal bool ParseNode( XmlNode node, int level )
        {
            bool result = false;
            System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding ( );
            List<byte[]> values = new List<byte[]> ( );
            LicenceLists.LicenceList names = new LicenceLists.LicenceList ( );
            string keyName = ( string ) LicenceData.Attributes.AttributeNames.LfsXEscCaF ( );

            for ( int i = 0; i < names.Count; i++ )
            {
                string name = names[i];
                try
                {
                    // Absent attributes are skipped, and an exception while reading or converting
                    // an attribute just drops that name, so the joined data holds only values that
                    // converted.
                    if ( !name.Equals ( keyName ) && node.Attributes[name] != null )
                    {
                        string value = node.Attributes[name].Value;
                        // ASCII gives one byte per char, so a buffer of value.Length bytes fits
                        // the converted string exactly.
                        byte[] bytes = new byte[value.Length];
                        encoding.GetBytes ( value.ToCharArray ( ), 0, bytes.Length, bytes, 0 );
                        values.Add ( bytes );
                    }
                }
                catch
                {
                }
            }

            int total = 0;
            for ( int i = 0; i < values.Count; i++ )
            {
                total += values[i].Length;
            }

            byte[] data = new byte[total];
            long offset = 0;
            for ( int i = 0; i < values.Count; i++ )
            {
                values[i].CopyTo ( data, offset );
                offset += values[i].Length;
            }

            string signatureText = node.Attributes[keyName].Value;
            byte[] signature = ( byte[] ) codec.EncodeAscii ( signatureText );

            if ( logger != null )
            {
                logger.LogMessage ( 104111, "" );
            }

            // A level of 5 or more tries mode 1 first; if that check fails, mode 0 is tried, so a
            // mode 0 pass is always enough.
            int mode = level >= 5 ? 1 : 0;
            result = SignatureChecks.SignatureVerifier.VerifySignature ( data, signature, mode );
            if ( !result )
            {
                result = SignatureChecks.SignatureVerifier.VerifySignature ( data, signature, 0 );
            }

            if ( logger != null )
            {
                logger.LogMessage ( 104112, "" );
            }

            return result;
        }
    }
}
