using System;
using UnityEngine;

namespace Model
{
    /// <summary>
    /// Base for the parsed models; a plain serializable class, since the subclasses are created with new.
    /// </summary>
    [Serializable]
    public class BaseModel
    {
        public void EmptyString()
        {}
        public void EmptyJsonArray()
        {}
    }
}
