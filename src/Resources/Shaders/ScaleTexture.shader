// Multiplies the decoded value by _Value.
Shader "Fluid/ScaleTexture"
{
    Properties
    {
        _MainTex ("Source", 2D) = "white" {}
        _Value ("Factor", Float) = 1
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
            float _Value;
            float _EncodedMin;
            float _EncodedRange;

            fixed4 frag(v2f_img i) : SV_Target
            {
                return EncodeValue(SampleValue(_MainTex, i.uv, _EncodedMin, _EncodedRange) * _Value, _EncodedMin, _EncodedRange);
            }
            ENDCG
        }
    }
}
