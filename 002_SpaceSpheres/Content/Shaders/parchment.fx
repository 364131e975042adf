// A sepia tone: each channel a weighted mix of red, green and blue, warm and slightly faded like
// old paper; alpha is kept.

texture ColorMapTexture;
float2 pixel;

sampler ColorMapSampler = sampler_state
{
    Texture = <ColorMapTexture>;
};

float4 main(float2 texCoord : TEXCOORD0) : COLOR0
{
    float4 color = tex2D(ColorMapSampler, texCoord);
    float3 sepia = float3(dot(color.rgb, float3(0.393, 0.769, 0.189)),
                          dot(color.rgb, float3(0.349, 0.686, 0.168)),
                          dot(color.rgb, float3(0.272, 0.534, 0.131)));
    return float4(saturate(sepia), color.a);
}

technique Parchment
{
    pass Pass0
    {
        PixelShader = compile ps_2_0 main();
    }
}
