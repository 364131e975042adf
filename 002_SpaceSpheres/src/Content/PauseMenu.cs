/*
 * Runs a pause overlay that freezes the stage while it is open and draws a dimmed screen with a
 * title, a column of selectable rows and input prompts. Create builds the entity, fills the rows
 * for the chosen page, sets the first highlighted row and freezes stage indices 7 to 10. Each
 * Update moves the highlight with up/down keys or mouse hover, fades the row highlights, and
 * passes the chosen row to fEvaluateSelection. That either closes the menu, unfreezing the stage,
 * or starts a timed transition. The transition ends the current level and opens the main menu.
 */
using renvaRia;
using renvaRia.Graphics;
using renvaRia.Input;
using renvaRia.Managers;
using renvaRia.World;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SpaceSpheres.Shaders;
using System.Text;

namespace SpaceSpheres.Content
{
	public class PauseMenu : Entity
	{
		#region Internals
		/// <summary>
		/// Row geometry shared by Update's mouse hit test and Draw, so the clickable boxes line up
		/// with the drawn rows: row i starts at y = 320 + 20 * i.
		/// </summary>
		protected const int cLineX = 20;
		protected const int cLineY = 320;
		protected const int cLineWidth = 300;
		protected const int cLineHeight = 20;
		#endregion

		#region Internals
		protected MenuPage mCurrentPage;
		protected MenuState mCurrentState;
		protected MenuOption[] mOptions;
		#endregion

		#region References
		protected StringReference mStringOn;
		protected StringReference mStringOff;
		protected StringReference mStringTitle;
		#endregion

		#region Flow
		/// <summary>
		/// Countdown for the transition state; -1 means idle and is the value fSwitchState resets
		/// to so the state's first update can start the countdown.
		/// </summary>
		protected int mTimer = -1;
		protected bool mMouseMode;
		#endregion

		#region Controls
		/// <summary>
		/// Update decrements this on every call before testing it, so the pause key is ignored for
		/// the first three updates and cannot close the menu on the same press that opened it.
		/// </summary>
		protected int mTimerPause = 3;
		/// <summary>
		/// Index into mOptions of the highlighted row; -1 means none is highlighted and confirming
		/// does nothing.
		/// </summary>
		protected int mCurrentSelection = -1;
		#endregion

		#region Methods
		#region Default
		public PauseMenu()
			: base()
		{
			mStringOn = new StringReference((int)ContentStrings.strText, (int)ContentSubStrings.MenuStandard, 0); // "On"
			mStringOff = new StringReference((int)ContentStrings.strText, (int)ContentSubStrings.MenuStandard, 1); // "Off"
			mStringTitle = new StringReference((int)ContentStrings.strText, (int)ContentSubStrings.Title, 0); // "Pause"

			mOptions = new MenuOption[5];
		}
		#endregion

		#region Constructors
		public static PauseMenu Create(Scene pScene, MenuPage pPage = MenuPage.PauseBack, int pSelection = -1)
		{
			// The row texts are filled without a flash, so the rows do not light up when the menu
			// first appears.
			PauseMenu lMenu = fCreate<PauseMenu>(pScene, 6);
			lMenu.fChangePages(pPage, false);
			lMenu.mCurrentSelection = pSelection;

			// Freezing happens last, after the page and selection are set, and fCloseMenu or the
			// transition undo it with fUnFreeze over the same 7 to 10 range.
			lMenu.fFreeze();

			return lMenu;
		}
		#endregion

		#region Main Logic
		protected void fFreeze()
		{
			for (int i = 7; i <= 10; i++)
				GameBase.Stage.Freeze(i);
		}

		protected void fUnFreeze()
		{
			for (int i = 7; i <= 10; i++)
				GameBase.Stage.UnFreeze(i);
		}

		protected void fCloseMenu()
		{
			fUnFreeze();
			Entity.Destroy(GameBase.Stage, this);
		}

		/// <summary>
		/// pFlash sets every row's FrontAlpha to 1.2 so Update can fade a white overlay out over
		/// the new page.
		/// </summary>
		protected void fChangePages(MenuPage pTarget, bool pFlash = true)
		{
			if (pFlash)
				fFlashOptions();

			this.mCurrentPage = pTarget;
			switch (pTarget)
			{
				case MenuPage.PauseBack:
					{
						mOptions[0].SetText((int)ContentStrings.strText, (int)ContentSubStrings.MenuStandard, 6);
						mOptions[0].SetLabels(true, false, true);
						mOptions[0].SetOption(OptionType.None, false);
						mOptions[1].SetText((int)ContentStrings.strText, (int)ContentSubStrings.MenuStandard, 5);
						mOptions[1].SetLabels(true, false, true);
						mOptions[1].SetOption(OptionType.None, false);
						mOptions[2].SetLabels(false, true, false);
						mOptions[3].SetText((int)ContentStrings.strText, (int)ContentSubStrings.MenuStandard, 2);
						mOptions[3].SetLabels(true, true, false);
						mOptions[3].SetOption(OptionType.None, false);
						mOptions[4].SetText((int)ContentStrings.strText, (int)ContentSubStrings.MenuStandard, 3);
						mOptions[4].SetLabels(true, true, false);
						mOptions[4].SetOption(OptionType.None, false);
					}
					break;
			}
		}

