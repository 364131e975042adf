/*
 * Runs the title menu as six fixed row slots that fChangePages refills for each page, setting
 * every slot's text, visibility, active flag and on/off option. Update moves the highlight by
 * keyboard or mouse hover and passes a confirmed row to fEvaluateSelection. That method plays a
 * click, toggles and saves settings, changes page or calls fSwitchState. The StartSurvival,
 * StartTarget and Quit states then start a screen effect and count mTimer down, after which they
 * destroy the menu and create a LevelManager, or exit. Draw renders the title, the rows with their
 * highlight and flash rectangles, fading credits and help text, prompts and the mouse cursor.
 */
namespace SpaceSpheres.Content
{
    using System.Collections.Generic;

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    using renvaRia;
    using renvaRia.Graphics;
    using renvaRia.Managers;
    using renvaRia.Input;
    using renvaRia.World;

    using SpaceSpheres.Shaders;
    /// <summary>
    /// One menu row. Because it is a struct held in the mOptions array, it must be changed through
    /// the array element, as mOptions[i].SetText does; changing a copied local alters only the
    /// copy.
    /// </summary>
    public struct MenuOption
    {
        public StringReference Text;
        /// <summary>
        /// Inactive rows are drawn gray and are skipped by keyboard movement and by mouse hover.
        /// </summary>
        public bool IsActive;
        public bool IsVisible;
        /// <summary>
        /// Labels are drawn yellow, which overrides the gray of an inactive row.
        /// </summary>
        public bool IsLabel;
        /// <summary>
        /// Alpha of the highlight rectangle behind the text. Update moves it toward 0.5 on the
        /// selected row and toward 0 on the others.
        /// </summary>
        public float BackAlpha;
        /// <summary>
        /// Alpha of the flash rectangle drawn over the text. It is set to 1.2 on a flash and
        /// lowered by 1/30 each Update, so it needs 36 steps to reach 0.
        /// </summary>
        public float FrontAlpha;
        public OptionType Option;
        /// <summary>
        /// On/off value shown at the right edge of the row when Option is OnOff.
        /// </summary>
        public bool OptionSetting;

        /// <summary>
        /// new MenuOption[6] fills the array with default values and does not call this
        /// constructor. Each slot therefore starts hidden and inactive until fChangePages sets it.
        /// </summary>
        public MenuOption(bool pLabel)
        {
            this.Text = new StringReference(0, 0, 0);
            this.IsActive = true;
            this.IsVisible = true;
            this.IsLabel = pLabel;
            this.BackAlpha = 0f;
            this.FrontAlpha = 0f;
            this.Option = OptionType.None;
            this.OptionSetting = false;
        }
        public void SetText(int pDatabase, int pIndex, int pPosition = 0)
        {
            this.Text.Database = pDatabase;
            this.Text.Index = pIndex;
            this.Text.Position = pPosition;
        }
        /// <summary>
        /// Sets all three flags at once, so SetLabels(false) hides a row, clears its label flag and
        /// leaves it active.
        /// </summary>
        public void SetLabels(bool pVisible, bool pActive = true, bool pLabel = false)
        {
            this.IsVisible = pVisible;
            this.IsActive = pActive;
            this.IsLabel = pLabel;
        }
        /// <summary>
        /// Called with no arguments, it clears any on/off switch, so a slot reused from the options
        /// page stops showing On or Off.
        /// </summary>
        public void SetOption(OptionType pOptionType = OptionType.None, bool pSetting = false)
        {
            this.Option = pOptionType;
            this.OptionSetting = pSetting;
        }
    }
    public class MainMenu : Entity
    {
        /// <summary>
        /// Row layout shared by Update's hit test and by Draw. Row i starts at x 20, y 320 + 20 * i
        /// and is 300 wide, so row 5 starts at y 420.
        /// </summary>
        protected const int cLineX = 20;
        protected const int cLineY = 320;
        protected const int cLineWidth = 300;
        protected const int cLineHeight = 20;

