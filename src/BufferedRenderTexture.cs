/*
 * Wraps a pair of lazily created render textures as a double buffer for GPU passes run through
 * ShaderFunctions. Most operations read ActiveTexture, write the shader result into BackBuffer and
 * then call SwapBuffers, so the result becomes the active texture and the old data becomes the
 * next write target. Each instance carries an encoding range that is handed to the shaders with
 * its textures, so float values can be stored in ARGB32 textures and read back. Static methods
 * chain several instances into one pass, such as two velocity components with pressure, divergence
 * or density.
 */
using UnityEngine;
using UnityEngine.UI;

public class BufferedRenderTexture
{
    private RenderTextureFormat _renderTextureFormat;
    /// <summary>
    /// Min and max of the value range encoded into the texture's colors; passed to every
    /// encoding-aware shader call and copied into clones.
    /// </summary>
    private Vector2 _encodedMinMax; // 0-1 for non encoded texture types
    private RenderTexture _activeTexture;
    private RenderTexture _backBuffer;

    /// <summary>
    /// Public construction uses the default 0–1 range; any other range must go through
    /// CreateRGBA32Encoded.
    /// </summary>
    public BufferedRenderTexture(int width, int height) : this(width, height, new Vector2(0, 1))
    {
    }

    private BufferedRenderTexture(int width, int height, Vector2 encodedMinMax)
    {
        _encodedMinMax = encodedMinMax;
        // The format is set only here, so every instance, and every texture it creates, is ARGB32.
        _renderTextureFormat = RenderTextureFormat.ARGB32;
        Width = width;
        Height = height;
    }

    /// <summary>
    /// Width and Height never change after construction; resizing means building a new instance, as
    /// CloneWithSizeAndRelease does.
    /// </summary>
    public int Width { get; private set; }

    public int Height { get; private set; }

    /// <summary>
    /// Create a color encoded texture
    /// The texture can be read back as floats
    /// </summary>
    public static BufferedRenderTexture CreateRGBA32Encoded(int width, int height, float encodedMin, float encodedMax)
    {
        return new BufferedRenderTexture(width, height, new Vector2(encodedMin, encodedMax));
    }

    public RenderTexture ConvertToRenderTexture()
    {
        return ActiveTexture;
    }

    /// <summary>
    /// The texture is created on first access rather than in the constructor, so an instance that
    /// is never used allocates no render texture.
    /// </summary>
    internal RenderTexture ActiveTexture
    {
        get
        {
            if (_activeTexture == null)
            {
                _activeTexture = CreateRenderTexture(Width, Height);
            }
            return _activeTexture;
        }
    }

    /// <summary>
    /// Created lazily like ActiveTexture. Every buffered operation reads this property before
    /// calling SwapBuffers, so a swap never moves a null into the active slot.
    /// </summary>
    internal RenderTexture BackBuffer
    {
        get
        {
            if (_backBuffer == null)
            {
                _backBuffer = CreateRenderTexture(Width, Height);
            }
            return _backBuffer;
        }
    }

    private bool IsRGBA32Encoded { get { return _renderTextureFormat == RenderTextureFormat.ARGB32; } }

    /// <summary>
    /// New textures are cleared to the encoded value 0, so a fresh buffer starts at zero within
    /// this instance's range.
    /// </summary>
    private RenderTexture CreateRenderTexture(int width, int height)
    {
        var texture = RenderTextureFactory.CreateRenderTexture(width, height, _renderTextureFormat);

        if (IsRGBA32Encoded)
        {
            ShaderFunctions.ClearARGB32Encoded(texture, 0, _encodedMinMax);
        }

        return texture;
    }

    /// <summary>
    /// Each pass reads the previous pass's output through the swap; zero or negative iterations
    /// leave the texture untouched.
    /// </summary>
    public void ApplyDebugShader(int iterations)
    {
        for (int i = 0; i < iterations; i++)
        {
            ShaderFunctions.ApplyDebugShader(ActiveTexture, BackBuffer);
            SwapBuffers();
        }
    }