		/// <summary>
		/// Row 3 starts the transition to the main menu and row 4 closes the menu; other rows do
		/// nothing on this page.
		/// </summary>
		protected void fEvaluateSelection(int pSelection)
		{
			switch (mCurrentPage)
			{
				case MenuPage.PauseBack:
					switch (pSelection)
					{
						case 3: fSwitchState(MenuState.PauseBack); break;
						case 4: fCloseMenu(); break;
					}
					break;
			}
		}

		protected void fSwitchState(MenuState pState)
		{
			mCurrentState = pState;
			mTimer = -1;
		}

		protected void fFlashOptions()
		{
			for (int i = 0; i < mOptions.Length; i++)
				mOptions[i].FrontAlpha = 1.2f;
		}
		#endregion

		#region Inherits
		public override void Update(Scene pScene)
		{
			base.Update(pScene);

			bool lControl = true;
			if (mTimer > -1)
				mTimer--;

			// While any non-default state runs, lControl stays false, so all input, hovering and
			// confirming are ignored until the transition finishes.
			if (mCurrentState != default(MenuState))
			{
				switch (mCurrentState)
				{
					case MenuState.PauseBack:
						// The first update in the state arms a 45-update countdown and starts the
						// screen effect; since mTimer is decremented above before this check,
						// teardown runs 45 updates later, when it reaches 0.
						if (mTimer == -1)
						{
							mTimer = 45;
							GameBase.Instance.EffectManager.AddEffect(new BlackSideShader(90));
						}
						else if (mTimer == 0)
						{
							pScene.Find<LevelManager>(7, 0).Clear(pScene, false);
							Entity.Destroy(pScene, pScene.Find<LevelManager>(7, 0));
							MainMenu.Create(pScene, MenuPage.MainPage);
							fUnFreeze();
							Entity.Destroy(pScene, this);
						}
						break;
				}
				lControl = false;
			}

			InputManager lInput = GameBase.Instance.DevInput;

			int lMove = 0;
			if (lInput.MouseMoved)
				if (lControl)
					mMouseMode = true;
			if (lInput.GetStateNamed("up", InputType.Repeat))
				if (lControl)
					lMove--;
			if (lInput.GetStateNamed("down", InputType.Repeat))
				if (lControl)
					lMove++;
			if (lMove != 0)
			{
				mMouseMode = false;
				// Adding the length keeps the modulo non-negative: from -1, moving down gives (-1
				// + 5 + 1) % 5 = 0 and moving up gives (-1 + 5 - 1) % 5 = 3. The loop then keeps
				// stepping the same way past rows that are inactive or hidden.
				mCurrentSelection = (mCurrentSelection + mOptions.Length + lMove) % mOptions.Length;
				while (!mOptions[mCurrentSelection].IsActive || !mOptions[mCurrentSelection].IsVisible)
					mCurrentSelection = (mCurrentSelection + mOptions.Length + lMove) % mOptions.Length;
			}
			bool lSelection = false;
			for (int i = 0; i < mOptions.Length; i++)
			{
				mOptions[i].FrontAlpha = FloatHelper.Reduce(mOptions[i].FrontAlpha, 0.5f / 15f);
				if (mMouseMode && mOptions[i].IsVisible && mOptions[i].IsActive)
				{
					if (lControl &&
						Vector2Helper.InRectangle(GameBase.Stage.MousePositionWorld,
							new Rectangle(cLineX, cLineY + cLineHeight * i, cLineWidth, cLineHeight - 1), 0f))
					{
						lSelection = true;
						mCurrentSelection = i;
					}
				}
				// The highlighted row's back box rises toward 0.5 alpha in steps of 1/60, about 30
				// updates from zero, while every other row fades toward zero.
				mOptions[i].BackAlpha = FloatHelper.Approach(mOptions[i].BackAlpha, (mCurrentSelection == i) ? 0.5f : 0f, 1f / 60f);
			}

			// Escape Menu
			if (mTimerPause-- <= 0)
				if (lControl && GameBase.Instance.DevInput.GetStateNamed("pause", InputType.Pressed)) // Escape Pressed
				{
					// Escape acts as choosing row 4, and the early return stops this update from
					// touching the menu after it may have destroyed itself.
					fEvaluateSelection(4);
					return;
				}

			if (mCurrentSelection >= 0)
				if (lControl)
					if ((lInput.GetState(MouseButton.Left, InputType.Pressed) && lSelection) || lInput.GetStateNamed("action", InputType.Pressed))
						fEvaluateSelection(mCurrentSelection);
		}

