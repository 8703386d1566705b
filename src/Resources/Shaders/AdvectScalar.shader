// Semi-Lagrangian advection of an encoded scalar along the velocity field, faded by _DissipationFactor.
Shader "Fluid/AdvectScalar"
{
    Properties
    {
        _MainTex ("Source", 2D) = "white" {}
        _VelocityX ("Velocity X", 2D) = "white" {}
        _VelocityY ("Velocity Y", 2D) = "white" {}
        _DissipationFactor ("Dissipation factor", Float) = 1
        _SpeedFactor ("Speed factor", Float) = 0.03
        _EncodedMin ("Encoded min", Float) = 0
        _EncodedRange ("Encoded range", Float) = 1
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
            sampler2D _VelocityX;
            float4 _VelocityX_TexelSize;
            sampler2D _VelocityY;
            float _DissipationFactor;
            float _SpeedFactor;
            float _EncodedMin;
            float _EncodedRange;

            fixed4 frag(v2f_img i) : SV_Target
            {
                float2 from = AdvectedFrom(i.uv, _VelocityX, _VelocityY, _VelocityX_TexelSize, _SpeedFactor);
                float value = SampleValueBilinear(_MainTex, _MainTex_TexelSize, from, _EncodedMin, _EncodedRange);
                return EncodeValue(value * _DissipationFactor, _EncodedMin, _EncodedRange);
            }
            ENDCG
        }
    }
}
