/*
 * Exposes the two Windows architecture identifiers as fixed string literals.
 */
namespace ArchitectureCatalog
{
    internal class ArchitectureIds
    {
        static public string Win32ArchitectureId { get { return "x86"; } }
        static public string Win64ArchitectureId { get { return "x64"; } }
    }
}
