// Stand-in for the Unity engine's shader include UnityCG.cginc, for the shader check only: the
// image-effect vertex program, the RGBA float packing and the fixed types that the shaders use.
#ifndef UNITY_CG_INCLUDED
#define UNITY_CG_INCLUDED

#define fixed half
#define fixed2 half2
#define fixed3 half3
#define fixed4 half4

float4x4 UNITY_MATRIX_MVP;

struct appdata_img
{
    float4 vertex : POSITION;
    half2 texcoord : TEXCOORD0;
};

struct v2f_img
{
    float4 pos : SV_POSITION;
    half2 uv : TEXCOORD0;
};

v2f_img vert_img(appdata_img v)
{
    v2f_img o;
    o.pos = mul(UNITY_MATRIX_MVP, v.vertex);
    o.uv = v.texcoord;
    return o;
}

// Packs a value in [0, 1) into four 8-bit channels, and back.
inline float4 EncodeFloatRGBA(float v)
{
    float4 enc = float4(1.0, 255.0, 65025.0, 16581375.0) * v;
    enc = frac(enc);
    enc -= enc.yzww * float4(1.0 / 255.0, 1.0 / 255.0, 1.0 / 255.0, 0.0);
    return enc;
}

inline float DecodeFloatRGBA(float4 enc)
{
    return dot(enc, float4(1.0, 1.0 / 255.0, 1.0 / 65025.0, 1.0 / 16581375.0));
}

#endif
