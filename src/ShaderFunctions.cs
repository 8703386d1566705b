/*
 * Runs the passes of a grid-based fluid simulation on the GPU, each as a Graphics.Blit from a read
 * texture into a write render texture through a material built once in the static constructor.
 * Each public method sets the uniforms its material needs and then blits. The materials are shared
 * static state, so a value set by one call stays on that material until a later call overwrites
 * it. Velocity is held as separate X and Y textures, so the paired methods run one pass per
 * component with a matching material. Encoded value ranges reach the shaders through
 * SetEncodedMinMax as a minimum and a range.
 */
using UnityEngine;


public static class ShaderFunctions {


    /// <summary>
    /// One material per shader pass. Each is created once and reused by every call, so callers
    /// share its uniform state.
    /// </summary>
    private static readonly Material DebugMat;

    private static readonly Material AddVelocitySplatXMaterial;
    private static readonly Material AddVelocitySplatYMaterial;

    private static readonly Material AddRotationalSplatXMaterial;
    private static readonly Material AddRotationalSplatYMaterial;

    private static readonly Material InitVelocityXBoundriesMaterial;
    private static readonly Material InitVelocityYBoundriesMaterial;

    private static readonly Material EnforceIncompressibilityXMaterial;
    private static readonly Material EnforceIncompressibilityYMaterial;

    private static readonly Material AdvectScalarMaterial;
    private static readonly Material AdvectColorMaterial;
    private static readonly Material AdvectVelocityMaterial;

    private static readonly Material ApplyViscosityMaterial;

    private static readonly Material CalcDivergenceMaterial;

    private static readonly Material ClearTextureMaterial;

    private static readonly Material AddTextureMaterial;

    private static readonly Material ScaleTextureMaterial;

    private static readonly Material CalcIncompressiblePressureMaterial;

    private static readonly Material NormalizeMaterial;

    private static readonly Material MultipleByConstantMaterial;

    private static readonly Material CopyTextureMaterial;
    private static readonly Material AddParticleSplatMaterial;
    private static readonly Material RenderTexelsMaterial;
    private static readonly Material ClearARGB32EncodedMaterial;
    private static readonly Material AddColorSplatMaterial;
    private static readonly Material RenderTextureMaterial;


