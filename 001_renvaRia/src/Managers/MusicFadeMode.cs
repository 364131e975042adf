namespace renvaRia.Managers
{
    /// <summary>
    /// How fast MusicManager fades a song in or out; BeatWave switches at once.
    /// </summary>
    public enum MusicFadeMode
    {
        Slow,
        Normal,
        Fast,
        Superfast,
        BeatWave
    }
}
