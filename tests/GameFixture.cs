using System;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using System.Threading;
using Microsoft.Xna.Framework;
using SpaceSpheres;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SpaceSpheres.Tests
{
    /// <summary>
    /// Starts the real game once, on a thread of its own that keeps its window and OpenGL context;
    /// tests hand their work to that thread through Run.
    /// </summary>
    public sealed class GameFixture : IDisposable
    {
        private readonly BlockingCollection<Action> mWork = new BlockingCollection<Action>();
        private readonly Thread mThread;

        public XnaGame Game;

        public GraphicsDeviceManager Graphics
        {
            get { return (GraphicsDeviceManager)Game.Services.GetService(typeof(IGraphicsDeviceManager)); }
        }

        public GameFixture()
        {
            mThread = new Thread(fLoop);
            mThread.Start();
            Run(() =>
            {
                Game = new XnaGame();
                Game.RunOneFrame();
            });
        }

        /// <summary>
        /// Runs the action on the game's thread and waits for it; its exception is thrown here.
        /// </summary>
        public void Run(Action pAction)
        {
            ExceptionDispatchInfo tError = null;
            using (ManualResetEventSlim tDone = new ManualResetEventSlim())
            {
                mWork.Add(() =>
                {
                    try { pAction(); }
                    catch (Exception e) { tError = ExceptionDispatchInfo.Capture(e); }
                    tDone.Set();
                });
                tDone.Wait();
            }
            if (tError != null)
                tError.Throw();
        }

        /// <summary>
        /// Runs the given number of frames of the game, Update and Draw each.
        /// </summary>
        public void Frames(int pCount)
        {
            Run(() =>
            {
                for (int i = 0; i < pCount; i++)
                    Game.RunOneFrame();
            });
        }

        private void fLoop()
        {
            foreach (Action tAction in mWork.GetConsumingEnumerable())
                tAction();
        }

        public void Dispose()
        {
            Run(() => Game.Dispose());
            mWork.CompleteAdding();
            mThread.Join();
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
