/*
 * Declares the enums that key this game's resources, sounds, menus and level states, plus a static
 * class that holds game-wide settings and runs startup. Initialize registers fonts, sprite sheets,
 * shaders and sounds in the resource manager under those enum ids, builds particle types from
 * sprites in the particle sheet, then reads the save file and loads the text for the saved
 * language. The steps depend on that order: the particle setup fetches sprites that must already
 * be registered, and the text load uses the language that ReadSave has just set. CreateStage sets
 * the window size, background colour and audio, and creates the particle system, the main menu and
 * the space background. The high scores, language and audio flags are shared static state, and
 * WriteSave writes them in the same line order that ReadSave parses.
 */
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using renvaRia;
using renvaRia.Graphics;
using renvaRia.World;
using renvaRia.Input;
using renvaRia.Managers;
using SpaceSpheres.Shaders;

namespace SpaceSpheres.Content
{
    public enum LevelState
    {
        None,
        Prepare,
        Ready,
        Aim,
        Go,
        Failure,
        Success,
        Restart
    }

    public enum LevelMode
    {
        Survival,
        WhiteHole
    }

    public enum ContentEffects
    {
        fxFadeOut = 0,
        fxPixelate = 1,
        fxRipple = 2,
        fxInvert = 3,
        fxParchment = 4,
        fxBlackSides = 5
    }

    /// <summary>
    /// Music ids start at 0 and effect ids at 100, so both groups go through the same
    /// AddSoundEffect call without their integer keys clashing.
    /// </summary>
    public enum ContentSounds
    {
        bgmDoesntMatterWhat = 0,
        bgmKickflip = 1,
        bgmStrawberry = 2,
        bgmBacktrackin = 3,
        sfxExplosionShot = 100,
        sfxMenuClick = 101,
        sfxMenuWarn = 102,
        sfxMeteorBounce = 103,
        sfxGravityWhine = 104,
        sfxEngineRoar = 105
    }

    /// <summary>
    /// The debug font sits at int.MinValue, so its key stays apart from the HUD and title fonts at
    /// 0 and 10.
    /// </summary>
    public enum ContentSpriteFonts
    {
        fntDebug = int.MinValue,
        fntHud = 0,
        fntTitle = 10
    }

    public enum ContentSpriteSheets
    {
        sprSystem = 0,
        sprParticles = 1,
        sprObjects = 2
    }

    public enum ContentStrings
    {
        strText = 0
    }

    public enum ContentSubStrings
    {
        Labels = 0,
        Messages = 1,
        Title = 5,
        Credits = 6,
        MenuStandard = 10,
        MenuMain = 11,
        MenuOptions = 12,
        Languages = 13,
        Bonuses = 20,
        MusicNames = 21,
        ScreenPrompts = 50,
        Help = 100
    }

    public enum Language
    {
        langEnglish = 0,
        langRetro = 1,
        langSpanish = 2,
        langProgrammer = 3
    }

    public enum MenuPage
    {
        MainPage = 0,
        Credits = 5,
        Help = 6,
        Bonus = 7,
        Options = 10,
        OptionsLanguage = 11,
        ConfirmOptionsClearHighScore = 20,
        ConfirmQuit = 22,
        MusicPlayer = 30,
        PauseBack = 50
    }

    public enum MenuState
    {
        None,
        Quit,
        Credits,
        StartSurvival,
        StartTarget,
        PauseBack
    }

    public enum OptionType
    {
        None,
        OnOff
    }

    public static class CustomGame
    {
        /// <summary>
        /// These values are defaults until ReadSave replaces them from the save file, and WriteSave
        /// stores them again.
        /// </summary>
        public static Language CurrentLanguage = Language.langEnglish;
        public static int HighScoreSurvival = 0;
        public static int HighScoreAlternate = 0;

        public static bool MusicEnabled = true;
        public static bool SoundEnabled = true;

        /// <summary>
        /// Returns at once unless developer mode is on, so the R key does nothing in normal play.
        /// </summary>
        public static void DebugUpdate()
        {
            GameBase gameBase = GameBase.Instance;

            if (!Global.DeveloperMode)
                return;

            //global input
            InputManager input = gameBase.DevInput;

            // Each R press on the developer input adds a new black-sides effect lasting 60
            // updates, which can be used to check that shader.
            if (input.GetState(Keys.R, InputType.Pressed))
            {
                GameBase.Instance.EffectManager.AddEffect(new BlackSideShader(60));
            }
        }

