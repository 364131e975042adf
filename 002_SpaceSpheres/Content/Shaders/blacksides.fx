// Black bars close in from the left and right edges: each covers Amount / 2 of the width, so
// they meet in the middle at Amount 1 and the whole picture is black.

texture ColorMapTexture;
float2 pixel;
float Amount;

sampler ColorMapSampler = sampler_state
{
    Texture = <ColorMapTexture>;
};

float4 main(float2 texCoord : TEXCOORD0) : COLOR0
{
    float4 color = tex2D(ColorMapSampler, texCoord);
    float side = min(texCoord.x, 1 - texCoord.x);
    // 1 where the picture still shows, 0 under a bar; at Amount 1 no pixel is left.
    float visible = 1 - step(side, Amount * 0.5);
    return lerp(float4(0, 0, 0, 1), color, visible);
}

technique BlackSides
{
    pass Pass0
    {
        PixelShader = compile ps_2_0 main();
    }
}