    public void Clear(Vector4 defaultValue)
    {
        ShaderFunctions.ClearTexture(ActiveTexture, defaultValue);
    }

    /// <summary>
    /// Unlike the Vector4 overload, which writes raw channel values, this overload encodes
    /// defaultValue with the instance's range.
    /// </summary>
    public void Clear(float defaultValue)
    {
        ShaderFunctions.ClearARGB32Encoded(ActiveTexture, defaultValue, _encodedMinMax);
    }

    /// <summary>
    /// Both velocity components are written to their back buffers in one shader call and then
    /// swapped together, so X and Y stay in step.
    /// </summary>
    public static void ApplyVelocitySplat(BufferedRenderTexture velocityX, BufferedRenderTexture velocityY,
        float radius, Vector2 velocity, Vector2 position, Vector2 textureSizeRatio)
    {
        ShaderFunctions.AddVelocitySplat(velocityX.ActiveTexture, velocityX.BackBuffer,
            velocityY.ActiveTexture, velocityY.BackBuffer,
            radius, velocity, position, textureSizeRatio);
        velocityX.SwapBuffers();
        velocityY.SwapBuffers();
    }

    public static void InitFluidBoundries(BufferedRenderTexture velocityX, BufferedRenderTexture velocityY)
    {
        ShaderFunctions.InitVelocityBoundries(velocityX.ActiveTexture, velocityX.BackBuffer,
            velocityY.ActiveTexture, velocityY.BackBuffer);
        velocityX.SwapBuffers();
        velocityY.SwapBuffers();
    }

    /// <summary>
    /// Adds toAdd's active texture, scaled by toAddScaleFactor, into this one, passing both ranges
    /// to the shader; toAdd itself is only read and is not swapped.
    /// </summary>
    public void AddTexture(BufferedRenderTexture toAdd, float toAddScaleFactor = 1)
    {
        ShaderFunctions.AddTexture(ActiveTexture, BackBuffer, toAdd.ActiveTexture, toAddScaleFactor,
            _encodedMinMax, toAdd._encodedMinMax);
        SwapBuffers();
    }

    public void Scale(float factor)
    {
        ShaderFunctions.Scale(ActiveTexture, BackBuffer, factor, _encodedMinMax);
        SwapBuffers();
    }

    /// <summary>
    /// Each pass reads the current pressure and the unchanged divergence, writes new pressure and
    /// swaps, so the next pass builds on it; first is true only when i is 0. With 30 iterations
    /// pressure swaps 30 times, and zero iterations leave it unchanged.
    /// </summary>
    public static void CalcIncompressiblePressure(BufferedRenderTexture pressure, BufferedRenderTexture divergence,
        int iterations)
    {
        for (int i = 0; i < iterations; i++)
        {
            bool first = (i == 0);
            ShaderFunctions.CalcIncompressiblePressure(pressure.ActiveTexture, pressure.BackBuffer,
                divergence.ActiveTexture,
                first, pressure._encodedMinMax, divergence._encodedMinMax);
            pressure.SwapBuffers();
        }
    }

    /// <summary>
    /// Velocity X and Y are rewritten from pressure and density using both of their ranges;
    /// pressure and density are only read and not swapped.
    /// </summary>
    public static void EnforceIncompressibility(BufferedRenderTexture velocityX, BufferedRenderTexture velocityY, BufferedRenderTexture pressure, BufferedRenderTexture density)
    {
        ShaderFunctions.EnforceIncompressibility(velocityX.ActiveTexture, velocityX.BackBuffer,
            velocityY.ActiveTexture, velocityY.BackBuffer,
            pressure.ActiveTexture, density.ActiveTexture, 
            pressure._encodedMinMax, density._encodedMinMax);

        velocityX.SwapBuffers();
        velocityY.SwapBuffers();
    }

