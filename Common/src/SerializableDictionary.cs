using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Common
{
    // Dictionary for settings objects: protobuf-net writes it as a map, and it keeps the
    // serialization constructor that a Dictionary subclass needs for runtime serialization.
    [Serializable]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public SerializableDictionary()
        {
        }

        protected SerializableDictionary(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
