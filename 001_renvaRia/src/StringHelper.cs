using System;
using System.Globalization;
using System.Text;
using Microsoft.Xna.Framework.Graphics;

namespace renvaRia
{
   /// <summary>
   /// Text parsing and layout used by the save files, the content layout files and the debugger.
   /// </summary>
   public static class StringHelper
   {
      /// <summary>
      /// The non-empty pieces between separators: "a\b" gives a, b and "Saves\" gives Saves.
      /// </summary>
      public static string[] Parse(this string pText, char pSeparator)
      {
         return pText.Split(pSeparator, StringSplitOptions.RemoveEmptyEntries);
      }

      /// <summary>
      /// A decimal number such as the 100 of "/start 100".
      /// </summary>
      public static int ToInt(this string pText)
      {
         return int.Parse(pText, NumberStyles.Integer, CultureInfo.InvariantCulture);
      }

      /// <summary>
      /// A hex number without prefix, as the sprite sheet layout files write them.
      /// </summary>
      public static int FromHex(string pText)
      {
         return int.Parse(pText, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
      }

      public static string[] SplitLines(string pText)
      {
         return pText.Split(new string[] { "\r\n", "\n", "\r" }, StringSplitOptions.None);
      }

      /// <summary>
      /// Breaks each line at spaces so no line is wider than pWidth in the font; a single word
      /// wider than that keeps a line of its own. Leading spaces stay as indentation.
      /// </summary>
      public static string Wrap(string pText, SpriteFont pFont, float pWidth)
      {
         StringBuilder lResult = new StringBuilder();
         string[] lLines = SplitLines(pText);
         for (int i = 0; i < lLines.Length; i++)
         {
            string lLine = null;
            foreach (string lWord in lLines[i].Split(' '))
            {
               string lTry = (lLine == null) ? lWord : lLine + " " + lWord;
               if (lLine != null && lLine.Trim().Length > 0 && pFont.MeasureString(lTry).X > pWidth)
               {
                  lResult.Append(lLine).Append('\n');
                  lTry = lWord;
               }
               lLine = lTry;
            }
            lResult.Append(lLine);
            if (i < lLines.Length - 1)
               lResult.Append('\n');
         }
         return lResult.ToString();
      }
   }
}
