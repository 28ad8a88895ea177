namespace AccessModes
{
    /// <summary>
    /// Access mode of an endpoint or service. The proxy settings store the endpoint's mode as 0 or
    /// 1 and compare it with LN8oRbTd3y, which therefore stands for Enable.
    /// </summary>
    internal enum AccessMode { Disable, Enable, None, High, Low, Exclusive, Shared, BNA_TCPIP, XFS4Client, LN8oRbTd3y = Enable }
}