    /// <summary>
    /// Runs once, before the first member of the class is used. Each shader is found by its path
    /// under a Resources folder, so renaming or moving a shader asset means changing the matching
    /// string here.
    /// </summary>
    static ShaderFunctions () 
    {
        Shader debugShader = Resources.Load<Shader> ("Shaders/DebugShader");
        DebugMat = new Material (debugShader);

        Shader addVelocitySplatXShader = Resources.Load<Shader> ("Shaders/AddVelocitySplatX");
        AddVelocitySplatXMaterial = new Material (addVelocitySplatXShader);

        Shader addVelocitySplatYShader = Resources.Load<Shader> ("Shaders/AddVelocitySplatY");
        AddVelocitySplatYMaterial = new Material (addVelocitySplatYShader);

        Shader initVelocityXBoundriesShader = Resources.Load<Shader> ("Shaders/InitVelocityXBoundries");
        InitVelocityXBoundriesMaterial = new Material (initVelocityXBoundriesShader);

        Shader initVelocityYBoundriesShader = Resources.Load<Shader> ("Shaders/InitVelocityYBoundries");
        InitVelocityYBoundriesMaterial = new Material (initVelocityYBoundriesShader);

        Shader enforceIncompressibilityXShader = Resources.Load<Shader> ("Shaders/EnforceIncompressibilityX");
        EnforceIncompressibilityXMaterial = new Material (enforceIncompressibilityXShader);

        Shader enforceIncompressibilityYShader = Resources.Load<Shader> ("Shaders/EnforceIncompressibilityY");
        EnforceIncompressibilityYMaterial = new Material (enforceIncompressibilityYShader);

        Shader addRotationalSplatXShader = Resources.Load<Shader> ("Shaders/AddRotationalSplatX");
        AddRotationalSplatXMaterial = new Material (addRotationalSplatXShader);

        Shader addRotationalSplatYShader = Resources.Load<Shader> ("Shaders/AddRotationalSplatY");
        AddRotationalSplatYMaterial = new Material (addRotationalSplatYShader);


        Shader clearTextureShader = Resources.Load<Shader> ("Shaders/ClearTexture");
        ClearTextureMaterial = new Material (clearTextureShader);

        Shader addTextureShader = Resources.Load<Shader> ("Shaders/AddTexture");
        AddTextureMaterial = new Material (addTextureShader);

        Shader scaleTextureShader = Resources.Load<Shader> ("Shaders/ScaleTexture");
        ScaleTextureMaterial = new Material (scaleTextureShader);

        Shader calcIncompressiblePressureShader = Resources.Load<Shader> ("Shaders/CalcIncompressiblePressure");
        CalcIncompressiblePressureMaterial = new Material (calcIncompressiblePressureShader);

        Shader calcDivergenceShader = Resources.Load<Shader> ("Shaders/CalcDivergence");
        CalcDivergenceMaterial = new Material (calcDivergenceShader);

        Shader addParticleSplatShader = Resources.Load<Shader> ("Shaders/AddParticleSplat");
        AddParticleSplatMaterial = new Material (addParticleSplatShader);

        Shader normalizeShader = Resources.Load<Shader> ("Shaders/Normalize");
        NormalizeMaterial = new Material (normalizeShader);

        Shader copyTextureShader = Resources.Load<Shader> ("Shaders/CopyTexture");
        CopyTextureMaterial = new Material (copyTextureShader);

        Shader applyViscosityShader = Resources.Load<Shader> ("Shaders/ApplyViscosity");
        ApplyViscosityMaterial = new Material (applyViscosityShader);

        Shader renderTexelsShader = Resources.Load<Shader> ("Shaders/RenderTexels");
        RenderTexelsMaterial = new Material (renderTexelsShader);

        Shader advectScalarShader = Resources.Load<Shader> ("Shaders/AdvectScalar");
        AdvectScalarMaterial = new Material (advectScalarShader);

        Shader advectColorShader = Resources.Load<Shader> ("Shaders/AdvectColor");
        AdvectColorMaterial = new Material (advectColorShader);

        Shader clearARGB32EncodedShader = Resources.Load<Shader> ("Shaders/ClearARGB32Encoded");
        ClearARGB32EncodedMaterial = new Material (clearARGB32EncodedShader);

        Shader addColorSplatShader = Resources.Load<Shader> ("Shaders/AddColorSplat");
        AddColorSplatMaterial = new Material (addColorSplatShader);

        Shader renderTextureShader = Resources.Load<Shader> ("Shaders/RenderTexture");
        RenderTextureMaterial = new Material (renderTextureShader);


        // The shader asset name differs from the field name: AdvectVelocityMaterial is built from
        // AdvectVelocityComponent.
        Shader advectVelocityShader = Resources.Load<Shader> ("Shaders/AdvectVelocityComponent");
        AdvectVelocityMaterial = new Material (advectVelocityShader);

    }


    /// <summary>
    /// Every pass in this class goes through this Blit. Unity binds the source texture as the
    /// material's _MainTex and draws a full-screen quad into write.
    /// </summary>
    public static void ApplyMaterial (Texture read, RenderTexture write, Material mat)
    {
        Graphics.Blit (read, write, mat);
    }


    public static void ApplyDebugShader (Texture read, RenderTexture write)
    {
        ApplyMaterial (read, write, DebugMat);
    }


    /// <summary>
    /// Passes null as the source, so the output comes only from _Value. A Vector4 lets all four
    /// channels get their own fill value.
    /// </summary>
    public static void ClearTexture (RenderTexture write, Vector4 defaultValue)
    {
        ClearTextureMaterial.SetVector ("_Value", defaultValue);
        ApplyMaterial (null, write, ClearTextureMaterial);
    }


