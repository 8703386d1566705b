// Maps _MinMax.x.._MinMax.y of the decoded source onto 0..1, written in the 0..1 encoding.
Shader "Fluid/Normalize"
{
    Properties
    {
        _MainTex ("Source", 2D) = "white" {}
        _MinMax ("Min and max", Vector) = (0, 1, 0, 0)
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
            float4 _MinMax;
            float _EncodedMin;
            float _EncodedRange;

            fixed4 frag(v2f_img i) : SV_Target
            {
                float value = SampleValue(_MainTex, i.uv, _EncodedMin, _EncodedRange);
                return EncodeValue((value - _MinMax.x) / (_MinMax.y - _MinMax.x), 0, 1);
            }
            ENDCG
        }
    }
}
