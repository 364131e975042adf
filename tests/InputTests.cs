/*
 * Checks the per-frame input tracker. One test drives a tracker with made-up device states to
 * check down, pressed and repeat timing over a press, hold and release, and another checks that a
 * named binding answers to any of its key, stick and mouse inputs. The game test feeds the same
 * held key through the game's own DevInput and checks that the main menu's selection moves with
 * the same repeat rhythm.
 */
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using renvaRia;
using renvaRia.Input;
using SpaceSpheres.Content;
using Xunit;

namespace SpaceSpheres.Tests
{
    public class InputTests
    {
        [Fact]
        public void PressedDownAndRepeatAcrossPressHoldAndRelease()
        {
            InputManager tInput = InputManager.AddTracker(PlayerIndex.Four);
            List<int> tDown = new List<int>(), tPressed = new List<int>(), tRepeat = new List<int>();
            // Frame 0 nothing, frames 1..41 the key held, frame 42 released.
            for (int i = 0; i <= 42; i++)
            {
                // The key is held from frame 1 through frame 41, and every other frame uses an
                // empty keyboard state.
                tInput.Update(i >= 1 && i <= 41 ? new KeyboardState(Keys.R) : new KeyboardState(), new MouseState(), new GamePadState());
                if (tInput.GetState(Keys.R, InputType.Down)) tDown.Add(i);
                if (tInput.GetState(Keys.R, InputType.Pressed)) tPressed.Add(i);
                if (tInput.GetState(Keys.R, InputType.Repeat)) tRepeat.Add(i);
            }
            // Down holds for all 41 held frames and stops on the release frame, 42.
            Assert.Equal(41, tDown.Count);
            Assert.Equal(new[] { 1, 41 }, new[] { tDown[0], tDown[40] });
            Assert.Equal(new[] { 1 }, tPressed);
            // On the press, then 30 frames later, then every 5 frames while still held.
            Assert.Equal(new[] { 1, 31, 36, 41 }, tRepeat);
        }

        [Theory]
        [InlineData("key", true)]
        [InlineData("stick", true)]
        [InlineData("mouse", true)]
        [InlineData("unbound", false)]
        public void NamedBindingAnswersForAnyOfItsInputs(string pSource, bool pExpected)
        {
            InputManager tInput = InputManager.AddTracker(PlayerIndex.Four);
            // The binding covers two keys, the left stick pushed up and the left mouse button. The
            // unbound case presses Down, which is not part of it.
            tInput.Define("up", Keys.Up, Keys.W, Buttons.LeftThumbstickUp, MouseButton.Left);
            tInput.Update(new KeyboardState(pSource == "key" ? Keys.W : pSource == "unbound" ? Keys.Down : Keys.None),
                new MouseState(0, 0, 0, pSource == "mouse" ? ButtonState.Pressed : ButtonState.Released,
                    ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released),
                new GamePadState(pSource == "stick" ? new Vector2(0, 1) : Vector2.Zero, Vector2.Zero, 0f, 0f, new Buttons[0]));
            Assert.Equal(pExpected, tInput.GetStateNamed("up", InputType.Pressed));
            // Pressed and Down both hold on the first frame an input is active.
            Assert.Equal(pExpected, tInput.GetStateNamed("up", InputType.Down));
        }
    }

    [Collection("Game")]
    public class InputGameTests
    {
        private readonly GameFixture mFixture;

        public InputGameTests(GameFixture pFixture)
        {
            mFixture = pFixture;
        }

        [Fact]
        public void HeldDownKeyScrollsTheMainMenu()
        {
            mFixture.Run(() =>
            {
                // Layer 6 is where this test looks for the running main menu.
                MainMenu tMenu = GameBase.Stage.Find<MainMenu>(6);
                Assert.NotNull(tMenu);
                // The selection is private, so reflection reads it. The boxed values are compared
                // with Equals, not ==.
                FieldInfo tSelection = typeof(MainMenu).GetField("mCurrentSelection", BindingFlags.NonPublic | BindingFlags.Instance);
                InputManager tInput = GameBase.Instance.DevInput;
                List<int> tMoves = new List<int>();
                // DevInput is fed the held key and the menu updated by hand: a real frame would
                // read the (idle) devices again.
                for (int i = 0; i < 41; i++)
                {
                    object tBefore = tSelection.GetValue(tMenu);
                    tInput.Update(new KeyboardState(Keys.Down), new MouseState(), new GamePadState());
                    tMenu.Update(GameBase.Stage);
                    if (!tSelection.GetValue(tMenu).Equals(tBefore))
                        tMoves.Add(i);
                }
                // Iteration 0 is the initial press, so the moves follow the same 0, +30, then
                // every +5 rhythm as the repeat test.
                Assert.Equal(new[] { 0, 30, 35, 40 }, tMoves);
            });
        }
    }
}
