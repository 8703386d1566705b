// Semi-Lagrangian advection of one velocity component (_MainTex) along the velocity field.
Shader "Fluid/AdvectVelocityComponent"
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
            float4 _MainTex_TexelSize;
            sampler2D _VelocityX;
            float4 _VelocityX_TexelSize;
            sampler2D _VelocityY;
            float _DissipationFactor;
            float _SpeedFactor;

            fixed4 frag(v2f_img i) : SV_Target
            {
                float2 from = AdvectedFrom(i.uv, _VelocityX, _VelocityY, _VelocityX_TexelSize, _SpeedFactor);
                float velocity = SampleValueBilinear(_MainTex, _MainTex_TexelSize, from, VELOCITY_MIN, VELOCITY_RANGE);
                return EncodeValue(velocity * _DissipationFactor, VELOCITY_MIN, VELOCITY_RANGE);
            }
            ENDCG
        }
    }
}
