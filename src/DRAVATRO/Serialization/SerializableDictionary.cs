using System;
using System.Collections.Generic;

namespace DRAVATRO.Serialization
{
    /// <summary>
    /// A dictionary that the engine serializes with the object holding it.
    /// </summary>
    [Serializable]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }
}