		public override void Draw(SpriteBatch pSpriteBatch, Scene pScene, Vector2 pPosition, float pBaseDepth,
			float pLayerDivision)
		{
			base.Draw(pSpriteBatch, pScene, pPosition, pBaseDepth, pLayerDivision);

			DrawManager.DepthDivisor = (int)pLayerDivision * 400;
			DrawManager.AlignX = TextAlign.Center;
			DrawManager.AlignY = TextAlign.Top;
			DrawManager.Font = GameBase.Resources.GetSpriteFont((int)ContentSpriteFonts.fntTitle);

			// Background
			DrawManager.Alpha = 0.85f;
			DrawManager.Blend = Color.Black;
			DrawManager.X = 0;
			DrawManager.Y = 0;
			// A full-screen black rectangle at 0.85 alpha dims the frozen scene behind the menu.
			DrawManager.DrawRectangle(GameBase.Width, GameBase.Height, Vector2.Zero, 1f, 1f, 0f);

			// Title
			DrawManager.Alpha = 1f;
			DrawManager.Blend = Color.Yellow;
			DrawManager.X = GameBase.Width / 2;
			DrawManager.Y = 32;
			DrawManager.DrawText(mStringTitle, 1f, 1f, 0f);

			DrawManager.Font = GameBase.Resources.GetSpriteFont((int)ContentSpriteFonts.fntHud);
			DrawManager.X = cLineX;
			DrawManager.Y = cLineY;
			DrawManager.AlignX = TextAlign.Start;
			DrawManager.AlignY = TextAlign.Top;
			// Each row draws in order: the selection box, the text, then the flash box on top,
			// after which Y steps down one row height.
			foreach (MenuOption lOption in mOptions)
			{
				if (lOption.BackAlpha > 0f)
				{
					DrawManager.Alpha = lOption.BackAlpha;
					DrawManager.Blend = Color.White;
					DrawManager.DrawRectangle(cLineWidth, cLineHeight - 2, Vector2.Zero, 1f, 1f, 0f);
				}
				if (lOption.IsVisible)
				{
					DrawManager.Blend = (lOption.IsActive ? Color.White : Color.Gray);
					// Label rows are yellow whether or not they are active.
					DrawManager.Blend = (lOption.IsLabel ? Color.Yellow : DrawManager.Blend);
					DrawManager.Alpha = 1f;
					DrawManager.DrawText(lOption.Text, 1f, 1f, 0f);
					if (lOption.Option == OptionType.OnOff)
					{
						// On/off values are right-aligned at the row's right edge by moving X
						// across the row width and then restoring both X and alignment for the
						// next row.
						DrawManager.X += cLineWidth;
						DrawManager.AlignX = TextAlign.End;
						DrawManager.DrawText(lOption.OptionSetting ? mStringOn : mStringOff, 1f, 1f, 0f);
						DrawManager.X -= cLineWidth;
						DrawManager.AlignX = TextAlign.Start;
					}
				}
				if (lOption.FrontAlpha > 0f)
				{
					DrawManager.Alpha = lOption.FrontAlpha;
					DrawManager.Blend = Color.White;
					DrawManager.DrawRectangle(cLineWidth, cLineHeight - 2, Vector2.Zero, 1f, 1f, 0f);
				}
				DrawManager.Y += cLineHeight;
			}

			// Four prompt strings are laid out as two columns 160 pixels apart, each two rows
			// high, starting 320 pixels from the right edge.
			DrawManager.X = GameBase.Width - cLineY;
			DrawManager.Y = GameBase.Height - 50;
			DrawManager.AlignX = TextAlign.Center;
			DrawManager.AlignY = TextAlign.Top;
			DrawManager.Alpha = 1f;
			DrawManager.Blend = Color.White;
			DrawManager.DrawText(GameBase.Resources.GetString((int)ContentStrings.strText, (int)ContentSubStrings.ScreenPrompts, 3), 1f, 1f, 0f);
			DrawManager.Y += cLineHeight;
			DrawManager.DrawText(GameBase.Resources.GetString((int)ContentStrings.strText, (int)ContentSubStrings.ScreenPrompts, 5), 1f, 1f, 0f);
			DrawManager.Y -= cLineHeight;
			DrawManager.X += 160;
			DrawManager.DrawText(GameBase.Resources.GetString((int)ContentStrings.strText, (int)ContentSubStrings.ScreenPrompts, 0), 1f, 1f, 0f);
			DrawManager.Y += cLineHeight;
			DrawManager.DrawText(GameBase.Resources.GetString((int)ContentStrings.strText, (int)ContentSubStrings.ScreenPrompts, 2), 1f, 1f, 0f);

			// The cursor sprite is drawn only in mouse mode, centred on the pointer's world
			// position.
			if (mMouseMode)
			{
				Vector2 lMouse = pScene.MousePositionWorld;
				DrawManager.X = (int)lMouse.X;
				DrawManager.Y = (int)lMouse.Y;
				DrawManager.Alpha = 1f;
				DrawManager.Blend = Color.White;
				DrawManager.StoredSheet = GameBase.Resources.GetSpriteSheet((int)ContentSpriteSheets.sprSystem);
				DrawManager.StoredSprite = DrawManager.StoredSheet.Find("cursor"); // Cursor
				DrawManager.DrawSprite(DrawManager.StoredSprite, 0f, DrawManager.StoredSprite.Center, 1f, 1f, 0f);
			}
		}
		#endregion

		#endregion
	}
}
