/*
 * Holds product families in a dictionary keyed by integer.
 */
using System.Collections.Generic;
using talveNiaImpl;

namespace ProductCatalog
{
    internal class ProductRegistry
    {
        internal Dictionary<int, ProductFamily> Families;
    }
}
