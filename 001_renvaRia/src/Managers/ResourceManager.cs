/*
 * Keeps numbered registries of sprite sheets, fonts, sound effects, shader effects and text
 * databases. Each registry is filled through an Add method, read back through a Get method and
 * emptied through a Remove method. Graphics and audio are loaded through the content manager
 * passed in. Text databases are parsed line by line from .txt files under the same root, grouping
 * lines into numbered keys between /start and /end markers. The caller picks every index, so
 * reusing one throws on Add and an unknown one throws on Get.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using renvaRia.Graphics;

namespace renvaRia.Managers
{
    public class ResourceManager
    {
        private Dictionary<int, SpriteSheet> mSpriteSheets = new Dictionary<int, SpriteSheet>();
        private Dictionary<int, SpriteFont> mSpriteFonts = new Dictionary<int, SpriteFont>();
        /// <summary>
        /// Sound effects stored here are what MusicManager fetches by index to build its playlist
        /// instances.
        /// </summary>
        private Dictionary<int, SoundEffect> mSoundEffects = new Dictionary<int, SoundEffect>();
        private Dictionary<int, Effect> mEffects = new Dictionary<int, Effect>();
        /// <summary>
        /// Outer key is the database index given to AddStrings, inner key is the number after a
        /// /start line, and the list holds that key's lines in file order.
        /// </summary>
        private Dictionary<int, Dictionary<int, List<string>>> mStrings = new Dictionary<int, Dictionary<int, List<string>>>();

        /// <summary>
        /// Last sample from Update, in bytes; stays 0 until Update first runs.
        /// </summary>
        private long mSystemBytesUsed;
        private ContentManager mContentManager;
        private string mContentPathHeader;

        /// <summary>
        /// Setting RootDirectory here changes it for every other load made through the same content
        /// manager.
        /// </summary>
        public ResourceManager(ContentManager pContentManager)
        {
            mContentManager = pContentManager;
            mContentManager.RootDirectory = "Content";
            // Text files are opened through TitleContainer rather than the content manager, so
            // they need the root folder prefixed by hand.
            mContentPathHeader = mContentManager.RootDirectory + "\\";
        }

        public void Update()
        {
            // Passing false reads the current managed heap size without forcing a collection
            // first.
            mSystemBytesUsed = GC.GetTotalMemory(false);
        }

        public void AddSpriteSheet(int pSheetIndex, string pSheetFilePath)
        {
            Debugger.AddDebug(new DebugMessage(this, String.Format("Loading SpriteSheet (index {0}) from {1}", pSheetIndex, pSheetFilePath), Color.Yellow), DebugTarget.Content);
            // Dictionary.Add throws ArgumentException if the index is already taken, so an index
            // must be removed before it is reused.
            mSpriteSheets.Add(pSheetIndex, new SpriteSheet(mContentManager, pSheetFilePath));
        }
        public void RemoveSpriteSheet(int pSheetIndex)
        {
            Debugger.AddDebug(new DebugMessage(this, String.Format("Unloading SpriteSheet (index {0})", pSheetIndex), Color.Yellow), DebugTarget.Content);
            mSpriteSheets[pSheetIndex].Dispose();
            mSpriteSheets.Remove(pSheetIndex);
        }
        public SpriteSheet GetSpriteSheet(int pSheetIndex)
        {
            return mSpriteSheets[pSheetIndex];
        }
        public Sprite GetSprite(int pSheetIndex, int pSpriteIndex)
        {
            return mSpriteSheets[pSheetIndex][pSpriteIndex];
        }
        public Sprite GetSprite(int pSheetIndex, string pSpriteName)
        {
            return mSpriteSheets[pSheetIndex].Find(pSpriteName);
        }

        public void AddSpriteFont(int pFontIndex, string pFontFilePath)
        {
            Debugger.AddDebug(new DebugMessage(this, String.Format("Loading SpriteFont (index {0}) from {1}", pFontIndex, pFontFilePath), Color.Yellow), DebugTarget.Content);
            mSpriteFonts.Add(pFontIndex, mContentManager.Load<SpriteFont>(pFontFilePath));
        }
        public void RemoveSpriteFont(int pFontIndex)
        {
            Debugger.AddDebug(new DebugMessage(this, String.Format("Unloading SpriteFont (index {0})", pFontIndex), Color.Yellow), DebugTarget.Content);
            // Unlike the other Remove methods, an unknown index here just returns false from
            // Dictionary.Remove instead of throwing.
            mSpriteFonts.Remove(pFontIndex);
        }
        public SpriteFont GetSpriteFont(int pFontIndex)
        {
            return mSpriteFonts[pFontIndex];
        }

        public void AddSoundEffect(int pSoundIndex, string pSoundFilePath)
        {
            Debugger.AddDebug(new DebugMessage(this, String.Format("Loading SoundEffect (index {0}) from {1}", pSoundIndex, pSoundFilePath), Color.Yellow), DebugTarget.Content);
            // A sound that RemoveSoundEffect disposed is still in the content manager's cache, so it
            // is dropped there and loaded anew.
            if (mContentManager.Load<SoundEffect>(pSoundFilePath).IsDisposed)
                mContentManager.UnloadAsset(pSoundFilePath);
            mSoundEffects.Add(pSoundIndex, mContentManager.Load<SoundEffect>(pSoundFilePath));
        }
        public void RemoveSoundEffect(int pSoundIndex)
        {
            Debugger.AddDebug(new DebugMessage(this, String.Format("Unloading SoundEffect (index {0})", pSoundIndex), Color.Yellow), DebugTarget.Content);
            mSoundEffects[pSoundIndex].Dispose();
            mSoundEffects.Remove(pSoundIndex);
        }
        public SoundEffect GetSoundEffect(int pSoundIndex)
        {
            return mSoundEffects[pSoundIndex];
        }

        public void AddEffect(int pEffectIndex, string pEffectFilePath)
        {
            Debugger.AddDebug(new DebugMessage(this, String.Format("Loading Effect (index {0}) from {1}", pEffectIndex, pEffectFilePath), Color.Yellow), DebugTarget.Content);
            // An effect that RemoveEffect disposed is still in the content manager's cache, so it is
            // dropped there and loaded anew.
            if (mContentManager.Load<Effect>(pEffectFilePath).IsDisposed)
                mContentManager.UnloadAsset(pEffectFilePath);
            mEffects.Add(pEffectIndex, mContentManager.Load<Effect>(pEffectFilePath));
        }
        public void RemoveEffect(int pEffectIndex)
        {
            Debugger.AddDebug(new DebugMessage(this, String.Format("Unloading Effect (index {0})", pEffectIndex), Color.Yellow), DebugTarget.Content);
            mEffects[pEffectIndex].Dispose();
            mEffects.Remove(pEffectIndex);
        }
        public Effect GetEffect(int pEffectIndex)
        {
            return mEffects[pEffectIndex];
        }

        public void AddStrings(int pStringIndex, string pStringFilePath)
        {
            Debugger.AddDebug(new DebugMessage(this, String.Format("Loading Text Data (index {0}) from {1}", pStringIndex, pStringFilePath), Color.Yellow), DebugTarget.Content);
            using StreamReader vInput = new StreamReader(TitleContainer.OpenStream(mContentPathHeader + pStringFilePath + ".txt"));
            if (!mStrings.ContainsKey(pStringIndex))
                mStrings.Add(pStringIndex, new Dictionary<int, List<string>>());

            // -1 marks that no /start block is open.
            int vIndex = -1;

            while (!vInput.EndOfStream)
            {
                string vLine = vInput.ReadLine();

                if (String.IsNullOrEmpty(vLine))
                    continue;

                string[] vCommand = vLine.Parse(' ');
                // A line whose first element is "#" or "//" is a comment, which is why text
                // beginning with # has to be written as \# (see the replacement below).
                if (vCommand[0] == "#" || vCommand[0] == "//")
                    continue;
                if (vCommand[0] == "/start")
                {
                    vIndex = (vCommand[1]).ToInt();
                    // A /start for a key that already exists, whether from earlier in the file or
                    // from an earlier AddStrings call on the same database, appends to that key's
                    // list.
                    if (!mStrings[pStringIndex].ContainsKey(vIndex))
                        mStrings[pStringIndex].Add(vIndex, new List<string>());
                    continue;
                }
                if (vCommand[0] == "/end")
                {
                    vIndex = -1;
                    continue;
                }
                // Empties every key loaded so far in this database, including ones from earlier
                // files.
                if(vCommand[0] == "/clear")
                {
                    mStrings[pStringIndex].Clear();
                    continue;
                }

                // Applied to the whole line, so "\#1 place\nwell done" is stored as "#1 place" and
                // "well done" on two lines of one string.
                vLine = vLine.Replace("\\#", "#");
                vLine = vLine.Replace("\\n", Environment.NewLine);
                Debugger.AddDebugHidden(new DebugMessage(this, String.Format("Added Text Data \"{0}\" to key {1} in database {2}", vLine, vIndex, pStringIndex), Color.Yellow), DebugTarget.Content);
                mStrings[pStringIndex][vIndex].Add(vLine);
            }
        }
        /// <summary>
        /// The database entry itself is kept, so a later AddStrings with the same index refills it
        /// without an Add conflict.
        /// </summary>
        public void RemoveStrings(int pStringIndex)
        {
            mStrings[pStringIndex].Clear();
        }

        public string GetString(int pStringIndex, int pDataIndex, int pPosition = 0, params object[] pFormatObjects)
        {
            // With no format objects the text is returned as stored, so braces in it need no
            // escaping; with objects, "{0} coins" and 5 give "5 coins".
            if(pFormatObjects.Length == 0)
                return mStrings[pStringIndex][pDataIndex][pPosition];
            return String.Format(mStrings[pStringIndex][pDataIndex][pPosition], pFormatObjects);
        }
        public string GetString(StringReference pReference, params object[] pFormatObjects)
        {
            return GetString(pReference.Database, pReference.Index, pReference.Position, pFormatObjects);
        }
        public List<string> GetStringList(int pStringIndex, int pDataIndex)
        {
            return mStrings[pStringIndex][pDataIndex];
        }

        /// <summary>
        /// GC.GetTotalMemory counts bytes, so 2,097,152 bytes reads as 2048 KB here and 2 MB below.
        /// </summary>
        public float MemoryUsageKB { get { return mSystemBytesUsed / 1024.0f; } }
        public float MemoryUsageMB { get { return mSystemBytesUsed / 1048576.0f; } }
    }
}
