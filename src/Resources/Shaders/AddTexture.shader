// Adds _OtherTex times _ToAddScaleFactor to the source; each is decoded in its own range, the sum
// is written in the main range.
Shader "Fluid/AddTexture"
{
    Properties
    {
        _MainTex ("Source", 2D) = "white" {}
        _OtherTex ("Other", 2D) = "white" {}
        _ToAddScaleFactor ("Scale factor", Float) = 1
        _MainEncodedMin ("Main encoded min", Float) = 0
        _MainEncodedRange ("Main encoded range", Float) = 1
        _OtherEncodedMin ("Other encoded min", Float) = 0
        _OtherEncodedRange ("Other encoded range", Float) = 1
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
            sampler2D _OtherTex;
            float _ToAddScaleFactor;
            float _MainEncodedMin;
            float _MainEncodedRange;
            float _OtherEncodedMin;
            float _OtherEncodedRange;

            fixed4 frag(v2f_img i) : SV_Target
            {
                float value = SampleValue(_MainTex, i.uv, _MainEncodedMin, _MainEncodedRange);
                value += SampleValue(_OtherTex, i.uv, _OtherEncodedMin, _OtherEncodedRange) * _ToAddScaleFactor;
                return EncodeValue(value, _MainEncodedMin, _MainEncodedRange);
            }
            ENDCG
        }
    }
}
