/*
 * Runs each round as a timed state machine. Create enters Prepare, and each Update counts mTimer
 * down through Prepare, Ready, Aim, Go and None, then from Failure or Success to Restart and back
 * to Prepare. Prepare clears the scene and places planets, meteors and the player. Aim takes the
 * player's launch direction from the mouse, while the meteor directions drawn earlier wait in
 * mMeteorDirections; StartRound turns both into velocities. While mPlayerControl is set, each
 * Update adds to the score, scrolls the background and moves the sound listener. Draw shows the
 * score, high score, aim arrows and the current state's message.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using renvaRia;
using renvaRia.Graphics;
using renvaRia.Input;
using renvaRia.Managers;
using renvaRia.World;

using SpaceSpheres.Shaders;

namespace SpaceSpheres.Content
{
    /// <summary>
    /// Other entities find this object with the same value 7 passed to fCreate in Create. They read
    /// Running and Control to decide whether physics and player input should act.
    /// </summary>
    public class LevelManager : Entity
    {
        /// <summary>
        /// Set when Go ends and cleared when Failure or Success begins. It gates score counting,
        /// background scrolling and planet dragging through Control.
        /// </summary>
        protected bool mPlayerControl;
        protected StringReference mStringReady;
        protected StringReference mStringAim;
        protected StringReference mStringGoSurvive;
        protected StringReference mStringGoTarget;
        protected StringReference mStringSuccess;
        protected StringReference mStringFailure;

        protected LevelMode mLevelMode = LevelMode.WhiteHole;
        protected LevelState mLevelState = LevelState.Ready;

        /// <summary>
        /// Holds one launch direction per meteor. Initialize draws it, Draw shows it as an arrow
        /// during Aim, and StartRound applies and empties it. Draw indexes this dictionary for
        /// every listed meteor during Aim, so each meteor needs an entry until StartRound runs.
        /// </summary>
        protected Dictionary<Meteor, Single> mMeteorDirections = new Dictionary<Meteor, Single>();
        protected Boolean mPlayerDirectionSet;
        /// <summary>
        /// -1 until Aim begins; it then follows the mouse each Aim frame until the player confirms
        /// it.
        /// </summary>
        protected Single mPlayerDirection = -1;
        /// <summary>
        /// -1 means the current state has not run its entry branch yet. SetState puts it back to -1
        /// so that the next Update starts the new state. Any value above -1 drops by one per
        /// Update.
        /// </summary>
        protected Int32 mTimer = -1;

        /// <summary>
        /// Counts Updates while the player has control. It is always shown divided by 60.
        /// </summary>
        private Int32 mScore;
        /// <summary>
        /// Set only when a finished round beats the stored record for its mode. It enlarges the
        /// score, turns it yellow and lengthens the end-of-round pause.
        /// </summary>
        private Boolean mHighScore;
        public Boolean Control
        {
            get { return mPlayerControl; }
        }
        /// <summary>
        /// True in the playing and ending states. PhysicsObject skips all movement and collision
        /// otherwise, so objects hold still through Prepare, Ready, Aim and Go.
        /// </summary>
        public Boolean Running
        {
            get { return mLevelState == LevelState.None || mLevelState == LevelState.Restart || mLevelState == LevelState.Failure || mLevelState == LevelState.Success; }
        }

        public LevelManager()
        {
            // Message strings are picked by index within the Messages group; the ready, aim, go,
            // failure and success messages are used in Draw.
            mStringReady = new StringReference((int)ContentStrings.strText, (int)ContentSubStrings.Messages, 0);
            mStringAim = new StringReference((int)ContentStrings.strText, (int)ContentSubStrings.Messages, 1);
            mStringGoSurvive = new StringReference((int)ContentStrings.strText, (int)ContentSubStrings.Messages, 2);
            mStringGoTarget = new StringReference((int)ContentStrings.strText, (int)ContentSubStrings.Messages, 3);

            mStringFailure = new StringReference((int)ContentStrings.strText, (int)ContentSubStrings.Messages, 4);
            mStringSuccess = new StringReference((int)ContentStrings.strText, (int)ContentSubStrings.Messages, 5);
            // Background tracks are queued as a playlist once, when the manager is built, and stay
            // unchanged across restarts.
            GameBase.Music.SetPlaylist((int)ContentSounds.bgmBacktrackin, (int)ContentSounds.bgmStrawberry, (int)ContentSounds.bgmDoesntMatterWhat, (int)ContentSounds.bgmKickflip);

            CustomGame.CreateBgSpace();
        }
        public static LevelManager Create(Scene pScene, LevelMode pMode)
        {
            // Entering Prepare leaves mTimer at -1, so the first Update builds the level.
            LevelManager lNewEntity = Entity.fCreate<LevelManager>(pScene, 7);
            lNewEntity.mLevelMode = pMode;
            lNewEntity.SetState(LevelState.Prepare);
            return lNewEntity;
        }
        /// <summary>
        /// Destroys the level's physics objects, targets, gravity wells and PlanetManager. The
        /// background made in the constructor stays in place.
        /// </summary>
        public void Clear(Scene pScene, Boolean pUpdateScores= true)
        {
            Entity.DestroyAll<PhysicsObject>(pScene);
            Entity.DestroyAll<PlayerTarget>(pScene);
            Entity.DestroyAll<GravityWell>(pScene);
            Entity.DestroyAll<PlanetManager>(pScene);
        }
        /// <summary>
        /// Rebuilds a level from scratch in a fixed order: planets first, then meteors kept clear
        /// of them, then the player kept clear of both.
        /// </summary>
        public void Initialize(Scene pScene)
        {
            this.Clear(pScene);

            PlanetManager.Create(pScene);

            Int32 lPlanetNum = RandomHelper.IRandom(3, 4);
            // Each planet gets its own vertical strip, Width / lPlanetNum wide, and sits 30% to
            // 70% of the way across it. For example, with Width 800, 4 planets and a factor of
            // 0.5, planet 1 lands at x = 1.5 × 200 = 300.
            for (Int32 i = 0; i < lPlanetNum; i++)
            {
                // WhiteHole levels use only PlanetPush. Other modes give each slot a 3 in 16
                // chance of a PlanetMedium, but only while none is listed yet; otherwise the slot
                // gets a PlanetSmall.
                if (mLevelMode == LevelMode.WhiteHole)
                    PlanetPush.Create(pScene, new Vector2((i + RandomHelper.Random(0.3f, 0.7f)) * (GameBase.Width / lPlanetNum), RandomHelper.Random(90, GameBase.Height - 90)));
                else if (RandomHelper.FractionalChance(3,16) && pScene.List<PlanetMedium>(8).Count == 0)
                    PlanetMedium.Create(pScene, new Vector2((i + RandomHelper.Random(0.3f, 0.7f)) * (GameBase.Width / lPlanetNum), RandomHelper.Random(90, GameBase.Height - 90)));
                else
                    PlanetSmall.Create(pScene, new Vector2((i + RandomHelper.Random(0.3f, 0.7f)) * (GameBase.Width / lPlanetNum), RandomHelper.Random(50, GameBase.Height - 50)));
            }

            Int32 lMeteorNum = RandomHelper.IRandom(2, 3);
            Meteor newMeteor;
            for (Int32 i = 0; i < lMeteorNum; i++)
            {
                newMeteor = Meteor.Create(pScene, Vector2.Zero);
                // Rejection sampling: the meteor jumps to random spots at least 48 from every edge
                // until it overlaps no other physics object and no gravity well.
                do
                {
                    newMeteor.Position = new Vector2(RandomHelper.Random(0 + 48, GameBase.Width - 48), RandomHelper.Random(0 + 48, GameBase.Height - 48));
                } while (newMeteor.GetCollide().Collision<PhysicsObject>(pScene, newMeteor).Occurred || newMeteor.GetCollide().Collision<GravityWell>(pScene).Occurred);
                // A random direction from 0 to 360, kept until StartRound so that the Aim arrows
                // can preview it.
                mMeteorDirections[newMeteor] = RandomHelper.Random(0, 360);
            }

            PlayerShip lPlayer = PlayerShip.Create(pScene, Vector2.Zero);
            // Placed with the same retry loop after the meteors exist, so the ship also starts
            // clear of them.
            do
            {
                lPlayer.Position = new Vector2(RandomHelper.Random(0 + 48, GameBase.Width - 48), RandomHelper.Random(0 + 48, GameBase.Height - 48));
            } while (lPlayer.GetCollide().Collision<PhysicsObject>(pScene, lPlayer).Occurred || lPlayer.GetCollide().Collision<GravityWell>(pScene).Occurred);
        }

        /// <summary>
        /// Runs once when Go ends. The player gets speed 1.3 toward mPlayerDirection, and each
        /// meteor gets speed 1.2 along its stored direction. The dictionary is then emptied because
        /// the directions are spent.
        /// </summary>
        public void StartRound(Scene pScene)
        {
            mPlayerControl = true;
            // Only the first PlayerShip found is launched.
            PlayerShip lPlayer = pScene.Find<PlayerShip>(8, 0);
            lPlayer.Velocity = Vector2Helper.Create(1.3f, mPlayerDirection);
            List<Meteor> lMeteors = pScene.List<Meteor>(8);
            for (Int32 i = 0; i < lMeteors.Count; i++)
                lMeteors[i].Velocity = Vector2Helper.Create(1.2f, mMeteorDirections[lMeteors[i]]);
            mMeteorDirections.Clear();
        }
        /// <summary>
        /// Putting mTimer back to -1 makes the new state's entry branch run on the next Update.
        /// </summary>
        public void SetState(LevelState pState)
        {
            mLevelState = pState;
            mTimer = -1;
        }
        public override void Update(Scene pScene)
        {
            base.Update(pScene);
            // The decrement runs before the switch, and a timer at -1 stays at -1 until the
            // state's entry branch sets a countdown. For example, Prepare sets 30 and reaches 0
            // thirty Updates later.
            if (mTimer > -1) mTimer--;

            // Only Restart turns this off, so the pause menu cannot open during the fade.
            Boolean lAllowMenu = true;
            switch (mLevelState)
            {
                case LevelState.Prepare:
                    // The entry branch builds the level and resets the score and record flag, then
                    // waits 30 Updates before Ready.
                    if (mTimer == -1)
                    {
                        mTimer = 30;
                        Initialize(pScene);
                        mScore = 0;
                        mHighScore = false;
                    }
                    else if (mTimer == 0)
                        SetState(LevelState.Ready);
                    break;
                case LevelState.Ready:
                    // Ready only waits 30 Updates while its message is drawn.
                    if (mTimer == -1)
                    {
                        mTimer = 30;
                    }
                    else if (mTimer == 0)
                        SetState(LevelState.Aim);
                    break;
                case LevelState.Aim:
                    if (mTimer == -1)
                    {
                        // The entry branch starts a short countdown and clears any earlier aim.
                        mTimer = 5;
                        mPlayerDirectionSet = false;
                        mPlayerDirection = -1;
                    }
                    else if (mTimer > 0 && !mPlayerDirectionSet)
                    {
                        // Until the aim is confirmed, the timer is pinned at 2 every frame, so Aim
                        // waits as long as needed. Meanwhile the direction tracks the angle from
                        // the ship to the mouse. After setDirection is pressed the pinning stops;
                        // the timer goes 2 → 1 → 0 over the next two Updates and Aim ends.
                        mTimer = 2;
                        InputManager lDevInput = GameBase.Instance.DevInput;
                        PlayerShip lPlayer = pScene.Find<PlayerShip>(8, 0);
                        mPlayerDirection = Vector2Helper.Direction(lPlayer.Position, pScene.MousePositionWorld);
                        if (lDevInput.GetStateNamed("setDirection", InputType.Pressed))
                        {
                            mPlayerDirectionSet = true;
                        }
                    }
                    else if (mTimer == 0)
                    {
                        // The flag is cleared after the state change because SetState does not
                        // touch it.
                        SetState(LevelState.Go);
                        mPlayerDirectionSet = false;
                    }
                    break;
                case LevelState.Go:
                    if (mTimer == -1)
                        mTimer = 30;
                    else if (mTimer == 0)
                    {
                        // None is the playing state. StartRound launches everything on the same
                        // Update that control is granted.
                        SetState(LevelState.None);
                        StartRound(pScene);

                        mPlayerControl = true;
                    }
                    break;
                case LevelState.Failure:
                case LevelState.Success:
                    if (mTimer == -1)
                    {
                        // The entry branch compares the score with the stored record for Survival
                        // or WhiteHole only, and saves a new record at once. A record adds 60 to
                        // the 120-Update wait, and its warning sound plays again when the count
                        // reaches 90.
                        mPlayerControl = false;
                        mTimer = 120;
                        if (mLevelMode == LevelMode.Survival)
                        {
                            if (mScore > CustomGame.HighScoreSurvival)
                            {
                                CustomGame.HighScoreSurvival = mScore;
                                CustomGame.WriteSave();
                                mHighScore = true;
                                GameBase.Sound.PlaySoundOrphaned((int)ContentSounds.sfxMenuWarn, 1, 0, 0);
                            }
                        }
                        else if (mLevelMode == LevelMode.WhiteHole)
                        {
                            if (mScore > CustomGame.HighScoreAlternate)
                            {
                                CustomGame.HighScoreAlternate = mScore;
                                CustomGame.WriteSave();
                                mHighScore = true;
                                GameBase.Sound.PlaySoundOrphaned((int)ContentSounds.sfxMenuWarn, 1, 0, 0);
                            }
                        }
                        if (mHighScore)
                            mTimer += 60;
                    }
                    else if (mTimer == 90)
                    {
                        if (mHighScore)
                        {
                            GameBase.Sound.PlaySoundOrphaned((int)ContentSounds.sfxMenuWarn, 1, 0, 0);
                        }
                    }
                    else if (mTimer == 0)
                        SetState(LevelState.Restart);
                    break;
                case LevelState.Restart:
                    lAllowMenu = false;

                    if (mTimer == -1)
                    {
                        // Fade effects are queued once on entry. After 45 Updates the level
                        // rebuilds through Prepare.
                        mTimer = 45;

                        RippleShaderFade lFader = new RippleShaderFade(90, 32, 16, 8);
                        GameBase.Instance.EffectManager.AddEffect(lFader);

                        GameBase.Instance.EffectManager.AddEffect(new FadeOutShader(90, Color.White));
                    }
                    else if (mTimer == 0)
                        SetState(LevelState.Prepare);
                    break;
            }

            // The pause menu opens on a press in any state except Restart.
            if (GameBase.Instance.DevInput.GetStateNamed("pause", InputType.Pressed))
            {
                if (lAllowMenu)
                {
                    PauseMenu.Create(pScene, MenuPage.PauseBack);
                }
            }

            if (mPlayerControl)
            {
                // The background is shifted opposite to the ship's velocity each frame. The sound
                // listener follows the ship, so positional sounds are heard relative to it.
                mScore++;
                PlayerShip lPlayer = pScene.Find<PlayerShip>(8, 0);
                Vector2 lShift = lPlayer.Velocity;
                List<BgSpace> lBackgrounds = pScene.List<BgSpace>(10);
                for (Int32 i= 0; i < lBackgrounds.Count; i++)
                {
                    lBackgrounds[i].ShiftPosition(-lShift);
                }
                GameBase.Sound.ListenerPosition = lPlayer.Position;
            }
        }
        public override void Draw(SpriteBatch pSpriteBatch, Scene pScene, Vector2 pPosition, Single pBaseDepth, Single pLayerDivision)
        {
            // DrawManager holds shared settings such as position, colour, alignment and font. Each
            // block below sets what it needs before drawing, and later blocks inherit whatever
            // earlier ones left.
            base.Draw(pSpriteBatch, pScene, pPosition, pBaseDepth, pLayerDivision);

            DrawManager.DepthDivisor *= 25;
            DrawManager.Blend = mHighScore ? Color.Yellow : Color.Tomato;
            DrawManager.Alpha = 1.0f;
            DrawManager.Font = GameBase.Instance.ResourceManager.GetSpriteFont((int)ContentSpriteFonts.fntTitle);

            DrawManager.AlignX = TextAlign.Center;
            DrawManager.AlignY = TextAlign.Center;

            DrawManager.X = GameBase.Width / 2;
            DrawManager.Y = 40;
            // The score is shown in whole units of 60 Updates by integer division, so 150 shows 2.
            // It is drawn 20% larger after a record, with a small random tilt each frame.
            DrawManager.DrawText(String.Format("{0}", mScore/60), 1 + (mHighScore ? 0.2f : 0), 1 + (mHighScore ? 0.2f : 0), RandomHelper.Random(-4, 4));
            DrawManager.StoredSprite = GameBase.Resources.GetSprite((int)ContentSpriteSheets.sprObjects, "highScoreCrown");
            // Crowns appear 80 to either side of the score once the running score has reached the
            // stored record for the mode. They can therefore show during play before any record is
            // saved. X returns to centre afterwards.
            if (mScore >= ((mLevelMode == LevelMode.Survival) ? CustomGame.HighScoreSurvival : CustomGame.HighScoreAlternate)&& mScore > 0)
            {
                DrawManager.X -= 80;
                DrawManager.Blend = Color.White;
                DrawManager.DrawSprite(DrawManager.StoredSprite, 0, DrawManager.StoredSprite.Center, 1, 1, RandomHelper.Random(-5, 5));
                DrawManager.X += 160;
                DrawManager.DrawSprite(DrawManager.StoredSprite, 0, DrawManager.StoredSprite.Center, 1, 1, RandomHelper.Random(-5, 5));
                DrawManager.X -= 80;
                DrawManager.Blend = Color.Tomato;
            }

            // The stored record for the mode is drawn 60 lower at 80% size, also divided by 60.
            DrawManager.Y += 60;
            DrawManager.DrawText(String.Format("{0}", ((mLevelMode == LevelMode.Survival) ? CustomGame.HighScoreSurvival : CustomGame.HighScoreAlternate) / 60), 0.8f, 0.8f, RandomHelper.Random(-4, 4));

            // Each meteor gets frame 0 of aimArrows, 38 ahead of its centre along its stored
            // direction; the player gets frame 1, 24 ahead. The origin at the sprite's left middle
            // makes each arrow rotate about its tail and point outward.
            if (mLevelState == LevelState.Aim)
            {
                DrawManager.Blend = Color.PowderBlue;
                DrawManager.Alpha = 1.0f;
                Vector2 lPosition;
                List<Meteor> lMeteors = pScene.List<Meteor>(8);
                for (Int32 i = 0; i < lMeteors.Count; i++)
                {
                    lPosition = lMeteors[i].Position + Vector2Helper.Create(38f, mMeteorDirections[lMeteors[i]]);
                    DrawManager.X = (Int32)lPosition.X;
                    DrawManager.Y = (Int32)lPosition.Y;
                    DrawManager.StoredSheet = GameBase.Resources.GetSpriteSheet((int)ContentSpriteSheets.sprObjects);
                    DrawManager.StoredSprite = DrawManager.StoredSheet.Find("aimArrows");
                    DrawManager.DrawSprite(DrawManager.StoredSprite, 0, new Vector2(0, (DrawManager.StoredSprite.Height - 1) / 2), 1, 1, mMeteorDirections[lMeteors[i]]);
                }

                DrawManager.Blend = Color.Yellow;
                PlayerShip lPlayer = pScene.Find<PlayerShip>(8, 0);
                lPosition = lPlayer.Position + Vector2Helper.Create(24f, mPlayerDirection);
                DrawManager.X = (Int32)lPosition.X;
                DrawManager.Y = (Int32)lPosition.Y;
                DrawManager.StoredSheet = GameBase.Resources.GetSpriteSheet((int)ContentSpriteSheets.sprObjects);
                DrawManager.StoredSprite = DrawManager.StoredSheet.Find("aimArrows");
                DrawManager.DrawSprite(DrawManager.StoredSprite, 1, new Vector2(0, (DrawManager.StoredSprite.Height - 1) / 2), 1, 1, mPlayerDirection);
            }

            // The state's message is centred on screen. Prepare, None and Restart draw none.
            DrawManager.X = GameBase.Width / 2;
            DrawManager.Y = GameBase.Height / 2;
            switch(mLevelState)
            {
                case LevelState.Ready:
                    DrawManager.Blend = Color.Red;
                    DrawManager.DrawText(mStringReady, 1, 1, RandomHelper.Random(-2, 2));
                    break;
                case LevelState.Aim:
                    DrawManager.Blend = Color.Orange;
                    DrawManager.DrawText(mStringAim, 1, 1, RandomHelper.Random(-3, 3));

                    DrawManager.Blend = Color.White;
                    // During Aim, four prompts are also shown in two columns 80 either side of
                    // centre near the bottom, using the HUD font.
                    DrawManager.Y = GameBase.Height - 50;
                    DrawManager.X -= 80;
                    DrawManager.AlignY = TextAlign.End;
                    DrawManager.Font = GameBase.Resources.GetSpriteFont((int)ContentSpriteFonts.fntHud);
                    DrawManager.DrawText(GameBase.Resources.GetString((int)ContentStrings.strText, (int)ContentSubStrings.ScreenPrompts, 6));
                    DrawManager.Y += 20;
                    DrawManager.DrawText(GameBase.Resources.GetString((int)ContentStrings.strText, (int)ContentSubStrings.ScreenPrompts, 8));
                    DrawManager.X += 160;
                    DrawManager.Y -= 20;
                    DrawManager.DrawText(GameBase.Resources.GetString((int)ContentStrings.strText, (int)ContentSubStrings.ScreenPrompts, 9));
                    DrawManager.Y += 20;
                    DrawManager.DrawText(GameBase.Resources.GetString((int)ContentStrings.strText, (int)ContentSubStrings.ScreenPrompts, 11));
                    break;
                case LevelState.Go:
                    DrawManager.Blend = Color.Gold;
                    DrawManager.DrawText(mStringGoSurvive, 1, 1, RandomHelper.Random(-4, 4));
                    break;
                case LevelState.Success:
                    DrawManager.Blend = Color.LimeGreen;
                    DrawManager.DrawText(mStringSuccess, 1, 1, RandomHelper.Random(-5, 5));
                    break;
                case LevelState.Failure:
                    DrawManager.Blend = Color.Red;
                    DrawManager.DrawText(mStringFailure, 1, 1, RandomHelper.Random(-4, 4));
                    break;
            }

            // The bottom-right prompts stay up in every state except Restart.
            if (mLevelState != LevelState.Restart)
            {
                DrawManager.Blend = Color.White;
                DrawManager.Y = GameBase.Height - 50;
                DrawManager.X = GameBase.Width - 160;
                DrawManager.AlignY = TextAlign.End;
                DrawManager.Font = GameBase.Resources.GetSpriteFont((int)ContentSpriteFonts.fntHud);
                DrawManager.DrawText(GameBase.Resources.GetString((int)ContentStrings.strText, (int)ContentSubStrings.ScreenPrompts, 12));
                DrawManager.Y += 20;
                DrawManager.DrawText(GameBase.Resources.GetString((int)ContentStrings.strText, (int)ContentSubStrings.ScreenPrompts, 14));
            }
        }
    }
}
