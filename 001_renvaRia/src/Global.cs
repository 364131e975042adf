/*
 * Static holder for process-wide state: the root Game, the current GameTime, a developer flag, a
 * pause flag and the platform. GameBase's constructor calls Init with the developer flag off.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using renvaRia.Graphics;

namespace renvaRia
{
   /// <summary>
   /// Handles any global data and methods. Initialized fields must be called manually
   /// </summary>
   public static class Global
   {      
      ///Debug mode
      public static bool DeveloperMode = false;
      
      public static bool Paused = false;
      
      public static Game Root = null;
      public static GameTime Time = null;
      public static PlatformID Platform = PlatformID.Win32Windows;
      
      /// <summary>
      /// Platform starts as Win32Windows and is replaced here with the value reported by the
      /// running OS.
      /// </summary>
      public static void Init(bool pDeveloper, Game pRoot)
      {
         Root = pRoot;
         DeveloperMode = pDeveloper;
         Platform = Environment.OSVersion.Platform;
      }
   }
}