        /// <summary>
        /// Page whose row set is loaded in mOptions; fEvaluateSelection branches on it.
        /// </summary>
        protected MenuPage mCurrentPage;
        /// <summary>
        /// None while idle; the other states lock input and run the mTimer transition in Update.
        /// </summary>
        protected MenuState mCurrentState;
        protected MenuOption[] mOptions;
        protected StringReference mStringOn;
        protected StringReference mStringOff;
        protected StringReference mStringTitle;
        protected float mCreditsAlpha;
        protected float mHelpAlpha;
        /// <summary>
        /// Index of the highlighted row, or -1 when no row is highlighted. Only a value of 0 or
        /// more can be confirmed.
        /// </summary>
        protected int mCurrentSelection = -1;
        /// <summary>
        /// -1 means no countdown. fSwitchState resets it to -1 so that the new state's first Update
        /// starts its effect.
        /// </summary>
        protected int mTimer = -1;
        /// <summary>
        /// Set true when the mouse moves and false when an up or down key is used. It decides
        /// whether hovering picks the row and whether the cursor is drawn.
        /// </summary>
        protected bool mMouseMode = false;
        public MainMenu()
        {
            this.mStringOn = new StringReference((int)ContentStrings.strText, (int)ContentSubStrings.MenuStandard, 0);
            this.mStringOff = new StringReference((int)ContentStrings.strText, (int)ContentSubStrings.MenuStandard, 1);
            this.mStringTitle = new StringReference((int)ContentStrings.strText, (int)ContentSubStrings.Title, 0);
            // Six slots serve every page, and each fChangePages case sets the visibility of all
            // six.
            this.mOptions = new MenuOption[6];
            // The menu starts with a four-track playlist; the music player page replaces it with
            // single tracks.
            GameBase.Music.SetPlaylist((int)ContentSounds.bgmBacktrackin, (int)ContentSounds.bgmStrawberry, (int)ContentSounds.bgmDoesntMatterWhat, (int)ContentSounds.bgmKickflip);

            CustomGame.CreateBgSpace();
        }
        /// <summary>
        /// Loads the requested page without a flash, then applies pSelection, so a caller can
        /// pre-highlight a row; -1 leaves no row highlighted. The entity goes on layer 6, and the
        /// ParticleSystem found with arguments 7 and 0 is emptied.
        /// </summary>
        public static MainMenu Create(Scene pScene, MenuPage pPage = MenuPage.MainPage, int pSelection = -1)
        {
            MainMenu lMainMenu = Entity.fCreate<MainMenu>(pScene, 6);
            lMainMenu.fChangePages(pPage, false);
            lMainMenu.mCurrentSelection = pSelection;
            pScene.Find<ParticleSystem>(7, 0).Clear();
            return lMainMenu;
        }
        /// <summary>
        /// Rewrites the slots for pTarget without touching mCurrentSelection, so callers set the
        /// selection afterwards. Every page keeps slot 5 visible and active, which Update's skip
        /// loop needs in order to stop. Slots a page does not use are hidden rather than cleared.
        /// pFlash flashes all six rows before the switch.
        /// </summary>
        protected void fChangePages(MenuPage pTarget, bool pFlash = true)
        {
            if (pFlash)
            {
                this.fFlashOptions();
            }
            this.mCurrentPage = pTarget;
            switch (pTarget)
            {
                case MenuPage.MainPage:
                    // All six rows take strings 0 to 5 from the main menu list and are plain
                    // active rows.
                    for (int i = 0; i < 6; i++)
                    {
                        this.mOptions[i].SetText((int)ContentStrings.strText, (int)ContentSubStrings.MenuMain, i);
                        this.mOptions[i].SetOption();
                        this.mOptions[i].SetLabels(true);
                    }
                    break;
                case MenuPage.Options:
                    for (int i = 0; i < 5; i++)
                    {
                        this.mOptions[i].SetText((int)ContentStrings.strText, (int)ContentSubStrings.MenuOptions, i);
                        this.mOptions[i].SetLabels(true);
                        this.mOptions[i].SetOption();
                    }
                    // Rows 2 and 3 show on/off switches seeded from the saved sound and music
                    // flags.
                    this.mOptions[2].SetOption(OptionType.OnOff, CustomGame.SoundEnabled);
                    this.mOptions[3].SetOption(OptionType.OnOff, CustomGame.MusicEnabled);
                    // Row 5 gets standard string 4, which fEvaluateSelection treats as return.
                    this.mOptions[5].SetText((int)ContentStrings.strText, (int)ContentSubStrings.MenuStandard, 4);
                    this.mOptions[5].SetLabels(true);
                    this.mOptions[5].SetOption();
                    break;
                case MenuPage.Credits:
                // Credits and Help hide rows 0 to 4 and keep only the return row; their body text
                // is drawn separately in Draw.
                case MenuPage.Help:
                    for (int i = 0; i < 5; i++)
                    {
                        this.mOptions[i].SetLabels(false);
                    }
                    this.mOptions[5].SetText((int)ContentStrings.strText, (int)ContentSubStrings.MenuStandard, 4);
                    this.mOptions[5].SetLabels(true);
                    this.mOptions[5].SetOption();
                    break;
                case MenuPage.OptionsLanguage:
                    for (int i = 0; i < 4; i++)
                    {
                        this.mOptions[i].SetText((int)ContentStrings.strText, (int)ContentSubStrings.Languages, i);
                        // Row i stands for Language value i. The language in use is drawn gray and
                        // cannot be picked again.
                        this.mOptions[i].SetLabels(true, CustomGame.CurrentLanguage != (Language)i);
                        this.mOptions[i].SetOption();
                    }
                    this.mOptions[4].SetLabels(false);
                    this.mOptions[5].SetText((int)ContentStrings.strText, (int)ContentSubStrings.MenuStandard, 4);
                    this.mOptions[5].SetLabels(true);
                    this.mOptions[5].SetOption();
                    break;
                case MenuPage.Bonus:
                    // Only row 0 is used here, and it opens the music player.
                    for (int i = 0; i < 1; i++)
                    {
                        this.mOptions[i].SetText((int)ContentStrings.strText, (int)ContentSubStrings.Bonuses, i);
                        this.mOptions[i].SetLabels(true);
                        this.mOptions[i].SetOption();
                    }
                    for (int i = 1; i < 5; i++)
                    {
                        this.mOptions[i].SetLabels(false);
                    }
                    this.mOptions[5].SetText((int)ContentStrings.strText, (int)ContentSubStrings.MenuStandard, 4);
                    this.mOptions[5].SetLabels(true);
                    this.mOptions[5].SetOption();
                    break;
                case MenuPage.MusicPlayer:
                    for (int i = 0; i < 4; i++) 
                    {
                        // Rows 0 to 3 name four tracks, and fEvaluateSelection maps each one to
                        // its own playlist.
                        this.mOptions[i].SetText((int)ContentStrings.strText, (int)ContentSubStrings.MusicNames, i);
                        this.mOptions[i].SetLabels(true);
                        this.mOptions[i].SetOption();
                    }
                    this.mOptions[4].SetLabels(false);
                    this.mOptions[5].SetText((int)ContentStrings.strText, (int)ContentSubStrings.MenuStandard, 4);
                    this.mOptions[5].SetLabels(true);
                    this.mOptions[5].SetOption();
                    break;
                case MenuPage.ConfirmOptionsClearHighScore:
                    // Rows 0 and 1 are inactive yellow labels that form the question, and rows 2
                    // and 3 are hidden. Rows 4 and 5 are the confirm and cancel choices checked by
                    // fEvaluateSelection.
                    this.mOptions[0].SetText((int)ContentStrings.strText, (int)ContentSubStrings.MenuOptions, 0);
                    this.mOptions[0].SetLabels(true, false, true);
                    this.mOptions[0].SetOption();

                    this.mOptions[1].SetText((int)ContentStrings.strText, (int)ContentSubStrings.MenuStandard, 5);
                    this.mOptions[1].SetLabels(true, false, true);
                    this.mOptions[1].SetOption();

                    this.mOptions[2].SetLabels(false);

                    this.mOptions[3].SetLabels(false);

                    this.mOptions[4].SetText((int)ContentStrings.strText, (int)ContentSubStrings.MenuStandard, 2);
                    this.mOptions[4].SetLabels(true);
                    this.mOptions[4].SetOption();

                    this.mOptions[5].SetText((int)ContentStrings.strText, (int)ContentSubStrings.MenuStandard, 3);
                    this.mOptions[5].SetLabels(true);
                    this.mOptions[5].SetOption();

                    break;
                case MenuPage.ConfirmQuit:
                    // Same layout as the high score confirmation, with the main menu's quit text
                    // as the heading.
                    this.mOptions[0].SetText((int)ContentStrings.strText, (int)ContentSubStrings.MenuMain, 5);
                    this.mOptions[0].SetLabels(true, false, true);
                    this.mOptions[0].SetOption();

                    this.mOptions[1].SetText((int)ContentStrings.strText, (int)ContentSubStrings.MenuStandard, 5);
                    this.mOptions[1].SetLabels(true, false, true);
                    this.mOptions[1].SetOption();

                    this.mOptions[2].SetLabels(false);

                    this.mOptions[3].SetLabels(false);

                    this.mOptions[4].SetText((int)ContentStrings.strText, (int)ContentSubStrings.MenuStandard, 2);
                    this.mOptions[4].SetLabels(true);
                    this.mOptions[4].SetOption();

                    this.mOptions[5].SetText((int)ContentStrings.strText, (int)ContentSubStrings.MenuStandard, 3);
                    this.mOptions[5].SetLabels(true);
                    this.mOptions[5].SetOption();
                    break;

            }
        }
        protected void fSoundSelection()
        {
            GameBase.Sound.PlaySoundOrphaned((int)ContentSounds.sfxMenuClick, 1f, 0f, RandomHelper.Random(-0.1f, 0.1f));
        }
        protected void fSoundWarning()
        {
            GameBase.Sound.PlaySoundOrphaned((int)ContentSounds.sfxMenuWarn, 1f, 0f, RandomHelper.Random(-0.1f, 0.1f));
        }
        /// <summary>
        /// Acts on a confirmed row of the current page; a row with no branch on that page does
        /// nothing. When a branch leaves a page, it sets mCurrentSelection after fChangePages.
        /// Entering a deeper page sets -1, and going back sets the row that led away, so returning
        /// from Options highlights row 3, the row that opened it.
        /// </summary>
        protected void fEvaluateSelection(int pSelection)
        {
            switch (this.mCurrentPage)
            {
                case MenuPage.MainPage:
                    if (pSelection == 0)
                    {   //Play Survival
                        this.fSoundSelection();
                        this.fFlashOptions();
                        // Starting a game flashes every row and hands over to Update's countdown
                        // instead of leaving at once.
                        this.fSwitchState(MenuState.StartSurvival);
                    }
                    else if (pSelection == 1)
                    {   //Play Target
                        this.fSoundSelection();
                        this.fFlashOptions();
                        this.fSwitchState(MenuState.StartTarget);
                    }
                    else if (pSelection == 2)
                    {   //HELP
                        this.fSoundSelection();
                        this.fChangePages(MenuPage.Help);
                        this.mCurrentSelection = -1;
                    }
                    else if (pSelection == 3)
                    {
                        this.fSoundSelection();
                        this.fChangePages(MenuPage.Options);
                        this.mCurrentSelection = -1;
                    }
                    else if (pSelection == 4)
                    {   //CREDITS
                        this.fSoundSelection();
                        this.fChangePages(MenuPage.Credits);
                        this.mCurrentSelection = -1;
                    }
                    else if (pSelection == 5)
                    {   //QUIT
                        this.fSoundWarning();
                        // The selection is not reset here, so it stays 5, which on the
                        // confirmation page is the cancel row.
                        this.fChangePages(MenuPage.ConfirmQuit);
                    }
                    break;
                case MenuPage.Options:
                    if (pSelection == 0)
                    {   //CLEAR HIGHSCORE
                        this.fSoundWarning();
                        this.fChangePages(MenuPage.ConfirmOptionsClearHighScore);
                        this.mCurrentSelection = -1;
                    }
                    else if (pSelection == 1)
                    {   //LANGUAGE
                        this.fSoundSelection();
                        this.fChangePages(MenuPage.OptionsLanguage);
                        this.mCurrentSelection = -1;
                    }
                    else if (pSelection == 2)
                    {   //SOUND
                        this.fSoundSelection();
                        // Only this row flashes and the page stays. The flag flips, is pushed to
                        // the sound manager and is saved at once.
                        this.mOptions[pSelection].FrontAlpha = 1.2f;
                        CustomGame.SoundEnabled = !CustomGame.SoundEnabled;
                        this.mOptions[pSelection].OptionSetting = CustomGame.SoundEnabled;
                        GameBase.Sound.Enabled = CustomGame.SoundEnabled;
                        CustomGame.WriteSave();
                    }
                    else if (pSelection == 3)
                    {   //MUSIC
                        this.fSoundSelection();
                        this.mOptions[pSelection].FrontAlpha = 1.2f;
                        CustomGame.MusicEnabled = !CustomGame.MusicEnabled;
                        this.mOptions[pSelection].OptionSetting = CustomGame.MusicEnabled;
                        GameBase.Music.Enabled = CustomGame.MusicEnabled;
                        CustomGame.WriteSave();
                    }
                    else if (pSelection == 4)
                    {
                        this.fSoundSelection();
                        this.fChangePages(MenuPage.Bonus);
                        this.mCurrentSelection = -1;
                    }
                    else if (pSelection == 5)
                    {   //RETURN
                        this.fSoundSelection();
                        this.fChangePages(MenuPage.MainPage);
                        this.mCurrentSelection = 3;
                    }
                    break;
                case MenuPage.OptionsLanguage:
                    if (pSelection < 4)
                    {
                        this.fSoundSelection();
                        CustomGame.CurrentLanguage = (Language)pSelection;
                        CustomGame.ReloadText();
                        CustomGame.WriteSave();
                        // Rebuilding the same page grays the newly chosen language. The selection
                        // is cleared because that row is now inactive.
                        this.fChangePages(MenuPage.OptionsLanguage);
                        this.mCurrentSelection = -1;
                    }
                    else if (pSelection == 5)
                    {   //RETURN
                        this.fSoundSelection();
                        this.fChangePages(MenuPage.Options);
                        this.mCurrentSelection = 1;
                    }
                    break;
                case MenuPage.Credits:
                case MenuPage.Help:
                    if (pSelection == 5)
                    {   //RETURN
                        // The return row is computed before fChangePages overwrites mCurrentPage:
                        // 4 leads back to the Credits row and 2 to the Help row.
                        this.mCurrentSelection = mCurrentPage == MenuPage.Credits ? 4 : 2;
                        this.fChangePages(MenuPage.MainPage);
                        this.fSoundSelection();
                    }
                    break;
                case MenuPage.Bonus:
                    if (pSelection == 0)
                    {
                        this.fSoundSelection();
                        this.fChangePages(MenuPage.MusicPlayer);
                        this.mCurrentSelection = -1;
                    }
                    else if (pSelection == 5)
                    {
                        this.fSoundSelection();
                        this.fChangePages(MenuPage.Options);
                        this.mCurrentSelection = 4;
                    }
                    break;
                case MenuPage.MusicPlayer:
                    if (pSelection == 0)
                    {
                        this.fSoundSelection();
                        // Each track row replaces the playlist with that single track.
                        GameBase.Music.SetPlaylist((int)ContentSounds.bgmKickflip);
                    }
                    else if (pSelection == 1)
                    {
                        this.fSoundSelection();
                        GameBase.Music.SetPlaylist((int)ContentSounds.bgmDoesntMatterWhat);
                    }
                    else if (pSelection == 2)
                    {
                        this.fSoundSelection();
                        GameBase.Music.SetPlaylist((int)ContentSounds.bgmBacktrackin);
                    }
                    else if (pSelection == 3)
                    {
                        this.fSoundSelection();
                        GameBase.Music.SetPlaylist((int)ContentSounds.bgmStrawberry);
                    }
                    else if (pSelection == 5)
                    {
                        this.fSoundSelection();
                        this.fChangePages(MenuPage.Bonus);
                        this.mCurrentSelection = 0;
                    }
                    break;
                case MenuPage.ConfirmOptionsClearHighScore:
                    if (pSelection == 4)
                    {
                        // Both high scores are zeroed and saved. Then the pixelate effect starts
                        // and the menu returns to Options with row 0, the clear row, highlighted.
                        CustomGame.HighScoreSurvival = 0;
                        CustomGame.HighScoreAlternate = 0;
                        CustomGame.WriteSave();
                        GameBase.Instance.EffectManager.AddEffect(new PixelateShader(30, 16));
                        this.fChangePages(MenuPage.Options);
                        this.mCurrentSelection = 0;
                        this.fSoundSelection();
                    }
                    else if (pSelection == 5)
                    {
                        this.fSoundSelection();
                        this.fChangePages(MenuPage.Options);
                        this.mCurrentSelection = 0;
                    }
                    break;
                case MenuPage.ConfirmQuit:
                    if (pSelection == 4)
                    {   //QUIT (4)
                        // No click sound plays here; the rows flash and the Quit state's countdown
                        // takes over.
                        this.fFlashOptions();
                        this.fSwitchState(MenuState.Quit);
                    }
                    else if (pSelection == 5)
                    {   //RETURN 
                        this.fSoundSelection();
                        this.fChangePages(MenuPage.MainPage);
                        this.mCurrentSelection = 5;
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Resetting mTimer to -1 is what lets the new state's first Update start its effect and
        /// countdown.
        /// </summary>
        protected void fSwitchState(MenuState pState)
        {
            this.mCurrentState = pState;
            this.mTimer = -1;
        }
        /// <summary>
        /// Each flash starts at 1.2 rather than 1, so after 6 steps of 1/30 it is still at 1.0.
        /// </summary>
        protected void fFlashOptions()
        {
            for (int i = 0; i < this.mOptions.Length; i++)
            {
                this.mOptions[i].FrontAlpha = 1.2f;
            }
        }
        public override void Update(Scene pScene)
        {
            base.Update(pScene);
            bool lCanToggleSelection = true;
            // The timer counts only while it is 0 or more; -1 is the idle mark that fSwitchState
            // sets.
            if (this.mTimer > -1)
            {
                this.mTimer--;
            }
            switch (this.mCurrentState)
            {
                case MenuState.None:
                    break;
                case MenuState.Quit:
                    // Trace: the first Update after fSwitchState sees -1, starts the effect and
                    // sets 45. The following Updates count 44 down to 0, so the action comes 45
                    // updates after the effect starts.
                    if (this.mTimer == -1)
                    {
                        this.mTimer = 45;
                        GameBase.Instance.EffectManager.AddEffect(new FadeOutShader(90, Color.Black));
                    }
                    else if (this.mTimer == 0)
                    {
                        GameBase.Instance.Exit();
                    }
                    lCanToggleSelection = false;
                    break;
                case MenuState.StartSurvival:
                    if (this.mTimer == -1)
                    {
                        this.mTimer = 45;
                        GameBase.Instance.EffectManager.AddEffect(new BlackSideShader(90));
                    }
                    else if (this.mTimer == 0)
                    {
                        // The return skips the rest of Update, so no input is read or acted on for
                        // the destroyed menu.
                        Entity.Destroy(pScene, this);
                        LevelManager.Create(pScene, LevelMode.Survival);
                        return;
                    }
                    // During a transition, every selection input below is ignored.
                    lCanToggleSelection = false;
                    break;
                case MenuState.StartTarget:
                    if (this.mTimer == -1)
                    {
                        this.mTimer = 45;
                        GameBase.Instance.EffectManager.AddEffect(new BlackSideShader(90));
                    }
                    else if (this.mTimer == 0)
                    {
                        Entity.Destroy(pScene, this);
                        LevelManager.Create(pScene, LevelMode.WhiteHole);
                        return;
                    }
                    lCanToggleSelection = false;
                    break;
            }
            // Each overlay moves toward 1 while its page is shown and toward 0 otherwise, in steps
            // of 0.05, so a full fade takes 20 updates.
            this.mCreditsAlpha = this.mCreditsAlpha.Approach(this.mCurrentPage == MenuPage.Credits ? 1 : 0, 0.05f);
            this.mHelpAlpha = this.mHelpAlpha.Approach(this.mCurrentPage == MenuPage.Help ? 1 : 0, 0.05f);
            InputManager lInput = GameBase.Instance.DevInput;

            int lCurrentVerticalMovement = 0;
            // Any mouse movement turns on mouse mode unless a transition is running.
            if (lInput.MouseMoved)
            {
                if (lCanToggleSelection)
                {
                    this.mMouseMode = true;
                }
            }
            if (lInput.GetStateNamed("up", InputType.Repeat))
            {
                if (lCanToggleSelection)
                {
                    lCurrentVerticalMovement--;
                }
            }
            if (lInput.GetStateNamed("down", InputType.Repeat))
            {
                if (lCanToggleSelection)
                {
                    lCurrentVerticalMovement++;
                }
            }
            // Up and down pressed together cancel out. With no selection the move starts from row
            // 0, so the first down lands on row 1 and the first up on row 5. The array length is
            // added before the modulo because C# % keeps the sign of the left operand: going up
            // from 0 gives (0 + 6 - 1) % 6 = 5.
            if (lCurrentVerticalMovement != 0)
            {
                this.mMouseMode = false;
                if (this.mCurrentSelection == -1)
                {
                    this.mCurrentSelection = 0;
                }
                this.mCurrentSelection = (this.mCurrentSelection + this.mOptions.Length + lCurrentVerticalMovement) % this.mOptions.Length;
                // Keeps stepping in the same direction past hidden or inactive rows, and ends
                // because every page keeps row 5 visible and active. Example on the Bonus page:
                // down from row 0 skips hidden rows 1 to 4 and stops on row 5.
                while (!this.mOptions[this.mCurrentSelection].IsActive || !this.mOptions[this.mCurrentSelection].IsVisible)
                {
                    this.mCurrentSelection = (this.mCurrentSelection + this.mOptions.Length + lCurrentVerticalMovement) % this.mOptions.Length;
                }
            }
            bool lSelectionEvaluationRequested = false;
            for (int i = 0; i < this.mOptions.Length; i++)
            {
                // Flashes fade on every update, in either mode.
                this.mOptions[i].FrontAlpha = this.mOptions[i].FrontAlpha.Reduce(1f/30f);
                if (this.mMouseMode)
                {
                    if (this.mOptions[i].IsVisible && this.mOptions[i].IsActive)
                    {
                        // A row under the mouse becomes the selection and marks a click as valid;
                        // the hit box is 19 tall. When the mouse is over no row, the previous
                        // selection stays.
                        if (lCanToggleSelection && Vector2Helper.InRectangle(GameBase.Stage.MousePositionWorld, new Rectangle(cLineX, cLineY + (cLineHeight * i), cLineWidth, cLineHeight - 1)))
                        {
                            lSelectionEvaluationRequested = true;
                            this.mCurrentSelection = i;
                        }
                    }
                }
                // The highlight eases toward 0.5 on the selected row in steps of 1/60, so it takes
                // 30 updates to appear fully.
                this.mOptions[i].BackAlpha = this.mOptions[i].BackAlpha.Approach(this.mCurrentSelection == i ? 0.5f : 0f, 1f / 60f);
            }
            if (this.mCurrentSelection >= 0)
            {
                if (lCanToggleSelection)
                {
                    // && binds tighter than ||, so this reads as (left click and mouse over an
                    // active row) or the action key. A click away from every row does nothing,
                    // while the action key confirms the current selection in either mode.
                    if (lInput.GetState(MouseButton.Left, InputType.Pressed) && lSelectionEvaluationRequested || lInput.GetStateNamed("action", InputType.Pressed))
                    {
                        this.fEvaluateSelection(this.mCurrentSelection);
                    }
                }
            }
        }
        public override void Draw(SpriteBatch pSpriteBatch, Scene pScene, Vector2 pPosition, float pBaseDepth, float pLayerDivision)
        {
            base.Draw(pSpriteBatch, pScene, pPosition, pBaseDepth, pLayerDivision);
            DrawManager.DepthDivisor = (int)pLayerDivision * 500;
            DrawManager.AlignX = TextAlign.Center;
            DrawManager.AlignY = TextAlign.Top;
            DrawManager.Font = GameBase.Resources.GetSpriteFont((int)ContentSpriteFonts.fntTitle);
            DrawManager.Alpha = 1f;
            DrawManager.Blend = Color.Yellow;
            // The title is centered horizontally, 32 pixels from the top.
            DrawManager.X = GameBase.Width/2;
            DrawManager.Y = 32;
            DrawManager.DrawText(this.mStringTitle);
            DrawManager.Font = GameBase.Resources.GetSpriteFont((int)ContentSpriteFonts.fntHud);
            DrawManager.X = cLineX;
            DrawManager.Y = cLineY;
            DrawManager.AlignX = TextAlign.Low;
            DrawManager.AlignY = TextAlign.Top;
            // Rows are drawn top-down from (20, 320), and Y moves down 20 per slot even for hidden
            // rows. Each row therefore stays where Update hit-tests it.
            for(int i = 0; i < this.mOptions.Length; i++)
            {
                // A copy of the struct, which Draw only reads.
                MenuOption lOption = this.mOptions[i];
                if (lOption.BackAlpha > 0f)
                {
                    DrawManager.Alpha = lOption.BackAlpha;
                    DrawManager.Blend = Color.White;
                    // The highlight is drawn before the text and the flash after it, so the flash
                    // covers the text while the highlight sits behind it.
                    DrawManager.DrawRectangle(cLineWidth, cLineHeight - 2);
                }
                if (lOption.IsVisible)
                {
                    // Inactive rows are gray and labels are yellow; the label color wins when both
                    // apply.
                    DrawManager.Blend = lOption.IsActive ? Color.White : Color.Gray;
                    DrawManager.Blend = lOption.IsLabel ? Color.Yellow : DrawManager.Blend;
                    DrawManager.Alpha = 1f;
                    DrawManager.DrawText(lOption.Text);
                    if (lOption.Option == OptionType.OnOff)
                    {
                        // The on/off text is right-aligned at the row's right edge. X and
                        // alignment are then restored so later rows start again at cLineX.
                        DrawManager.X += cLineWidth;
                        DrawManager.AlignX = TextAlign.High;
                        DrawManager.DrawText(lOption.OptionSetting ? this.mStringOn : this.mStringOff);
                        DrawManager.X -= cLineWidth;
                        DrawManager.AlignX = TextAlign.Low;
                    }
                }
                if (lOption.FrontAlpha > 0f)
                {
                    DrawManager.Alpha = lOption.FrontAlpha;
                    DrawManager.Blend = Color.White;
                    DrawManager.DrawRectangle(cLineWidth, cLineHeight - 2);
                }
                DrawManager.Y += cLineHeight;
            }
            if (this.mCreditsAlpha > 0f)
            {
                DrawManager.X = GameBase.Width / 2;
                // The text slides down as it fades in: alpha 0 puts it at y 80 and alpha 1 at 95,
                // and 0.5 gives 80 + 7 = 87.
                DrawManager.Y = 80 + (int)(this.mCreditsAlpha * 15);
                DrawManager.Blend = Color.White;
                DrawManager.Alpha = this.mCreditsAlpha;
                List<string> lCredits = GameBase.Resources.GetStringList((int)ContentStrings.strText, (int)ContentSubStrings.Credits);
                DrawManager.AlignX = TextAlign.Center;
                DrawManager.AlignY = TextAlign.Top;
                for (int i = 0; i < lCredits.Count; i++)
                    {
                        DrawManager.DrawText(lCredits[i]);
                        DrawManager.Y += cLineHeight;
                    }
            }
            if (this.mHelpAlpha > 0f)
            {
                DrawManager.X = GameBase.Width / 2;
                DrawManager.Y = 80 + (int)(this.mHelpAlpha * 15);
                DrawManager.Blend = Color.White;
                DrawManager.Alpha = this.mHelpAlpha;
                List<string> lHelp = GameBase.Resources.GetStringList((int)ContentStrings.strText, (int)ContentSubStrings.Help);
                DrawManager.AlignX = TextAlign.Center;
                DrawManager.AlignY = TextAlign.Top;
                for (int i = 0; i < lHelp.Count; i++)
                {
                    // Lines tagged "<XBOX>" are skipped without advancing Y, and the "<WINDOWS>"
                    // tag is removed from the other lines before drawing.
                    if(lHelp[i].IndexOf("<XBOX>") >= 0) { continue; }
                    string lLine = lHelp[i].Replace("<WINDOWS>", "");
                    lLine = lLine.Replace("<XBOX>", "");
                    DrawManager.DrawText(lLine);
                    DrawManager.Y += cLineHeight;
                }
            }
            DrawManager.X = GameBase.Width - 320;
            DrawManager.Y = GameBase.Height - 50;
            DrawManager.AlignX = TextAlign.Center;
            DrawManager.AlignY = TextAlign.Top;
            DrawManager.Alpha = 1f;
            DrawManager.Blend = Color.White;
            DrawManager.DrawText(GameBase.Resources.GetString((int)ContentStrings.strText, (int)ContentSubStrings.ScreenPrompts, 3));
            DrawManager.Y += 20;
            DrawManager.DrawText(GameBase.Resources.GetString((int)ContentStrings.strText, (int)ContentSubStrings.ScreenPrompts, 5));
            DrawManager.Y -= 20;
            DrawManager.X += 160;
            DrawManager.DrawText(GameBase.Resources.GetString((int)ContentStrings.strText, (int)ContentSubStrings.ScreenPrompts, 0));
            DrawManager.Y += 20;
            DrawManager.DrawText(GameBase.Resources.GetString((int)ContentStrings.strText, (int)ContentSubStrings.ScreenPrompts, 2));
            // The cursor sprite is drawn only in mouse mode, centered on the scene's world mouse
            // position.
            if (this.mMouseMode)
            {
                Vector2 lMousePosition = pScene.MousePositionWorld;
                DrawManager.X = (int)lMousePosition.X;
                DrawManager.Y = (int)lMousePosition.Y;
                DrawManager.Alpha = 1f;
                DrawManager.Blend = Color.White;
                DrawManager.StoredSheet = GameBase.Resources.GetSpriteSheet((int)ContentSpriteSheets.sprSystem);
                DrawManager.StoredSprite = DrawManager.StoredSheet.Find("cursor");
                DrawManager.DrawSprite(DrawManager.StoredSprite, 0f, DrawManager.StoredSprite.Center);
            }
        }
    }
}
