// Re-encodes the source from the read range into the write range.
Shader "Fluid/CopyTexture"
{
    Properties
    {
        _MainTex ("Source", 2D) = "white" {}
        _ReadEncodedMin ("Read encoded min", Float) = 0
        _ReadEncodedRange ("Read encoded range", Float) = 1
        _WriteEncodedMin ("Write encoded min", Float) = 0
        _WriteEncodedRange ("Write encoded range", Float) = 1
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
            float _ReadEncodedMin;
            float _ReadEncodedRange;
            float _WriteEncodedMin;
            float _WriteEncodedRange;

            fixed4 frag(v2f_img i) : SV_Target
            {
                return EncodeValue(SampleValue(_MainTex, i.uv, _ReadEncodedMin, _ReadEncodedRange), _WriteEncodedMin, _WriteEncodedRange);
            }
            ENDCG
        }
    }
}
