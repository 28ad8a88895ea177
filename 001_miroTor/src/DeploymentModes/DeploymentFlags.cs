/*
 * Exposes two fixed two-letter deployment codes, each returned as a literal.
 */
namespace DeploymentModes
{
    internal class DeploymentFlags
    {
        static public string DeploymentAllInstall { get { return "DA"; } }
        static public string DeploymentAllFiles { get { return "DF"; } }
    }
}
