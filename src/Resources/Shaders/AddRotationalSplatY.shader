// Swirl: inside _Radius the velocity is replaced, more so near the centre, by a rotation around
// _Position that is still at the centre and fastest at the edge. Repeated every frame it stirs a whirlpool.
Shader "Fluid/AddRotationalSplatY"
{
    Properties
    {
        _MainTex ("Source", 2D) = "white" {}
        _Radius ("Radius", Float) = 0.1
        _Value ("Spin", Float) = 1
        _Position ("Position", Vector) = (0.5, 0.5, 0, 0)
        _TextureSizeRatio ("Texture size ratio", Vector) = (1, 1, 0, 0)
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
            float _Value;
            float4 _Position;
            float4 _TextureSizeRatio;

            fixed4 frag(v2f_img i) : SV_Target
            {
                float velocity = SampleValue(_MainTex, i.uv, VELOCITY_MIN, VELOCITY_RANGE);
                float2 offset = SplatOffset(i.uv, _Position.xy, _TextureSizeRatio.xy) / _Radius;
                float spin = offset.x * _Value;
                velocity = lerp(velocity, spin, SplatFalloff(i.uv, _Position.xy, _Radius, _TextureSizeRatio.xy));
                return EncodeValue(velocity, VELOCITY_MIN, VELOCITY_RANGE);
            }
            ENDCG
        }
    }
}
