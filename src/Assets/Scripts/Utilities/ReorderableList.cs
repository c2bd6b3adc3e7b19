using System;
using System.Collections.Generic;

namespace GarnoNo
{
    /// <summary>
    /// A list the inspector can reorder.
    /// </summary>
    [Serializable]
    public class ReorderableList<T> : BaseReorderableList
    {
        public List<T> List;
    }
}
