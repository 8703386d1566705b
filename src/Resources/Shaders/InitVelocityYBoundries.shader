// Closed walls: the y velocity is stopped in the border texels it would cross.
Shader "Fluid/InitVelocityYBoundries"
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
                if (i.uv.y < _MainTex_TexelSize.y || i.uv.y > 1.0 - _MainTex_TexelSize.y)
                {
                    velocity = 0;
                }
                return EncodeValue(velocity, VELOCITY_MIN, VELOCITY_RANGE);
            }
            ENDCG
        }
    }
}
