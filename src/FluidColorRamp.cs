using UnityEngine;

public class FluidColorRamp
{
    private const int ColorRampLength = 256;
    private Texture2D _colorRamp;
    private Gradient _generatedByGradient;
    private FluidRenderMode _generatedByRenderMode;

    public FluidColorRamp(Gradient gradient)
    {
        ColorGradient = gradient;
    }

    public Gradient ColorGradient { get; set; }

    public Texture2D GetTexture(FluidRenderMode renderMode)
    {
        // The ramp is rebuilt only when the gradient reference or mode changes; editing the same
        // Gradient object in place does not trigger a rebuild.
        if (_generatedByGradient != ColorGradient || _generatedByRenderMode != renderMode)
        {
            _generatedByGradient = ColorGradient;
            _generatedByRenderMode = renderMode;
            if (_colorRamp != null)
            {
                Object.Destroy(_colorRamp);
            }
            _colorRamp = Generate(ColorGradient, renderMode);
        }

        return _colorRamp;
    }


    private static Texture2D Generate(Gradient gradient, FluidRenderMode renderMode)
    {
        Texture2D ramp = new Texture2D(ColorRampLength, 1);

        Color[] pixels = new Color[ColorRampLength];
        for (int i = 0; i < pixels.Length; i++)
        {
            float t = (float)i /
                      // divide by length - 1
                      // so we'll have a t of 0 at the
                      // first index and a t of 1 at the
                      // last index
                      (pixels.Length - 1);

            Color c = gradient.Evaluate(t);
            pixels[i] = c;

            if (renderMode == FluidRenderMode.MetalFluid
                || renderMode == FluidRenderMode.MetalSurface)
            {
                // This will be used as a height map, so any color below a certain
                // intensity will be treated as deep darkness
                c = gradient.Evaluate(t*t); 
                c *= c.a*0.4f + 0.6f;
                if (c.a < 0.2f)
                {
                    c *= c.a*0.5f + 0.5f;
                }
                c.a = 1.0f;
                pixels[i] = c;
            }
        }

        ramp.SetPixels(pixels);
        // Clamp stops the ends of the ramp from wrapping into each other when sampled at 0 or 1.
        ramp.wrapMode = TextureWrapMode.Clamp;
        ramp.Apply();
        return ramp;
    }
}
