// Stand-in for UnityEngine.AnimationCurve (Unity engine maths), written for this project.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] private Keyframe[] m_Keys = new Keyframe[0];

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        // Like Unity: the getter returns a copy, the setter copies the array and keeps the keys in time order.
        public Keyframe[] keys
        {
            get => (Keyframe[])m_Keys.Clone();
            set
            {
                var list = new List<Keyframe>(value ?? new Keyframe[0]);
                var sorted = new List<Keyframe>(list.Count);
                foreach (Keyframe k in list) // stable insertion by time
                {
                    int i = sorted.Count;
                    while (i > 0 && sorted[i - 1].time > k.time) i--;
                    sorted.Insert(i, k);
                }
                m_Keys = sorted.ToArray();
            }
        }

        public int length => m_Keys.Length;
        public Keyframe this[int index] => m_Keys[index];

        // Returns the index of the new key, or -1 if a key already exists at that time.
        public int AddKey(Keyframe key)
        {
            int i = 0;
            while (i < m_Keys.Length && m_Keys[i].time < key.time) i++;
            if (i < m_Keys.Length && m_Keys[i].time == key.time) return -1;
            var list = new List<Keyframe>(m_Keys);
            list.Insert(i, key);
            m_Keys = list.ToArray();
            return i;
        }

        // Unity computes smooth tangents for a key added by time and value.
        public int AddKey(float time, float value)
        {
            int i = AddKey(new Keyframe(time, value));
            if (i < 0 || m_Keys.Length < 2) return i;
            Keyframe k = m_Keys[i];
            float slope;
            if (i == 0) slope = Slope(k, m_Keys[1]);
            else if (i == m_Keys.Length - 1) slope = Slope(m_Keys[i - 1], k);
            else slope = 0.5f * Slope(m_Keys[i - 1], k) + 0.5f * Slope(k, m_Keys[i + 1]);
            k.inTangent = slope; k.outTangent = slope;
            m_Keys[i] = k;
            return i;
        }

        private static float Slope(Keyframe a, Keyframe b)
        {
            float dx = b.time - a.time;
            return Math.Abs(dx) > 0.0001f ? (b.value - a.value) / dx : 0f;
        }

        // Cubic Hermite between neighbouring keys (out tangent of the left key, in tangent of the right one); clamped outside.
        public float Evaluate(float time)
        {
            int n = m_Keys.Length;
            if (n == 0) return 0f;
            if (time <= m_Keys[0].time || n == 1) return m_Keys[0].value;
            if (time >= m_Keys[n - 1].time) return m_Keys[n - 1].value;
            int i = 0;
            while (time >= m_Keys[i + 1].time) i++;
            Keyframe lhs = m_Keys[i], rhs = m_Keys[i + 1];
            float dx = rhs.time - lhs.time;
            float m0 = lhs.outTangent * dx, m1 = rhs.inTangent * dx;
            if (float.IsInfinity(m0) || float.IsInfinity(m1) || float.IsNaN(m0) || float.IsNaN(m1)) return lhs.value;
            float t = (time - lhs.time) / dx, t2 = t * t, t3 = t2 * t;
            float a = 2f * t3 - 3f * t2 + 1f, b = t3 - 2f * t2 + t, c = t3 - t2, d = -2f * t3 + 3f * t2;
            return a * lhs.value + b * m0 + c * m1 + d * rhs.value;
        }
    }
}