    /// <summary>
    /// Both passes get the full velocity vector, the same radius and the same position. Which
    /// component each one writes is decided by its material's shader. The X texture is written
    /// first, then the Y texture.
    /// </summary>
    public static void AddVelocitySplat (Texture readX, RenderTexture writeX, Texture readY, RenderTexture writeY, float radius, Vector2 velocity, Vector2 position,
        Vector2 textureSizeRatio)
    {
        AddVelocitySplat (AddVelocitySplatXMaterial, readX, writeX, radius, velocity, position, textureSizeRatio);
        AddVelocitySplat (AddVelocitySplatYMaterial, readY, writeY, radius, velocity, position, textureSizeRatio);
    }
    

    /// <summary>
    /// Shared by the X and Y splats. Only the material and the read/write pair differ between the
    /// two calls.
    /// </summary>
    private static void AddVelocitySplat (
        Material material, Texture read, RenderTexture write, float radius, Vector2 velocity, Vector2 position, Vector2 textureSizeRatio)
    {
        material.SetFloat ("_Radius", radius);
        material.SetVector ("_Position", position);
        material.SetVector ("_Value", velocity);
        material.SetVector ("_TextureSizeRatio", textureSizeRatio);

        ApplyMaterial (read, write, material);
    }

    
    /// <summary>
    /// Sets no uniforms. Each component's result depends only on its read texture and its
    /// material's shader.
    /// </summary>
    public static void InitVelocityBoundries (Texture readX, RenderTexture writeX, Texture readY, RenderTexture writeY)
    {   
        ApplyMaterial (readX, writeX, InitVelocityXBoundriesMaterial);
        ApplyMaterial (readY, writeY, InitVelocityYBoundriesMaterial);
    }


    /// <summary>
    /// read arrives as the Blit source while toAdd is bound to _OtherTex. Each has its own
    /// encoding, under the Main and Other prefixes, so the two textures may use different ranges.
    /// toAddScaleFactor goes to the shader as _ToAddScaleFactor.
    /// </summary>
    public static void AddTexture (Texture read, RenderTexture write, Texture toAdd, float toAddScaleFactor, Vector2 mainEncodedMinMax,
        Vector2 toAddEncodedMinMax)
    {
        AddTextureMaterial.SetTexture ("_OtherTex", toAdd);
        AddTextureMaterial.SetFloat ("_ToAddScaleFactor", toAddScaleFactor);
        SetEncodedMinMax (AddTextureMaterial, mainEncodedMinMax, "Main");
        SetEncodedMinMax (AddTextureMaterial, toAddEncodedMinMax, "Other");
        ApplyMaterial (read, write, AddTextureMaterial);
    }


    /// <summary>
    /// Uses the unprefixed encoding uniforms, _EncodedMin and _EncodedRange, for the texture being
    /// scaled.
    /// </summary>
    public static void Scale (Texture read, RenderTexture write, float factor, Vector2 encodedMinMax)
    {
        ScaleTextureMaterial.SetFloat ("_Value", factor);
        SetEncodedMinMax (ScaleTextureMaterial, encodedMinMax);
        ApplyMaterial (read, write, ScaleTextureMaterial);
    }

    
    /// <summary>
    /// When setPropertiesOnMaterial is false, no uniforms are set. The pass then reuses the
    /// divergence texture and both encodings left on the shared material by an earlier call, and
    /// ignores the divergence and encoding arguments. The first call in a sequence must therefore
    /// pass true. Later calls can pass false while only swapping pressureRead and pressureWrite.
    /// </summary>
    public static void CalcIncompressiblePressure (Texture pressureRead, RenderTexture pressureWrite, Texture divergence, bool setPropertiesOnMaterial,
        Vector2 pressureEncodedMinMax, Vector2 divergenceEncodedMinMax)
    {
        if (setPropertiesOnMaterial)
        {
            SetEncodedMinMax (CalcIncompressiblePressureMaterial, pressureEncodedMinMax, "Pressure");
            SetEncodedMinMax (CalcIncompressiblePressureMaterial, divergenceEncodedMinMax, "Divergence");
            CalcIncompressiblePressureMaterial.SetTexture ("_Divergence", divergence);
        }

        ApplyMaterial (pressureRead, pressureWrite, CalcIncompressiblePressureMaterial);
    }


