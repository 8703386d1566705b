// Closed walls: the x velocity is stopped in the border texels it would cross.
Shader "Fluid/InitVelocityXBoundries"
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
            #include "FluidEncoding.cginc"

            sampler2D _MainTex;
            float4 _MainTex_TexelSize;

            fixed4 frag(v2f_img i) : SV_Target
            {
                float velocity = SampleValue(_MainTex, i.uv, VELOCITY_MIN, VELOCITY_RANGE);
                if (i.uv.x < _MainTex_TexelSize.x || i.uv.x > 1.0 - _MainTex_TexelSize.x)
                {
                    velocity = 0;
                }
                return EncodeValue(velocity, VELOCITY_MIN, VELOCITY_RANGE);
            }
            ENDCG
        }
    }
}
