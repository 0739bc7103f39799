using System;

namespace WeldeMex
{
    /// <summary>
    /// A float setting that only takes effect while On. A plain value converts to an enabled
    /// setting, so "= 0.1f" in a config reads as on, at 0.1.
    /// </summary>
    [Serializable]
    public struct ToggledFloat
    {
        public bool On;
        public float Value;

        public bool Off { get { return !On; } }

        public static implicit operator ToggledFloat(float value)
        {
            return new ToggledFloat { On = true, Value = value };
        }
    }

    /// <summary>
    /// The int counterpart of ToggledFloat.
    /// </summary>
    [Serializable]
    public struct ToggledInt
    {
        public bool On;
        public int Value;

        public bool Off { get { return !On; } }

        public static implicit operator ToggledInt(int value)
        {
            return new ToggledInt { On = true, Value = value };
        }
    }
}
