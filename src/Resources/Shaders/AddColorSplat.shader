// Adds dye coloured from the ramp: the stronger the splat (_Value near the centre), the further along
// the ramp its colour is taken.
Shader "Fluid/AddColorSplat"
{
    Properties
    {
        _MainTex ("Source", 2D) = "white" {}
        _Radius ("Radius", Float) = 0.1
        _Position ("Position", Vector) = (0.5, 0.5, 0, 0)
        _TextureSizeRatio ("Texture size ratio", Vector) = (1, 1, 0, 0)
        _Value ("Value", Float) = 1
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
            float _Radius;
            float4 _Position;
            float4 _TextureSizeRatio;
            float _Value;
            sampler2D _ColorRamp;

            fixed4 frag(v2f_img i) : SV_Target
            {
                float strength = saturate(_Value * SplatFalloff(i.uv, _Position.xy, _Radius, _TextureSizeRatio.xy));
                float4 dye = tex2D(_ColorRamp, float2(strength, 0.5));
                return saturate(tex2D(_MainTex, i.uv) + dye * strength);
            }
            ENDCG
        }
    }
}
