// Adds _Value with a radial falloff around _Position.
Shader "Fluid/AddParticleSplat"
{
    Properties
    {
        _MainTex ("Source", 2D) = "white" {}
        _Radius ("Radius", Float) = 0.1
        _Position ("Position", Vector) = (0.5, 0.5, 0, 0)
        _TextureSizeRatio ("Texture size ratio", Vector) = (1, 1, 0, 0)
        _Value ("Value", Float) = 1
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
            float _Radius;
            float4 _Position;
            float4 _TextureSizeRatio;
            float _Value;
            float _EncodedMin;
            float _EncodedRange;

            fixed4 frag(v2f_img i) : SV_Target
            {
                float value = SampleValue(_MainTex, i.uv, _EncodedMin, _EncodedRange);
                value += _Value * SplatFalloff(i.uv, _Position.xy, _Radius, _TextureSizeRatio.xy);
                return EncodeValue(value, _EncodedMin, _EncodedRange);
            }
            ENDCG
        }
    }
}
