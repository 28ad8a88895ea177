/*
 * An exception that passes its message to System.Exception and then runs the bootstrap call.
 */
using System;

namespace Errors
{
    internal class DeviceException : System.Exception
    {
        public DeviceException(string message) : base(message)
        {
            Runtime3.Bootstrap2.Xbm4NnKzK1UWI();
        }
    }
}
