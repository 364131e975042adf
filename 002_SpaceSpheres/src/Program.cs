/*
 * Creates an XnaGame, runs it, and disposes it once Run returns.
 */
namespace SpaceSpheres
{
    public static class Program
    {
        public static void Main()
        {
            using (XnaGame game = new XnaGame())
                game.Run();
        }
    }
}
