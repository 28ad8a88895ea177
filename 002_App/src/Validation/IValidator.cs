/*
 * Contract that checks a string list under an integer mode and reports a message.
 */
using System.Collections.Generic;

namespace Validation
{
    internal interface IValidator
    {
        bool Check(List<string> items, int mode);

        string GetMessage();
    }
}
