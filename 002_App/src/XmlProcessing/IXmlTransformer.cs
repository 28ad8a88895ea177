/*
 * Declares a single operation that maps an XmlDocument and a string argument to an XmlDocument.
 */
using System.Xml;

namespace XmlProcessing
{
    internal interface IXmlTransformer
    {
        XmlDocument Transform(XmlDocument document, string argument);
    }
}
