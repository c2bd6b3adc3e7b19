// Stand-in for the Unity engine (UnityEngine): math value types (Color, Color32).
namespace UnityEngine
{
    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }

        public static Color red => new Color(1, 0, 0, 1);
        public static Color blue => new Color(0, 0, 1, 1);
        public static Color white => new Color(1, 1, 1, 1);
        public static Color black => new Color(0, 0, 0, 1);
        public static Color yellow => new Color(1, 0.921568632f, 0.0156862754f, 1);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1);

        public static Color Lerp(Color x, Color y, float t) => LerpUnclamped(x, y, Mathf.Clamp01(t));
        public static Color LerpUnclamped(Color x, Color y, float t) =>
            new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);

        public static void RGBToHSV(Color c, out float H, out float S, out float V)
        {
            if (c.b > c.g && c.b > c.r) ToHSV(4, c.b, c.r, c.g, out H, out S, out V);
            else if (c.g > c.r) ToHSV(2, c.g, c.b, c.r, out H, out S, out V);
            else ToHSV(0, c.r, c.g, c.b, out H, out S, out V);
        }
        static void ToHSV(float offset, float dominant, float c1, float c2, out float H, out float S, out float V)
        {
            V = dominant;
            if (V == 0) { S = 0; H = 0; return; }
            float diff = V - (c1 > c2 ? c2 : c1);
            if (diff != 0) { S = diff / V; H = offset + (c1 - c2) / diff; }
            else { S = 0; H = offset + (c1 - c2); }
            H /= 6;
            if (H < 0) H += 1f;
        }

        public static Color HSVToRGB(float H, float S, float V)
        {
            if (S == 0) return new Color(V, V, V);
            if (V == 0) return new Color(0, 0, 0);
            float h6 = H * 6f;
            int i = (int)Mathf.Floor(h6);
            float t = h6 - i, p = V * (1 - S), q = V * (1 - S * t), u = V * (1 - S * (1 - t));
            Color c;
            switch (i)
            {
                case 0: case 6: c = new Color(V, u, p); break;
                case 1: c = new Color(q, V, p); break;
                case 2: c = new Color(p, V, u); break;
                case 3: c = new Color(p, q, V); break;
                case 4: c = new Color(u, p, V); break;
                case 5: case -1: c = new Color(V, p, q); break;
                default: c = new Color(0, 0, 0); break;
            }
            return c;
        }

        public static implicit operator Vector4(Color c) => new Vector4(c.r, c.g, c.b, c.a);
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    }
}
