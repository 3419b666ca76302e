/*
 * Holds a current value and a maximum for one ArrowManager and pushes each into the arrow whenever
 * it is set, clamping the current value to the range 0 to MaxVal. Initialize sends the serialized
 * values through the setters, with the maximum first because the current value is clamped against
 * it.
 */
using UnityEngine;

namespace Manager
{
    [System.Serializable]
    public class Stats
    {
        [SerializeField]
        private ArrowManager arrow;

        [SerializeField]
        private float maxVal = 100;
        [SerializeField]
        private float currentVal = 100;

        public float CurrentVal
        {
            get
            {
                return currentVal;
            }
            set
            {
                // Example: with MaxVal 100, setting -3 stores 0 and setting 130 stores 100.
                currentVal = Mathf.Clamp(value, 0, MaxVal);
                arrow.Values = currentVal;
            }
        }

        public float MaxVal
        {
            get
            {
                return maxVal;
            }
            set
            {
                maxVal = value;
                arrow.MaxValues = maxVal;
            }
        }

        public void Initialize()
        {
            MaxVal = maxVal;
            CurrentVal = currentVal;
        }
    }
}
