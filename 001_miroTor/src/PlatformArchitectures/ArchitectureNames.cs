/*
 * Exposes the two Windows platform identifiers as literals, with the same text ArchitectureIds
 * returns.
 */
namespace PlatformArchitectures
{
    internal class ArchitectureNames
    {
        static public string Win32Architecture { get { return "x86"; } }
        static public string Win64Architecture { get { return "x64"; } }
        static public string ArchitectureText01() { return ""; }
        static public string ArchitectureText02() { return ""; }
    }
}
