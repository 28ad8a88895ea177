// STAND-IN, not the product's code: the smart-card reader drivers that ReportRunner asks for
// the dongles plugged in (SmartCardDriver.CardReader for 32-bit, SmartCardDriver64.CardReader64
// for 64-bit processes). They are a device that is not here, so they find no reader and add
// nothing to the list. Compiled into talveNia.
using System.Collections.Generic;
using ContentSources;

namespace SmartCardDriver
{
    internal static class CardReader
    {
        internal static void CollectReaders(object logger, List<ContentSource> entries)
        {
        }
    }
}

namespace SmartCardDriver64
{
    internal static class CardReader64
    {
        internal static void CollectReaders(object logger, List<ContentSource> entries)
        {
        }
    }
}