    /// <summary>
    /// Writes straight into divergence's active texture with no swap, so the previous divergence is
    /// overwritten.
    /// </summary>
    public static void CalcDivergence(BufferedRenderTexture velocityX, BufferedRenderTexture velocityY, BufferedRenderTexture divergence)
    {
        ShaderFunctions.CalcDivergence(
            velocityX.ActiveTexture, velocityY.ActiveTexture,
            divergence.ActiveTexture, divergence._encodedMinMax);
    }

    public static void AdvectScalar(BufferedRenderTexture velocityX, BufferedRenderTexture velocityY, BufferedRenderTexture scalar, float dissipation, float speedFactor)
    {
        ShaderFunctions.AdvectScalar(velocityX.ActiveTexture, velocityY.ActiveTexture, scalar.ActiveTexture, scalar.BackBuffer,
            dissipation, speedFactor, scalar._encodedMinMax);
        scalar.SwapBuffers();
    }

    public static void AdvectColor(BufferedRenderTexture velocityX, BufferedRenderTexture velocityY, BufferedRenderTexture color, float dissipation, float speedFactor)
    {
        ShaderFunctions.AdvectColor(velocityX.ActiveTexture, velocityY.ActiveTexture, color.ActiveTexture, color.BackBuffer,
            dissipation, speedFactor);
        color.SwapBuffers();
    }

    /// <summary>
    /// Both components are advected from the same, not yet swapped velocity field; swapping X
    /// before advecting Y would make Y move along the already advected X.
    /// </summary>
    public static void AdvectVelocity(BufferedRenderTexture velocityX, BufferedRenderTexture velocityY, float dissipation, float speedFactor)
    {
        // Velocity X...
        ShaderFunctions.AdvectVelocityComponent(velocityX.ActiveTexture, velocityY.ActiveTexture, velocityX.ActiveTexture, velocityX.BackBuffer, dissipation, speedFactor);

        // And then Velocity Y...
        ShaderFunctions.AdvectVelocityComponent(velocityX.ActiveTexture, velocityY.ActiveTexture, velocityY.ActiveTexture, velocityY.BackBuffer, dissipation, speedFactor);

        // Finally, swap the two buffers
        velocityX.SwapBuffers();
        velocityY.SwapBuffers();
    }

    /// <summary>
    /// The splat value is encoded with this instance's range.
    /// </summary>
    public void AddParticleSplat(float radius, float value, Vector2 position, Vector2 textureSizeRatio)
    {
        ShaderFunctions.AddParticleSplat(ActiveTexture, BackBuffer, radius, value, position, _encodedMinMax,
            textureSizeRatio);
        SwapBuffers();
    }

    public void AddColorSplat(Texture colorRamp, float radius, float value, Vector2 position, Vector2 textureSizeRatio)
    {
        ShaderFunctions.AddColorSplat(ActiveTexture, BackBuffer, colorRamp, radius, value, position,
            textureSizeRatio);
        SwapBuffers();
    }

    /// <summary>
    /// When read and write are the same instance, the result goes to read's back buffer and is
    /// swapped in, so one texture is never read and written in the same pass. Otherwise the result
    /// goes directly into write's active texture, encoded with read's range rather than write's.
    /// </summary>
    public static void Normalize(BufferedRenderTexture read, BufferedRenderTexture write, float min, float max)
    {
        if (read == write)
        {
            ShaderFunctions.Normalize(read.ActiveTexture, read.BackBuffer, min, max, read._encodedMinMax);
            read.SwapBuffers();
        }
        else
        {
            ShaderFunctions.Normalize(read.ActiveTexture, write.ActiveTexture, min, max, read._encodedMinMax);
        }
    }

