using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace renvaRia.Input
{
   /// <summary>
   /// Tracks one player's keyboard, mouse and gamepad from frame to frame, and the names bound to
   /// any mix of Keys, Buttons and MouseButton.
   /// </summary>
   public class InputManager
   {
      // Repeat fires on the press, then after 30 frames held (half a second at 60 fps) every 5
      // frames while the input stays down.
      private const int cRepeatDelay = 30;
      private const int cRepeatInterval = 5;

      private static List<InputManager> mTrackers = new List<InputManager>();
      private static Buttons[] mButtons = Enum.GetValues<Buttons>();

      private PlayerIndex mPlayer;
      private Dictionary<string, object[]> mBindings = new Dictionary<string, object[]>();
      // Every Keys, Buttons or MouseButton that is down, with the number of frames it has been
      // down, 1 on the frame it went down.
      private Dictionary<object, int> mHeld = new Dictionary<object, int>();
      private MouseState mMouse;
      private bool mMouseMoved;

      /// <summary>
      /// Creates the tracker for the given player; UpdateAll refreshes it from then on.
      /// </summary>
      public static InputManager AddTracker(PlayerIndex pPlayer)
      {
         InputManager tTracker = new InputManager();
         tTracker.mPlayer = pPlayer;
         mTrackers.Add(tTracker);
         return tTracker;
      }

      /// <summary>
      /// Reads the devices once and hands their states to every tracker. Call once per frame.
      /// </summary>
      public static void UpdateAll()
      {
         KeyboardState tKeyboard = Keyboard.GetState();
         MouseState tMouse = Mouse.GetState();
         foreach (InputManager tTracker in mTrackers)
            tTracker.Update(tKeyboard, tMouse, GamePad.GetState(tTracker.mPlayer));
      }

      /// <summary>
      /// Takes this frame's device states; what was down the frame before decides Pressed and Repeat.
      /// </summary>
      public void Update(KeyboardState pKeyboard, MouseState pMouse, GamePadState pGamePad)
      {
         Dictionary<object, int> tHeld = new Dictionary<object, int>();
         foreach (Keys tKey in pKeyboard.GetPressedKeys())
            fHold(tHeld, tKey);
         // Thumbstick directions count as buttons too; a gamepad that is not connected has none down.
         foreach (Buttons tButton in mButtons)
            if (tButton != Buttons.None && pGamePad.IsButtonDown(tButton))
               fHold(tHeld, tButton);
         if (pMouse.LeftButton == ButtonState.Pressed)
            fHold(tHeld, MouseButton.Left);
         if (pMouse.RightButton == ButtonState.Pressed)
            fHold(tHeld, MouseButton.Right);
         mHeld = tHeld;

         mMouseMoved = pMouse.Position != mMouse.Position;
         mMouse = pMouse;
      }

      private void fHold(Dictionary<object, int> pHeld, object pInput)
      {
         int tFrames;
         mHeld.TryGetValue(pInput, out tFrames);
         pHeld[pInput] = tFrames + 1;
      }

      /// <summary>
      /// Binds the name to the given Keys, Buttons and MouseButton values.
      /// </summary>
      public void Define(string pName, params object[] pBindings)
      {
         mBindings[pName] = pBindings;
      }

      /// <summary>
      /// True when any binding of the name is in the given state.
      /// </summary>
      public bool GetStateNamed(string pName, InputType pType)
      {
         foreach (object tInput in mBindings[pName])
            if (fGetState(tInput, pType))
               return true;
         return false;
      }

      public bool GetState(Keys pKey, InputType pType)
      {
         return fGetState(pKey, pType);
      }

      public bool GetState(Buttons pButton, InputType pType)
      {
         return fGetState(pButton, pType);
      }

      public bool GetState(MouseButton pButton, InputType pType = InputType.Down)
      {
         return fGetState(pButton, pType);
      }

      private bool fGetState(object pInput, InputType pType)
      {
         int tFrames;
         if (!mHeld.TryGetValue(pInput, out tFrames))
            return false;
         switch (pType)
         {
            case InputType.Pressed:
               return tFrames == 1;
            case InputType.Repeat:
               // Frames since the press: 0 fires, then the delay, then every interval.
               int tSince = tFrames - 1;
               return tSince == 0 || (tSince >= cRepeatDelay && (tSince - cRepeatDelay) % cRepeatInterval == 0);
            default:
               return true;
         }
      }

      /// <summary>
      /// The mouse position in window pixels.
      /// </summary>
      public Vector2 GetMouse()
      {
         return new Vector2(mMouse.X, mMouse.Y);
      }

      /// <summary>
      /// The mouse moved since the last frame.
      /// </summary>
      public bool MouseMoved
      {
         get { return mMouseMoved; }
      }
   }
}
