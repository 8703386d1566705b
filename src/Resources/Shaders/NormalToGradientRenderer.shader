// The metal image: a normal from the height's neighbours times _FluidHeightFactor, lit from
// _LightDirection, coloured from the ramp.
Shader "Fluid/NormalToGradientRenderer"
{
    Properties
    {
        _MainTex ("Source", 2D) = "white" {}
        _EncodedMin ("Encoded min", Float) = 0
        _EncodedRange ("Encoded range", Float) = 1
        _ColorRamp ("Colour ramp", 2D) = "white" {}
        _LightDirection ("Light direction", Vector) = (0, 0, 1, 0)
        _FluidHeightFactor ("Height factor", Float) = 250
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
            float _EncodedMin;
            float _EncodedRange;
            sampler2D _ColorRamp;
            float4 _LightDirection;
            float _FluidHeightFactor;

            fixed4 frag(v2f_img i) : SV_Target
            {
                float height = SampleValue(_MainTex, i.uv, _EncodedMin, _EncodedRange);
                float4 n = SampleNeighbours(_MainTex, _MainTex_TexelSize, i.uv, _EncodedMin, _EncodedRange);
                float3 normal = normalize(float3((n.x - n.y) * _FluidHeightFactor * _MainTex_TexelSize.x,
                    (n.z - n.w) * _FluidHeightFactor * _MainTex_TexelSize.y, 1.0));
                float3 toLight = -normalize(_LightDirection.xyz);
                float diffuse = saturate(dot(normal, toLight));
                float specular = pow(saturate(dot(reflect(-toLight, normal), float3(0, 0, 1))), 16.0);
                float4 color = tex2D(_ColorRamp, float2(saturate(height), 0.5));
                return float4(color.rgb * (0.35 + 0.65 * diffuse) + specular * 0.5, 1.0);
            }
            ENDCG
        }
    }
}
