// Debug view: each texel's encoded 0..1 value drawn as grey.
Shader "Fluid/RenderTexels"
{
    Properties
    {
        _MainTex ("Source", 2D) = "white" {}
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

            sampler2D _MainTex;

            fixed4 frag(v2f_img i) : SV_Target
            {
                float value = DecodeFloatRGBA(tex2D(_MainTex, i.uv));
                return float4(value, value, value, 1);
            }
            ENDCG
        }
    }
}
