// Mixes the picture toward fadeColor by amount: 0 leaves it as it is, 1 gives fadeColor alone.

texture ColorMapTexture;
float2 pixel;
float amount;
float4 fadeColor;

sampler ColorMapSampler = sampler_state
{
    Texture = <ColorMapTexture>;
};

float4 main(float2 texCoord : TEXCOORD0) : COLOR0
{
    float4 color = tex2D(ColorMapSampler, texCoord);
    return lerp(color, fadeColor, saturate(amount));
}

technique FadeOut
{
    pass Pass0
    {
        PixelShader = compile ps_2_0 main();
    }
}
