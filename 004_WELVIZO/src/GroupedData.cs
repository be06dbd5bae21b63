/*
 * Holds one group: a string key paired with an untyped item sequence.
 */
using System.Collections;
using System.Collections.Generic;

namespace WELVIZO
{
    public class GroupedData
    {
        public string Key { get; set; }

        public IEnumerable Items { get; set; }
    }
}
