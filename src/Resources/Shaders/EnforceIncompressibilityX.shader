// Projection: subtracts the x pressure gradient, divided by the density, from the velocity.
// Density is stored as a fraction of FluidPhysics.MaxDensity (100).
Shader "Fluid/EnforceIncompressibilityX"
{
    Properties
    {
        _MainTex ("Source", 2D) = "white" {}
        _Pressure ("Pressure", 2D) = "white" {}
        _Density ("Density", 2D) = "white" {}
        _PressureEncodedMin ("Pressure encoded min", Float) = 0
        _PressureEncodedRange ("Pressure encoded range", Float) = 1
        _DensityEncodedMin ("Density encoded min", Float) = 0
        _DensityEncodedRange ("Density encoded range", Float) = 1
    }
    SubShader
    {
        Cull Off ZWrite Off ZTest Always
        Pass
        {
            CGPROGRAM
            #pragma vertex vert_img
            #pragma fragment frag
            #include "UnityCG.cginc"
            #include "FluidEncoding.cginc"

            sampler2D _MainTex;
            sampler2D _Pressure;
            float4 _Pressure_TexelSize;
            sampler2D _Density;
            float _PressureEncodedMin;
            float _PressureEncodedRange;
            float _DensityEncodedMin;
            float _DensityEncodedRange;

            fixed4 frag(v2f_img i) : SV_Target
            {
                float velocity = SampleValue(_MainTex, i.uv, VELOCITY_MIN, VELOCITY_RANGE);
                float4 pressure = SampleNeighbours(_Pressure, _Pressure_TexelSize, i.uv, _PressureEncodedMin, _PressureEncodedRange);
                float density = max(SampleValue(_Density, i.uv, _DensityEncodedMin, _DensityEncodedRange) * 100.0, 0.01);
                velocity -= 0.5 * (pressure.y - pressure.x) / density;
                return EncodeValue(velocity, VELOCITY_MIN, VELOCITY_RANGE);
            }
            ENDCG
        }
    }
}