    /// <summary>
    /// Both velocity components are corrected from the same pressure and density textures and
    /// encodings. The X texture is written before the Y texture.
    /// </summary>
    public static void EnforceIncompressibility (Texture velocityXRead, RenderTexture velocityXWrite, Texture velocityYRead, RenderTexture velocityYWrite,
        Texture pressure, Texture density, Vector2 pressureEncodedMinMax, Vector2 densityEncodedMinMax)
    {   
        EnforceIncompressibility (EnforceIncompressibilityXMaterial, velocityXRead, velocityXWrite, pressure, density, pressureEncodedMinMax, densityEncodedMinMax);
        EnforceIncompressibility (EnforceIncompressibilityYMaterial, velocityYRead, velocityYWrite, pressure, density, pressureEncodedMinMax, densityEncodedMinMax);
    }


    /// <summary>
    /// Sets the pressure and density encodings under their own prefixes and binds both textures.
    /// Then it blits one velocity component through the given material.
    /// </summary>
    private static void EnforceIncompressibility (Material material, Texture velocityRead, RenderTexture velocityWrite, Texture pressure, Texture density,
        Vector2 pressureEncodedMinMax, Vector2 densityEncodedMinMax)
    {
        SetEncodedMinMax (material, pressureEncodedMinMax, "Pressure");
        SetEncodedMinMax (material, densityEncodedMinMax, "Density");

        material.SetTexture ("_Pressure", pressure);
        material.SetTexture ("_Density", density);
        ApplyMaterial (velocityRead, velocityWrite, material);
    }


    /// <summary>
    /// Both velocity textures are bound as named uniforms. velocityXRead also serves as the Blit
    /// source, so it is bound a second time as _MainTex. The output encoding uses the unprefixed
    /// uniform names.
    /// </summary>
    public static void CalcDivergence (Texture velocityXRead, Texture velocityYRead, RenderTexture divergenceWrite, Vector2 divergenceEncodedMinMax)
    {
        CalcDivergenceMaterial.SetTexture ("_VelocityX", velocityXRead);
        CalcDivergenceMaterial.SetTexture ("_VelocityY", velocityYRead);

        SetEncodedMinMax (CalcDivergenceMaterial, divergenceEncodedMinMax);

        ApplyMaterial (velocityXRead, divergenceWrite, CalcDivergenceMaterial);
    }


    /// <summary>
    /// Unlike color and velocity advection, this pass takes an encoding range, because the scalar
    /// texture is stored encoded. The two velocity textures supply the field the scalar is carried
    /// along. Dissipation and speed factors are passed through unchanged.
    /// </summary>
    public static void AdvectScalar 
        (Texture velocityX, Texture velocityY, RenderTexture scalarRead, RenderTexture scalarWrite, float dissipationFactor, float speedFactor,
        Vector2 encodedMinMax)
    {
        SetEncodedMinMax (AdvectScalarMaterial, encodedMinMax);
        AdvectScalarMaterial.SetFloat ("_DissipationFactor", dissipationFactor);
        AdvectScalarMaterial.SetFloat ("_SpeedFactor", speedFactor);

        AdvectScalarMaterial.SetTexture ("_VelocityX", velocityX);
        AdvectScalarMaterial.SetTexture ("_VelocityY", velocityY);

        ApplyMaterial (scalarRead, scalarWrite, AdvectScalarMaterial);
    }


    /// <summary>
    /// Advects one component texture at a time, taking no encoding range. velocityX and velocityY
    /// give the field that moves it. The caller chooses which component texture is read and
    /// written.
    /// </summary>
    public static void AdvectVelocityComponent (Texture velocityX, Texture velocityY, RenderTexture velocityComponentRead, RenderTexture velocityComponentWrite, float dissipationFactor, float speedFactor)
    {
        AdvectVelocityMaterial.SetFloat ("_DissipationFactor", dissipationFactor);
        AdvectVelocityMaterial.SetFloat ("_SpeedFactor", speedFactor);

        AdvectVelocityMaterial.SetTexture ("_VelocityX", velocityX);
        AdvectVelocityMaterial.SetTexture ("_VelocityY", velocityY);

        ApplyMaterial (velocityComponentRead, velocityComponentWrite, AdvectVelocityMaterial);
    }


