// Debug test pattern: the source with a checkerboard of its texture coordinates laid over it.
Shader "Fluid/DebugShader"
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
                float checker = fmod(floor(i.uv.x * 10.0) + floor(i.uv.y * 10.0), 2.0);
                return lerp(tex2D(_MainTex, i.uv), float4(i.uv, 0, 1), 0.5 * checker);
            }
            ENDCG
        }
    }
}
