// Circular waves around CenterCoord (UV). Each lookup moves along the radius from the centre by
// Distortion * sin(2 pi (radius / WaveLength - Cycle)), with the distance, WaveLength and
// Distortion in pixels; Cycle is the phase in whole cycles, so a growing Cycle moves the waves
// outward.

texture ColorMapTexture;
float2 pixel;
float2 CenterCoord = float2(0.5, 0.5);
float WaveLength = 32;
float Distortion;
float Cycle;

sampler ColorMapSampler = sampler_state
{
    Texture = <ColorMapTexture>;
};

float4 main(float2 texCoord : TEXCOORD0) : COLOR0
{
    float2 delta = (texCoord - CenterCoord) / pixel;
    float radius = length(delta);
    float shift = Distortion * sin(6.28318531 * (radius / WaveLength - Cycle));
    float2 radial = delta / max(radius, 0.001);
    return tex2D(ColorMapSampler, texCoord + radial * shift * pixel);
}

technique Ripple
{
    pass Pass0
    {
        PixelShader = compile ps_2_0 main();
    }
}
