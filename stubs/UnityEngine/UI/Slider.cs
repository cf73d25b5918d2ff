// Stand-in for Unity's Slider (engine not available here)
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        float min;
        float max = 1f;
        float val;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float minValue { get { return min; } set { min = value; Set(val); } }
        public float maxValue { get { return max; } set { max = value; Set(val); } }
        public float value { get { return val; } set { Set(value); } }

        void Set(float input)
        {
            float v = input < min ? min : input > max ? max : input;
            if (v != val)
            {
                val = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}
