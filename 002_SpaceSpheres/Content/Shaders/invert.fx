// One minus the colour; alpha is kept.

texture ColorMapTexture;
float2 pixel;

sampler ColorMapSampler = sampler_state
{
    Texture = <ColorMapTexture>;
};

float4 main(float2 texCoord : TEXCOORD0) : COLOR0
{
    float4 color = tex2D(ColorMapSampler, texCoord);
    return float4(1 - color.rgb, color.a);
}

technique Invert
{
    pass Pass0
    {
        PixelShader = compile ps_2_0 main();
    }
}
