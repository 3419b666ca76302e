using System;
using UnityEngine;

namespace Model
{
    /// <summary>
    /// Base for the parsed models; a MonoBehaviour, although the subclasses are created with new.
    /// </summary>
    [Serializable]
    public class BaseModel : MonoBehaviour
    {
        public void EmptyString()
        {}
        public void EmptyJsonArray()
        {}
    }
}