        public static void CreateStage()
        {
            Scene stage = GameBase.Stage;
            // The window is fixed at 800x480 and runs windowed.
            GameBase.Width = 800;
            GameBase.Height = 480;
            GameBase.Fullscreen = false;

            stage.BackgroundColor = new Color(.05f, .05f, .1f);

            GameBase.Music.Volume = 1f;
            // Music fades both out and in with the beat-wave mode at full volume.
            GameBase.Music.FadeOutMode = MusicFadeMode.BeatWave;
            GameBase.Music.FadeInMode = MusicFadeMode.BeatWave;

            // Positional sound is on, and the listener distance of 240 applies to sounds placed on
            // the stage.
            GameBase.Sound.EnabledPositional = true;
            GameBase.Sound.ListenerDistance = 240;

            //create the particle system (do not change its index)
            ParticleSystem.Create(stage, 7, 1500, BlendState.AlphaBlend);

            // The main menu opens on its main page, so this is the first screen shown after
            // startup.
            MainMenu.Create(stage, MenuPage.MainPage, -1);

            // The background is built last, after the particle system and the menu have been added
            // to the stage.
            CreateBgSpace();
        }

        public static void CreateBgSpace()
        {
            Scene stage = GameBase.Stage;
            // Existing background objects are removed first, so calling this again replaces the
            // backdrop rather than stacking more layers on it.
            stage.RemoveAll<BgSpace>(-1);
            stage.RemoveAll<BgSpaceSecret>(-1);

            int i;
            int t;
            // Five ordinary space layers are always created, each with the same argument of 10.
            for (i = 0; i < 5; i++)
                BgSpace.Create(stage, 10);

            // t is drawn from the listed values 0, 1, 1, so zero or one secret background layer
            // follows the ordinary ones.
            t = RandomHelper.Choose(0, 1, 1);
            for (i = 0; i < t; i++ )
                BgSpaceSecret.Create(stage, 10);
        }

        //initialize
        public static void Initialize()
        {
            // Content comes before particles because the particle types look up sprites in the
            // particle sheet, and ReadSave comes before ReloadText so that the text matches the
            // saved language.
            InitializeContent();
            InitializeParticles();
            
            ReadSave();
            ReloadText();
        }

        public static void WriteSave()
        {
            FileContainer fc = FileContainer.Create("", "");
            fc.FileDirectory = "Saves\\";
            fc.FileName = "saveData";
            fc.OpenWrite();
            fc.WriteLine(HighScoreSurvival);
            fc.WriteLine(HighScoreAlternate);
            fc.WriteLine((int)CurrentLanguage);
            fc.WriteLine(MusicEnabled.ToInt(), SoundEnabled.ToInt());
            fc.Close();
        }

        /// <summary>
        /// If OpenRead returns false, the defaults and current values stay as they are and the
        /// audio managers are not touched. Otherwise each line is parsed and its first field is
        /// used. The fourth line also supplies the sound flag as its second field, and any value
        /// above 0 counts as on.
        /// </summary>
        public static void ReadSave()
        {
            string[] data;
            FileContainer fc = FileContainer.Create("", "");
            fc.FileDirectory = "Saves\\";
            fc.FileName = "saveData";
            if (fc.OpenRead())
            {
                data = fc.ReadLineParse();
                HighScoreSurvival = data[0].ToInt();
                data = fc.ReadLineParse();
                HighScoreAlternate = data[0].ToInt();
                data = fc.ReadLineParse();
                CurrentLanguage = (Language)data[0].ToInt();
                data = fc.ReadLineParse();
                MusicEnabled = data[0].ToInt() > 0;
                SoundEnabled = data[1].ToInt() > 0;

                fc.Close();
                // The loaded flags are pushed into the music and sound managers here, which
                // happens only when the file opened.
                GameBase.Music.Enabled = CustomGame.MusicEnabled;
                GameBase.Sound.Enabled = CustomGame.SoundEnabled;
            }
        }

        /// <summary>
        /// Deletes the save file only; the static fields keep their values in memory, so a later
        /// WriteSave writes them back.
        /// </summary>
        public static void ClearSave()
        {
            FileContainer fc = FileContainer.Create("", "");
            fc.FileDirectory = "Saves\\";
            fc.FileName = "saveData";
            fc.Delete();
        }