    /// <summary>
    /// Same inputs as velocity advection, applied to a color texture through its own material,
    /// again with no encoding range.
    /// </summary>
    public static void AdvectColor (Texture velocityX, Texture velocityY, RenderTexture colorRead, RenderTexture colorWrite, float dissipationFactor, float speedFactor)
    {
        AdvectColorMaterial.SetFloat ("_DissipationFactor", dissipationFactor);
        AdvectColorMaterial.SetFloat ("_SpeedFactor", speedFactor);

        AdvectColorMaterial.SetTexture ("_VelocityX", velocityX);
        AdvectColorMaterial.SetTexture ("_VelocityY", velocityY);

        ApplyMaterial (colorRead, colorWrite, AdvectColorMaterial);
    }


    /// <summary>
    /// Adds a single scalar value, unlike the velocity splat's vector. The value goes in around
    /// position within radius, scaled through the unprefixed encoding of the target texture.
    /// </summary>
    public static void AddParticleSplat (Texture read, RenderTexture write, float radius, float value, Vector2 position, Vector2 encodedMinMax, Vector2 textureSizeRatio)
    {
        SetEncodedMinMax (AddParticleSplatMaterial, encodedMinMax);
        AddParticleSplatMaterial.SetFloat ("_Radius", radius);
        AddParticleSplatMaterial.SetVector ("_Position", position);
        AddParticleSplatMaterial.SetFloat ("_Value", value);
        AddParticleSplatMaterial.SetVector ("_TextureSizeRatio", textureSizeRatio);

        ApplyMaterial (read, write, AddParticleSplatMaterial);
    }


    /// <summary>
    /// min and max are packed into one vector as _MinMax, x then y. They are separate from
    /// readEncodedMinMax, which describes how the input texture is encoded.
    /// </summary>
    public static void Normalize (Texture read, RenderTexture write, float min, float max, Vector2 readEncodedMinMax)
    {
        SetEncodedMinMax (NormalizeMaterial, readEncodedMinMax);
        NormalizeMaterial.SetVector ("_MinMax", new Vector2 (min, max));
        ApplyMaterial (read, write, NormalizeMaterial);
    }

    /// <summary>
    /// Both component passes get the same single value, position and radius. Each material's shader
    /// decides how that value becomes its component's change. X is written before Y.
    /// </summary>
    public static void AddRotationalSplat (Texture velocityXRead, RenderTexture velocityXWrite, Texture velocityYRead, RenderTexture velocityYWrite,
        float radius, float value, Vector2 position, Vector2 textureSizeRatio)
    {
        AddRotationalSplat (AddRotationalSplatXMaterial, velocityXRead, velocityXWrite, radius, value, position, textureSizeRatio);
        AddRotationalSplat (AddRotationalSplatYMaterial, velocityYRead, velocityYWrite, radius, value, position, textureSizeRatio);
    }


    /// <summary>
    /// Per-component helper. It sets the splat uniforms on the given material and blits one
    /// velocity component.
    /// </summary>
    private static void AddRotationalSplat 
        (Material material, Texture velocityRead, RenderTexture velocityWrite, float radius, float value, Vector2 position, Vector2 textureSizeRatio)
    {
        material.SetFloat ("_Radius", radius);
        material.SetFloat ("_Value", value);
        material.SetVector ("_Position", position);
        material.SetVector ("_TextureSizeRatio", textureSizeRatio);
        ApplyMaterial (velocityRead, velocityWrite, material);
    }


