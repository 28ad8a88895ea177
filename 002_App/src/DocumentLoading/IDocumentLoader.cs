/*
 * Contract for turning a source string into a parsed XmlDocument.
 */
using System.Xml;

namespace DocumentLoading
{
    internal interface IDocumentLoader
    {
        XmlDocument Load(string source);
    }
}
