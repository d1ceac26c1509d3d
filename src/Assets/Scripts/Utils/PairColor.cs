/*
 * Holds a pair of colours and can copy one pair or build a copy whose hue, saturation and value
 * are scaled.
 */
using System;
using UnityEngine;

[Serializable]
public class PairColor
{
    public Color first;
    public Color second;

    public PairColor()
    {
    }

    public PairColor(PairColor _pair)
    {
        first = _pair.first;
        second = _pair.second;
    }

    public PairColor(PairColor _pair, float _h, float _s, float _v)
    {
        first = MultiplyHSV(_pair.first, _h, _s, _v);
        second = MultiplyHSV(_pair.second, _h, _s, _v);
    }

    /// <summary>
    /// Scales hue, saturation and value by the given factors and keeps the original alpha; for
    /// example, factors 1, 1 and 0.5 halve the brightness.
    /// </summary>
    private static Color MultiplyHSV(Color _color, float _h, float _s, float _v)
    {
        float h, s, v;
        Color.RGBToHSV(_color, out h, out s, out v);
        Color result = Color.HSVToRGB(h * _h, s * _s, v * _v);
        return new Color(result.r, result.g, result.b, _color.a);
    }
}