        /// <summary>
        /// Registers the text file for the current language under the single strText id; each of
        /// the four Language values has its own file.
        /// </summary>
        public static void ReloadText()
        {
            ResourceManager resManager = GameBase.Instance.ResourceManager;

            switch (CurrentLanguage)
            {
                case Language.langEnglish:
                    resManager.AddStrings((int)ContentStrings.strText, "Text/textEnglish");
                    break;

                case Language.langSpanish:
                    resManager.AddStrings((int)ContentStrings.strText, "Text/textSpanglish");
                    break;

                case Language.langProgrammer:
                    resManager.AddStrings((int)ContentStrings.strText, "Text/textProgrammer");
                    break;

                case Language.langRetro:
                    resManager.AddStrings((int)ContentStrings.strText, "Text/textRetro");
                    break;
            }
        }

        //-------
        //CONTENT
        //-------
        public static void InitializeContent()
        {
            // Each asset is registered under its enum value cast to int, and the rest of the game
            // fetches it by that id.
            ResourceManager resManager = GameBase.Instance.ResourceManager;

            //--------
            //FONTS
            //--------
            resManager.AddSpriteFont((int)ContentSpriteFonts.fntDebug, "Fonts/fontDebug");
            // Line spacing can only be set after AddSpriteFont, because GetSpriteFont returns the
            // font that has just been loaded.
            resManager.GetSpriteFont((int)ContentSpriteFonts.fntDebug).LineSpacing = 12;

            resManager.AddSpriteFont((int)ContentSpriteFonts.fntHud, "Fonts/fontHud");

            resManager.AddSpriteFont((int)ContentSpriteFonts.fntTitle, "Fonts/fontTitle");

            //---------------
            //SPRITE SHEETS
            //---------------
            resManager.AddSpriteSheet((int)ContentSpriteSheets.sprParticles, "Sheets/particleSheet");
            resManager.AddSpriteSheet((int)ContentSpriteSheets.sprSystem, "Sheets/systemSheet");
            resManager.AddSpriteSheet((int)ContentSpriteSheets.sprObjects, "Sheets/objectSheet");

            //----------
            //EFFECTS
            //----------
            resManager.AddEffect((int)ContentEffects.fxFadeOut, "Shaders/fadeOut");
            resManager.AddEffect((int)ContentEffects.fxPixelate, "Shaders/pixelate");
            resManager.AddEffect((int)ContentEffects.fxRipple, "Shaders/ripple");
            resManager.AddEffect((int)ContentEffects.fxInvert, "Shaders/invert");
            resManager.AddEffect((int)ContentEffects.fxParchment, "Shaders/parchment");
            resManager.AddEffect((int)ContentEffects.fxBlackSides, "Shaders/blacksides");

            //----------
            //SOUNDS
            //----------
            resManager.AddSoundEffect((int)ContentSounds.bgmBacktrackin, "Sounds/Music/vhiiulaBacktrackin");
            // The four music tracks are loaded as sound effects under the bgm ids 0 to 3.
            resManager.AddSoundEffect((int)ContentSounds.bgmStrawberry, "Sounds/Music/technoizStrawberry");
            resManager.AddSoundEffect((int)ContentSounds.bgmKickflip, "Sounds/Music/covoxKickflip");
            resManager.AddSoundEffect((int)ContentSounds.bgmDoesntMatterWhat, "Sounds/Music/bzlDoesntMatterWhat");

            // Sound effects use ids from 100 up.
            resManager.AddSoundEffect((int)ContentSounds.sfxExplosionShot, "Sounds/SFX/sfxExplosionShot");
            resManager.AddSoundEffect((int)ContentSounds.sfxMenuClick, "Sounds/SFX/sfxMenuClick");
            resManager.AddSoundEffect((int)ContentSounds.sfxMenuWarn, "Sounds/SFX/sfxMenuWarn");
            resManager.AddSoundEffect((int)ContentSounds.sfxMeteorBounce, "Sounds/SFX/sfxMeteorBounce");
            resManager.AddSoundEffect((int)ContentSounds.sfxGravityWhine, "Sounds/SFX/sfxGravityWhine");
            resManager.AddSoundEffect((int)ContentSounds.sfxEngineRoar, "Sounds/SFX/sfxEngineRoar");
        }