    /// <summary>
    /// Both components go through the one ApplyViscosity material. Each blit is issued right after
    /// its uniforms are set, so the identical alpha and rBeta are simply written twice.
    /// </summary>
    public static void ApplyViscosity 
        (Texture velocityXRead, RenderTexture velocityXWrite, Texture velocityYRead, RenderTexture velocityYWrite, float alpha, float rBeta)
    {
        ApplyViscosity (velocityXRead, velocityXWrite, alpha, rBeta);
        ApplyViscosity (velocityYRead, velocityYWrite, alpha, rBeta);
    }


    /// <summary>
    /// Sets _Alpha and _rBeta on the shared viscosity material, then blits one component.
    /// </summary>
    private static void ApplyViscosity 
        (Texture velocityRead, RenderTexture velocityWrite, float alpha, float rBeta)
    {
        ApplyViscosityMaterial.SetFloat ("_Alpha", alpha);
        ApplyViscosityMaterial.SetFloat ("_rBeta", rBeta);
        ApplyMaterial (velocityRead, velocityWrite, ApplyViscosityMaterial);
    }


    /// <summary>
    /// Unlike ClearTexture, the fill value is a single float. It is written through the target's
    /// encoding range, set under the unprefixed uniform names. The Blit source is null.
    /// </summary>
    public static void ClearARGB32Encoded (RenderTexture write, float defaultValue, Vector2 encodedMinMax)
    {
        ClearARGB32EncodedMaterial.SetFloat ("_Value", defaultValue);
        SetEncodedMinMax (ClearARGB32EncodedMaterial, encodedMinMax);
        ApplyMaterial (null, write, ClearARGB32EncodedMaterial);
    }


    /// <summary>
    /// colorRamp is bound as _ColorRamp alongside the float value. The shader therefore has both
    /// when it writes the splat into the color texture.
    /// </summary>
    public static void AddColorSplat (Texture read, RenderTexture write, Texture colorRamp, float radius, float value, Vector2 position, Vector2 textureSizeRatio)
    {
        AddColorSplatMaterial.SetFloat ("_Radius", radius);
        AddColorSplatMaterial.SetVector ("_Position", position);
        AddColorSplatMaterial.SetFloat ("_Value", value);
        AddColorSplatMaterial.SetTexture ("_ColorRamp", colorRamp);
        AddColorSplatMaterial.SetVector ("_TextureSizeRatio", textureSizeRatio);

        ApplyMaterial (read, write, AddColorSplatMaterial);
    }


    /// <summary>
    /// No uniforms; the output depends only on read and the RenderTexels shader.
    /// </summary>
    public static void RenderTexels (Texture read, RenderTexture write)
    {
        ApplyMaterial (read, write, RenderTexelsMaterial);
    }


    /// <summary>
    /// No uniforms; draws read into write through the RenderTexture shader.
    /// </summary>
    public static void RenderToTexture (Texture read, RenderTexture write)
    {
        ApplyMaterial (read, write, RenderTextureMaterial);
    }


    /// <summary>
    /// The source and destination each get their own encoding under the Read and Write prefixes. A
    /// copy can therefore move values from one encoded range into another.
    /// </summary>
    public static void CopyTexture (Texture read, RenderTexture write, Vector2 readEncodedMinMax, Vector2 writeEncodedMinMax)
    {
        SetEncodedMinMax (CopyTextureMaterial, readEncodedMinMax, "Read");
        SetEncodedMinMax (CopyTextureMaterial, writeEncodedMinMax, "Write");
        ApplyMaterial (read, write, CopyTextureMaterial);
    }


    /// <summary>
    /// Builds uniform names as underscore, prefix, then EncodedMin or EncodedRange, and stores the
    /// range as max minus min. For example, name "Pressure" with encodedMinMax (-2, 6) sets
    /// _PressureEncodedMin to -2 and _PressureEncodedRange to 8. Calls without a name set
    /// _EncodedMin and _EncodedRange. A pair with x above y is not checked and yields a negative
    /// range.
    /// </summary>
    public static void SetEncodedMinMax (Material material, Vector2 encodedMinMax, string name = "")
    {
        material.SetFloat ("_" + name + "EncodedMin", encodedMinMax.x);
        material.SetFloat ("_" + name + "EncodedRange", encodedMinMax.y - encodedMinMax.x);
    }
}
