// Adds the y component of _Value to the velocity, with a radial falloff around _Position.
Shader "Fluid/AddVelocitySplatY"
{
    Properties
    {
        _MainTex ("Source", 2D) = "white" {}
        _Radius ("Radius", Float) = 0.1
        _Position ("Position", Vector) = (0.5, 0.5, 0, 0)
        _TextureSizeRatio ("Texture size ratio", Vector) = (1, 1, 0, 0)
        _Value ("Velocity", Vector) = (0, 0, 0, 0)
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
            float4 _Value;

            fixed4 frag(v2f_img i) : SV_Target
            {
                float velocity = SampleValue(_MainTex, i.uv, VELOCITY_MIN, VELOCITY_RANGE);
                velocity += _Value.y * SplatFalloff(i.uv, _Position.xy, _Radius, _TextureSizeRatio.xy);
                return EncodeValue(velocity, VELOCITY_MIN, VELOCITY_RANGE);
            }
            ENDCG
        }
    }
}
