// Stand-in for Mono.Android's Android.Graphics and Android.Graphics.Drawables: the members the Android project
// calls. Drawables and paints keep what they were given, and a canvas keeps what was painted on it, so that
// what a renderer draws can be read back.
using System.Collections.Generic;

namespace Android.Graphics
{
    public struct Color
    {
        public Color(byte r, byte g, byte b, byte a) { R = r; G = g; B = b; A = a; }

        public byte A { get; }
        public byte R { get; }
        public byte G { get; }
        public byte B { get; }

        public override string ToString() => $"#{A:X2}{R:X2}{G:X2}{B:X2}";
    }

    public class Shader : Java.Lang.Object
    {
        public enum TileMode
        {
            Clamp,
            Repeat,
            Mirror,
        }
    }

    public class LinearGradient : Shader
    {
        public LinearGradient(float x0, float y0, float x1, float y1, Color color0, Color color1, TileMode tile)
        {
            X0 = x0; Y0 = y0; X1 = x1; Y1 = y1; Color0 = color0; Color1 = color1; Tile = tile;
        }

        public float X0 { get; }
        public float Y0 { get; }
        public float X1 { get; }
        public float Y1 { get; }
        public Color Color0 { get; }
        public Color Color1 { get; }
        public TileMode Tile { get; }
    }

    public class Paint : Java.Lang.Object
    {
        public bool Dither { get; set; }
        public Shader Shader { get; private set; }

        public Shader SetShader(Shader shader) => Shader = shader;
    }

    /// <summary>A canvas that keeps each paint it was filled with.</summary>
    public class Canvas : Java.Lang.Object
    {
        public List<Paint> Painted { get; } = new List<Paint>();

        public void DrawPaint(Paint paint) => Painted.Add(paint);
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
    }

    public enum ShapeType
    {
        Rectangle,
        Oval,
        Line,
        Ring,
    }

    public class GradientDrawable : Drawable
    {
        public ShapeType Shape { get; private set; }
        public Color Color { get; private set; }
        public int StrokeWidth { get; private set; }
        public Color StrokeColor { get; private set; }
        public float CornerRadius { get; private set; }

        public void SetShape(ShapeType shape) => Shape = shape;
        public void SetColor(Color color) => Color = color;
        public void SetCornerRadius(float radius) => CornerRadius = radius;

        public void SetStroke(int width, Color color)
        {
            StrokeWidth = width;
            StrokeColor = color;
        }
    }
}