        //---------
        //PARTICLE SYSTEMS
        //---------
        public static void InitializeParticles()
        {
            // Each block creates a ParticleType by name and configures it through setters; the
            // local variable is then reused for the next type. Every sprite is looked up by name
            // in the particle sheet, so that sheet must contain ring, circle, fire, spark, explode
            // and shrapnel.
            ParticleType particleType;
            ResourceManager resManager = GameBase.Instance.ResourceManager;
            Sprite spr;

            //firework ring
            particleType = new ParticleType("ring");
            spr = resManager.GetSprite((int)ContentSpriteSheets.sprParticles, "ring");
            // Every type except explode passes the sprite's Center with true, false; explode
            // passes false, true.
            particleType.SetSprite(spr, spr.Center, true, false);
            particleType.SetAlpha(1f, 0, 1f, 1f);
            particleType.SetLife(60, 60);
            particleType.SetScale(0, 15, 1, 1);
            particleType.SetColor(false,
                Color.Red,
                Color.White,
                Color.Blue,
                Color.Yellow,
                Color.DarkGreen);

            particleType = new ParticleType("playerTrail");
            // The trail uses the same circle sprite as the push rings.
            spr = resManager.GetSprite((int)ContentSpriteSheets.sprParticles, "circle");
            particleType.SetSprite(spr, spr.Center, true, false);
            particleType.SetDirection(0f, 360f);
            particleType.SetSpeed(0, .001f);
            particleType.SetAlpha(1f, 0f, .8f, 1.2f);
            particleType.SetLife(90, 120);
            particleType.SetSize(11, 0, .8f, 1.2f);
            particleType.SetScaleDimensions(.8f, 1.2f, .8f, 1.2f);
            particleType.SetColor(true,
                Color.White,
                Color.White,
                Color.Gray,
                Color.Black);

            particleType = new ParticleType("fire");
            spr = resManager.GetSprite((int)ContentSpriteSheets.sprParticles, "fire");
            particleType.SetSprite(spr, spr.Center, true, false);
            particleType.SetDirection(0f, 360f);
            particleType.SetSpeed(.2f, .75f);
            particleType.SetAlpha(1f, 0f, .8f, 1.2f);
            particleType.SetLife(80, 120);
            particleType.SetSize(16, 4, .8f, 1.2f);
            // In XNA, multiplying a Color by 0.5 scales all four channels, alpha included, so the
            // last fire colour is a dimmer red at half opacity.
            particleType.SetColor(true,
                Color.Yellow,
                Color.Orange,
                Color.Red,
                Color.Red*.5f);

            particleType = new ParticleType("spark");
            spr = resManager.GetSprite((int)ContentSpriteSheets.sprParticles, "spark");
            particleType.SetSprite(spr, spr.Center, true, false);
            particleType.SetDirection(0f, 360f);
            particleType.SetSpeed(1f, 2f);
            particleType.SetAlpha(1f, 0f, 0.8f, 1.2f);
            particleType.SetLife(90, 110);
            particleType.SetSize(16, 0, .8f, 1.2f);
            particleType.SetColor(false, Color.PaleGoldenrod,Color.Yellow,Color.Gold);

            //push rings
            particleType = new ParticleType("pushCircle");
            spr = resManager.GetSprite((int)ContentSpriteSheets.sprParticles, "circle");
            particleType.SetSprite(spr, spr.Center, true, false);
            particleType.SetDirection(0f, 360f);
            particleType.SetSpeed(1.8f, 2.5f);
            particleType.SetAlpha(1f, 0f, .8f, 1.2f);
            particleType.SetLife(15, 25);
            particleType.SetSize(0, 12, .8f, 1.2f);
            particleType.SetColor(false, Color.White);

            //explosion
            particleType = new ParticleType("explode");
            // Explode is the only type here with no direction or speed set.
            spr = resManager.GetSprite((int)ContentSpriteSheets.sprParticles, "explode");
            particleType.SetSprite(spr, spr.Center, false, true);
            particleType.SetAlpha(1.5f, 0, 1f, 1f);
            particleType.SetSize(64, 64, 0.8f, 1f);
            particleType.SetLife(40, 50);
            particleType.SetColor(false, Color.White);

            particleType = new ParticleType("shrapnel");
            spr = resManager.GetSprite((int)ContentSpriteSheets.sprParticles, "shrapnel");
            particleType.SetSprite(spr, spr.Center, true, false);
            particleType.SetDirection(0f, 360f);
            particleType.SetSpeed(1.2f, 1.5f);
            particleType.SetAlpha(1.5f, 0f, .8f, 1.2f);
            particleType.SetLife(12, 24);
            particleType.SetSize(20, 18, 0.8f, 1.2f);
            particleType.SetColor(false, Color.DarkGray, Color.Gray, Color.DimGray);
        }
    }
}
