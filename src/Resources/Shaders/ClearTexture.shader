// Every texel becomes _Value, raw.
Shader "Fluid/ClearTexture"
{
    Properties
    {
        _Value ("Value", Vector) = (0, 0, 0, 0)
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

            float4 _Value;

            fixed4 frag(v2f_img i) : SV_Target
            {
                return _Value;
            }
            ENDCG
        }
    }
}
