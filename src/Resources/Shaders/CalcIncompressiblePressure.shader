// One Jacobi iteration of the pressure Poisson equation: (sum of the neighbours - divergence) / 4.
Shader "Fluid/CalcIncompressiblePressure"
{
    Properties
    {
        _MainTex ("Source", 2D) = "white" {}
        _Divergence ("Divergence", 2D) = "white" {}
        _PressureEncodedMin ("Pressure encoded min", Float) = 0
        _PressureEncodedRange ("Pressure encoded range", Float) = 1
        _DivergenceEncodedMin ("Divergence encoded min", Float) = 0
        _DivergenceEncodedRange ("Divergence encoded range", Float) = 1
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
            float4 _MainTex_TexelSize;
            sampler2D _Divergence;
            float _PressureEncodedMin;
            float _PressureEncodedRange;
            float _DivergenceEncodedMin;
            float _DivergenceEncodedRange;

            fixed4 frag(v2f_img i) : SV_Target
            {
                float4 n = SampleNeighbours(_MainTex, _MainTex_TexelSize, i.uv, _PressureEncodedMin, _PressureEncodedRange);
                float divergence = SampleValue(_Divergence, i.uv, _DivergenceEncodedMin, _DivergenceEncodedRange);
                return EncodeValue((n.x + n.y + n.z + n.w - divergence) * 0.25, _PressureEncodedMin, _PressureEncodedRange);
            }
            ENDCG
        }
    }
}
