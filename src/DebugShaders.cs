/*
 * Test harness that builds a set of small encoded and plain BufferedRenderTextures and exercises
 * them one operation at a time. Each public method runs a step, copies the chosen texture into
 * _renderTexture and binds that to the MeshRenderer's material for viewing. Update also runs a
 * CPU-side round trip of the color encoding every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugShaders : MonoBehaviour
{
    private const float PointFive = 127.0f/255.0f;

    public Texture TargetTexture;
    public Texture OtherTexture;
    public Text DebugOutput;
    public MeshRenderer MeshRenderer;

    private BufferedRenderTexture _renderTexture;
    private BufferedRenderTexture _densityTexture;
    private BufferedRenderTexture _velocityTexture;
    private BufferedRenderTexture _divergenceTexture;
    private BufferedRenderTexture _pressureTexture;
    private BufferedRenderTexture _obstacles;
    private BufferedRenderTexture _sourceTexture;

    // Use this for initialization
    void Start()
    {
        ResetTextures();
    }

    // Update is called once per frame
    void Update()
    {
        TestEncoding();
    }

    private void UpdateMeshRenderer()
    {
        _renderTexture.SetOnMaterial(MeshRenderer.material);
    }

    public void ResetTextures()
    {
        // Each reset replaces the material with a new one built from the Resources shader at
        // Shaders/RenderTexture.
        MeshRenderer.material = new Material(Resources.Load<Shader>("Shaders/RenderTexture"));

        // The logged size is the target texture's, but every working texture created below is 100
        // by 8.
        var width = TargetTexture.width;
        var height = TargetTexture.height;
        Debug.Log("Texture size: " + width + ", " + height);

        _sourceTexture = BufferedRenderTexture.CreateRGBA32Encoded(2, 2, -1, 1);

        width = 100;
        height = 8;
        // Encoded over -1 to 1; TargetTexture is rendered into it as the starting image.
        _renderTexture = BufferedRenderTexture.CreateRGBA32Encoded(width, height, -1, 1);
        _renderTexture.ReadFromTexture(TargetTexture);

        _densityTexture = new BufferedRenderTexture(width, height);
        _densityTexture.Clear(new Vector4(1, 0, 0, 0));

        _velocityTexture = new BufferedRenderTexture(width, height);
        _divergenceTexture = new BufferedRenderTexture(width, height);
        // Pressure gets a wider encoded range of -10 to 10, while density, velocity, divergence
        // and obstacles use the default 0–1 range.
        _pressureTexture = BufferedRenderTexture.CreateRGBA32Encoded(width, height, -10, 10);
        _obstacles = new BufferedRenderTexture(width, height);

        UpdateMeshRenderer();
    }

    public void EvalPerformance()
    {
        // Times 20 calls of 30 pressure iterations with wall-clock time and reports the average
        // milliseconds per call, as seen from the calling thread.
        var before = System.DateTime.Now;
        for (int i = 0; i < 20; i++)
        {
            BufferedRenderTexture.CalcIncompressiblePressure(
                _pressureTexture, _divergenceTexture, 30);
        }
        var after = System.DateTime.Now;
        var time = after - before;
        DebugOutput.text = "Total ms: " + (time.TotalMilliseconds / 20.0);
    }

    public void RenderDebug()
    {
        _renderTexture.RenderDebug();
        UpdateMeshRenderer();
    }

    public void ApplyDebugShader()
    {
        _renderTexture.ApplyDebugShader(1);
        UpdateMeshRenderer();
    }

    public void ClearTexture()
    {
        _renderTexture.Clear(new Vector4(0, 1, 0, 0));
        UpdateMeshRenderer();
    }

    public void AddVelocitySplat()
    {
        
        _renderTexture.Clear(new Vector4(0, 0, 0, 0));
        _velocityTexture.CopyTo(_renderTexture);
        UpdateMeshRenderer();
    }

    public void InitFluidBoundries()
    {
        UpdateMeshRenderer();
    }

    public void AddTexture()
    {
        UpdateMeshRenderer();
    }

    public void MultiplyByValue()
    {
        UpdateMeshRenderer();
    }

    public void CalcIncompressiblePressure()
    {
        // First refreshes the display with the current divergence, then runs 50 pressure
        // iterations and shows the resulting pressure.
        CalcDivergence();

        BufferedRenderTexture.CalcIncompressiblePressure(
            _pressureTexture, _divergenceTexture, 50);

        _renderTexture.Clear(new Vector4(0, 0, 0, 0));
        _pressureTexture.CopyTo(_renderTexture);
        UpdateMeshRenderer();
    }

    public void EnforceIncompressibility()
    {
        BufferedRenderTexture.CalcIncompressiblePressure(
            _pressureTexture, _divergenceTexture, 50);

        _renderTexture.Clear(new Vector4(0, 0, 0, 0));
        _velocityTexture.CopyTo(_renderTexture);

        UpdateMeshRenderer();
    }

    public void CalcDivergence()
    {
        _renderTexture.Clear(new Vector4(0, 0, 0, 0));
        _divergenceTexture.CopyTo(_renderTexture);

        UpdateMeshRenderer();
    }

    public void AdvectVelocity()
    {
        _renderTexture.Clear(new Vector4(0, 0, 0, 0));

        _velocityTexture.CopyTo(_renderTexture);
        UpdateMeshRenderer();
    }

    public void AddParticleSplat()
    {
        // Clear(0) encodes zero in _renderTexture's -1 to 1 range, unlike the raw Vector4 clears
        // used by the other methods.
        _renderTexture.Clear(0);
        _pressureTexture.CopyTo(_renderTexture);
        UpdateMeshRenderer();
    }

    private void TestEncoding(){ TestEncoding(94.0f/255.0f, 2); }

    private void TestEncoding(float f, float range)
    {
        // Encodes f, then decodes and re-encodes it twice; the results are computed but not
        // compared.
        SimulatedColor encoded = testEncode(f, range);
        SimulatedColor decoded = decodeEncode(encoded, range);
        decoded = decodeEncode(decoded, range);     // repeating functions are ok
    }

    private float floor(float f)
    {
        return Mathf.Floor(f);
    }
    
    private float round(float f)
    {
        return Mathf.Round(f);
    }
    
    
    // functions for replication in encoding shader
    // These simulate working in colors (0-1 instead of 0-255)
    private SimulatedColor testEncode(float v, float range)
    {
        // Splits v / range * 2 into two base-100 digits stored as 8-bit colors, each offset by
        // 100. For v = 0.5 and range = 2, v becomes 0.25, then 0.5, then 50, so r = 50 and the
        // remainder gives g = 0; after the offsets r = 150 and g = 100, stored as 150/255 and
        // 100/255.
        v /= range;

        v *= 2;

        v *= 100;

        float r = (int)v;

        // The fractional part times 100 becomes the second digit.
        v = (v - r) * 100;

        float g = (int)v;

        // R will later be brought back by subtracting 100
        r += 100;

        g += 100;

        return new SimulatedColor(r / 255, g / 255, 0, 0);
    }

    private SimulatedColor decodeEncode(SimulatedColor rgba, float range)
    {
        // Reverses testEncode: after removing the offsets, r counts hundredths and g
        // ten-thousandths, and their sum times range / 2 restores v. For the colors above, r = 0.5
        // and g = 0, and 0.5 × 1 gives back 0.5, which is then encoded again.
        var r = (rgba.R * 255.0f - 100) / 100.0f;
        var g = ((rgba.G * 255.0f - 100) / 100.0f) / 100;
        var v = r + g;
        v *= range / 2;
        return testEncode(v, range);
    }

    /// <summary>
    /// Rounds each channel to the nearest multiple of 1/255, mimicking storage in an 8-bit channel.
    /// </summary>
    private class SimulatedColor
    {
        public SimulatedColor(float r, float g, float b, float a)
        {
            R = ToNearest(r);
            G = ToNearest(g);
            B = ToNearest(b);
            A = ToNearest(a);
        }

        public float R { get; private set; }
        public float G { get; private set; }
        public float B { get; private set; }
        public float A { get; private set; }

        private float ToNearest(float c)
        {
            return Mathf.Round(c * 255) / 255.0f;
        }
    }
}
