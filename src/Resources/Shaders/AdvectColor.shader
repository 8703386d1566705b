// Semi-Lagrangian advection of plain RGBA dye along the velocity field, faded by _DissipationFactor.
Shader "Fluid/AdvectColor"
{
    Properties
    {
        _MainTex ("Source", 2D) = "white" {}
        _VelocityX ("Velocity X", 2D) = "white" {}
        _VelocityY ("Velocity Y", 2D) = "white" {}
        _DissipationFactor ("Dissipation factor", Float) = 1
        _SpeedFactor ("Speed factor", Float) = 0.03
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
            sampler2D _VelocityX;
            float4 _VelocityX_TexelSize;
            sampler2D _VelocityY;
            float _DissipationFactor;
            float _SpeedFactor;

            fixed4 frag(v2f_img i) : SV_Target
            {
                float2 from = AdvectedFrom(i.uv, _VelocityX, _VelocityY, _VelocityX_TexelSize, _SpeedFactor);
                return tex2D(_MainTex, from) * _DissipationFactor;
            }
            ENDCG
        }
    }
}
