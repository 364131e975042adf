// Shows the picture in square blocks of Size pixels, each the colour at its centre. Below 1 the
// block is a single pixel, so the picture passes unchanged.

texture ColorMapTexture;
float2 pixel;
float Size;

sampler ColorMapSampler = sampler_state
{
    Texture = <ColorMapTexture>;
};

float4 main(float2 texCoord : TEXCOORD0) : COLOR0
{
    float2 block = pixel * max(Size, 1);
    float2 centre = (floor(texCoord / block) + 0.5) * block;
    return tex2D(ColorMapSampler, centre);
}

technique Pixelate
{
    pass Pass0
    {
        PixelShader = compile ps_2_0 main();
    }
}
