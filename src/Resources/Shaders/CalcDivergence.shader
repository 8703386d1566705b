// Divergence of the velocity by central differences, encoded in the divergence range.
Shader "Fluid/CalcDivergence"
{
    Properties
    {
        _MainTex ("Source", 2D) = "white" {}
        _VelocityX ("Velocity X", 2D) = "white" {}
        _VelocityY ("Velocity Y", 2D) = "white" {}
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
            sampler2D _VelocityX;
            float4 _VelocityX_TexelSize;
            sampler2D _VelocityY;
            float _EncodedMin;
            float _EncodedRange;

            fixed4 frag(v2f_img i) : SV_Target
            {
                float4 x = SampleNeighbours(_VelocityX, _VelocityX_TexelSize, i.uv, VELOCITY_MIN, VELOCITY_RANGE);
                float4 y = SampleNeighbours(_VelocityY, _VelocityX_TexelSize, i.uv, VELOCITY_MIN, VELOCITY_RANGE);
                return EncodeValue(0.5 * ((x.y - x.x) + (y.w - y.z)), _EncodedMin, _EncodedRange);
            }
            ENDCG
        }
    }
}