    /// <summary>
    /// Add a velocity "hole" around the given point
    /// This will remove all velocity given its position is within _radius_ world coordinates from _position_,
    /// and spin the velocity component around the point, with velocities at the edge of the sphere of influence swapped
    /// Repeatedly using this function every frame will create a stirring, "tornado" like effect
    /// </summary>
    /// <param name="velocityX"></param>
    /// <param name="velocityY"></param>
    /// <param name="radius"></param>
    /// <param name="value">Factor to spin the velocities by</param>
    /// <param name="position"></param>
    /// <param name="textureSizeRatio"></param>
    public static void AddRotationalSplat(BufferedRenderTexture velocityX, BufferedRenderTexture velocityY, float radius,
        float value, Vector2 position, Vector2 textureSizeRatio)
    {
        ShaderFunctions.AddRotationalSplat(velocityX.ActiveTexture, velocityX.BackBuffer, velocityY.ActiveTexture,
            velocityY.BackBuffer, radius, value, position, textureSizeRatio);
        velocityX.SwapBuffers();
        velocityY.SwapBuffers();
    }

    /// <summary>
    /// One viscosity pass with alpha and rBeta updates both components, which are then swapped
    /// together.
    /// </summary>
    public static void ApplyViscosity(BufferedRenderTexture velocityX, BufferedRenderTexture velocityY,
        float alpha, float rBeta)
    {
        ShaderFunctions.ApplyViscosity(velocityX.ActiveTexture, velocityX.BackBuffer,
            velocityY.ActiveTexture, velocityY.BackBuffer, alpha, rBeta);
        velocityX.SwapBuffers();
        velocityY.SwapBuffers();
    }

    public void RenderDebug()
    {
        ShaderFunctions.RenderTexels(ActiveTexture, BackBuffer);
        SwapBuffers();
    }

    /// <summary>
    /// Release all created RenderTexture objects
    /// </summary>
    public void Release()
    {
        // The fields still point at the released textures afterwards, so this instance should not
        // be used again.
        if (ActiveTexture != null)
        {
            RenderTextureFactory.Release(ActiveTexture);
        }
        if (BackBuffer != null)
        {
            RenderTextureFactory.Release(BackBuffer);
        }
    }


    /// <summary>
    /// Only the references are exchanged; no texture data is copied.
    /// </summary>
    private void SwapBuffers()
    {
        RenderTexture temp = _activeTexture;
        _activeTexture = _backBuffer;
        _backBuffer = temp;
    }

    /// <summary>
    /// Both instances' ranges go to the shader with the textures; other keeps its own size and
    /// range.
    /// </summary>
    public void CopyTo(BufferedRenderTexture other)
    {
        ShaderFunctions.CopyTexture(ActiveTexture, other.ActiveTexture, _encodedMinMax, other._encodedMinMax);
    }

    public void ReadFromTexture(Texture source)
    {
        // The source is rendered into the active texture with no swap and no encoding range.
        ShaderFunctions.RenderToTexture(source, ActiveTexture);
    }

    public void SetOnMaterial(Material mat, string name = "_MainTex")
    {
        mat.SetTexture(name, ActiveTexture);
    }

    public void SetOnImage(RawImage image)
    {
        image.texture = ActiveTexture;
    }

    /// <summary>
    /// Set the MinMax range on a Material
    /// </summary>
    public void SetEncodedRangeOnMaterial(Material mat)
    {
        ShaderFunctions.SetEncodedMinMax(mat, _encodedMinMax, string.Empty);
    }

    /// <summary>
    /// Resizes by creating an encoded instance with the same range, copying this one's data into it
    /// and then releasing this instance's textures, so callers must switch to the returned
    /// instance. Asking for the current size throws ArgumentException.
    /// </summary>
    public BufferedRenderTexture CloneWithSizeAndRelease(int width, int height)
    {
        if (width == Width && height == Height)
        {
            throw new System.ArgumentException("Cant clone that texture; same size");
        }
        if (_renderTextureFormat != RenderTextureFormat.ARGB32)
        {
            throw new System.ArgumentException("Cant clone that texture; incorrect format");
        }

        BufferedRenderTexture resized = CreateRGBA32Encoded(width, height, _encodedMinMax.x, _encodedMinMax.y);
        CopyTo(resized);

        Release();
        return resized;
    }
}
