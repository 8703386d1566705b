// The fluid image: the decoded height looked up in the colour ramp.
Shader "Fluid/FluidRenderer"
{
    Properties
    {
        _MainTex ("Source", 2D) = "white" {}
        _EncodedMin ("Encoded min", Float) = 0
        _EncodedRange ("Encoded range", Float) = 1
        _ColorRamp ("Colour ramp", 2D) = "white" {}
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
            float _EncodedMin;
            float _EncodedRange;
            sampler2D _ColorRamp;

            fixed4 frag(v2f_img i) : SV_Target
            {
                float height = SampleValue(_MainTex, i.uv, _EncodedMin, _EncodedRange);
                return tex2D(_ColorRamp, float2(saturate(height), 0.5));
            }
            ENDCG
        }
    }
}
