// Every texel becomes _Value, encoded.
Shader "Fluid/ClearARGB32Encoded"
{
    Properties
    {
        _Value ("Value", Float) = 0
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

            float _Value;
            float _EncodedMin;
            float _EncodedRange;

            fixed4 frag(v2f_img i) : SV_Target
            {
                return EncodeValue(_Value, _EncodedMin, _EncodedRange);
            }
            ENDCG
        }
    }
}
