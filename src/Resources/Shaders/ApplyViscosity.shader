// One Jacobi diffusion step of a velocity component: (left + right + bottom + top + _Alpha * centre) * _rBeta.
Shader "Fluid/ApplyViscosity"
{
    Properties
    {
        _MainTex ("Source", 2D) = "white" {}
        _Alpha ("Alpha", Float) = 1
        _rBeta ("Reciprocal beta", Float) = 0.2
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
            float _Alpha;
            float _rBeta;

            fixed4 frag(v2f_img i) : SV_Target
            {
                float4 n = SampleNeighbours(_MainTex, _MainTex_TexelSize, i.uv, VELOCITY_MIN, VELOCITY_RANGE);
                float centre = SampleValue(_MainTex, i.uv, VELOCITY_MIN, VELOCITY_RANGE);
                return EncodeValue((n.x + n.y + n.z + n.w + _Alpha * centre) * _rBeta, VELOCITY_MIN, VELOCITY_RANGE);
            }
            ENDCG
        }
    }
}
