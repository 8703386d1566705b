// Shared by the fluid shaders: the value encoding that BufferedRenderTexture describes, sampling,
// splat falloff and advection.
#ifndef FLUID_ENCODING_INCLUDED
#define FLUID_ENCODING_INCLUDED

// Velocity textures are always encoded over -1..1.
#define VELOCITY_MIN -1.0
#define VELOCITY_RANGE 2.0

// A scalar v is stored as EncodeFloatRGBA((v - min) / range), kept inside [0, 1).
float4 EncodeValue(float v, float encodedMin, float encodedRange)
{
    return EncodeFloatRGBA(clamp((v - encodedMin) / encodedRange, 0.0, 0.99999));
}

float DecodeValue(float4 texel, float encodedMin, float encodedRange)
{
    return DecodeFloatRGBA(texel) * encodedRange + encodedMin;
}

float SampleValue(sampler2D tex, float2 uv, float encodedMin, float encodedRange)
{
    return DecodeValue(tex2D(tex, uv), encodedMin, encodedRange);
}

// Bilinear filtering of decoded values, since blending the encoded bytes would give garbage.
float SampleValueBilinear(sampler2D tex, float4 texelSize, float2 uv, float encodedMin, float encodedRange)
{
    float2 st = uv * texelSize.zw - 0.5;
    float2 f = frac(st);
    float2 corner = (floor(st) + 0.5) * texelSize.xy;
    float a = SampleValue(tex, corner, encodedMin, encodedRange);
    float b = SampleValue(tex, corner + float2(texelSize.x, 0), encodedMin, encodedRange);
    float c = SampleValue(tex, corner + float2(0, texelSize.y), encodedMin, encodedRange);
    float d = SampleValue(tex, corner + texelSize.xy, encodedMin, encodedRange);
    return lerp(lerp(a, b, f.x), lerp(c, d, f.x), f.y);
}

// The four neighbours of a texel as (left, right, bottom, top).
float4 SampleNeighbours(sampler2D tex, float4 texelSize, float2 uv, float encodedMin, float encodedRange)
{
    return float4(
        SampleValue(tex, uv - float2(texelSize.x, 0), encodedMin, encodedRange),
        SampleValue(tex, uv + float2(texelSize.x, 0), encodedMin, encodedRange),
        SampleValue(tex, uv - float2(0, texelSize.y), encodedMin, encodedRange),
        SampleValue(tex, uv + float2(0, texelSize.y), encodedMin, encodedRange));
}

// Distance from the splat's centre, with the axes scaled by the texture's aspect so splats stay round.
float2 SplatOffset(float2 uv, float2 position, float2 textureSizeRatio)
{
    return (uv - position) * textureSizeRatio;
}

// 1 at the centre of a splat, falling smoothly to 0 at its radius.
float SplatFalloff(float2 uv, float2 position, float radius, float2 textureSizeRatio)
{
    float d = length(SplatOffset(uv, position, textureSizeRatio)) / radius;
    return saturate(1.0 - d * d);
}

// Semi-Lagrangian advection: where the fluid now at uv came from one step ago.
float2 AdvectedFrom(float2 uv, sampler2D velocityX, sampler2D velocityY, float4 velocityTexelSize, float speedFactor)
{
    float2 velocity = float2(
        SampleValueBilinear(velocityX, velocityTexelSize, uv, VELOCITY_MIN, VELOCITY_RANGE),
        SampleValueBilinear(velocityY, velocityTexelSize, uv, VELOCITY_MIN, VELOCITY_RANGE));
    return uv - velocity * speedFactor;
}

#endif
