/*
 * Lays out and draws one character's panel in a status menu: the face, the name, and then either
 * weapon and armor text or HP, MP and EXP bars, with EXP and the STR, SPD and WIS attributes added
 * in the Full layout. The constructor fixes the font, margin and shared pixel texture from the
 * ProfileDetail. SetPosition must then run before Draw, because it works out every position from
 * the viewport and calls SetBars. Draw only reads those stored positions. Bar lengths are
 * therefore fixed at the last SetPosition or SetBars call, while the numbers in the text are read
 * from Player each frame.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using ClassLibrary.Interfaces;

namespace MysticCrusade.StatusMenu
{
  public class IndividualProfile
  {
    /// <summary>
    /// One white pixel that Draw stretches by a scale vector into every bar rectangle and tints
    /// with the bar colour; its scale therefore equals the bar size in pixels.
    /// </summary>
    private static Texture2D _empty_texture;

    public Player Player { get; set; }
    public Rectangle Viewport { get; set; }
    
    private Vector2 _facePosition { get; set; }
    private Vector2 _nameTextPosition { get; set; }
        
    private Vector2 _hpTextPosition { get; set; }
    private Vector2 _mpTextPosition { get; set; }
    private Vector2 _levelTextPosition { get; set; }
    private Vector2 _expTextPosition { get; set; }
    private Vector2 _strTextPosition { get; set; }
    private Vector2 _spdTextPosition { get; set; }
    private Vector2 _wisTextPosition { get; set; }

    private Vector2 _weaponInfoTextPosition { get; set; }
    private Vector2 _armorInfoTextPosition { get; set; }

    private Vector2 _weaponNameTextPosition { get; set; }
    private Vector2 _armorNameTextPosition { get; set; }

    private Vector2 _hpBarPosition { get; set; }
    private Vector2 _hpBarScale { get; set; }
    private Vector2 _hpRemainingBarPosition { get; set; }
    private Vector2 _hpRemainingBarScale { get; set; }

    private Vector2 _mpBarPosition { get; set; }
    private Vector2 _mpBarScale { get; set; }
    private Vector2 _mpRemainingBarPosition { get; set; }
    private Vector2 _mpRemainingBarScale { get; set; }

    private Vector2 _expBarPosition { get; set; }
    private Vector2 _expBarScale { get; set; }
    private Vector2 _expRemainingBarPosition { get; set; }
    private Vector2 _expRemainingBarScale { get; set; }

    /// <summary>
    /// X of the column to the right of the face, where all text and the left ends of the bars
    /// start.
    /// </summary>
    private float _rightOfFace { get; set; }
    private float _rightOfFaceMargin { get; set; }

    /// <summary>
    /// X where every bar ends, so each bar's filled and grey parts together span from _rightOfFace
    /// to here.
    /// </summary>
    private int _endOfBarXPosition { get; set; }

    public ProfileDetail _profileDetail { get; set; }

    private SpriteFont _nameStringFont { get; set; }

    /// <summary>
    /// A null border is not drawn by Draw.
    /// </summary>
    private Tuple<Vector2, Vector2> _upperBorder { get; set; }
    private Tuple<Vector2, Vector2> _leftBorder { get; set; }

    /// <summary>
    /// Only the font and margin are chosen here: HPMPLevelSmall gets the 22-point font and a
    /// 5-pixel margin, and every other detail level gets 36-point and 50. Every position stays at
    /// its zero default until SetPosition is called.
    /// </summary>
    public IndividualProfile(Player player, IServiceProvider serviceProvider, GraphicsDevice graphicsDevice, ProfileDetail profileDetail)
    {
        _profileDetail = profileDetail;
    
      ContentManager Content = new ContentManager(serviceProvider, "Content");
      this.Player = player;

      _nameStringFont = _profileDetail == ProfileDetail.HPMPLevelSmall 
        ? InterfaceUtility.Vera22Font 
        : InterfaceUtility.Vera36Font;

      _rightOfFaceMargin = _profileDetail == ProfileDetail.HPMPLevelSmall 
        ? 5 
        : 50;

      // This field is static, so each new instance replaces, and frees, the texture shared by
      // every profile.
      _empty_texture?.Dispose();
      _empty_texture = new Texture2D(graphicsDevice, 1, 1);
      _empty_texture.SetData<Color>(new Color[] { Color.White }); //so that we can draw whatever color we want on top of it  
    }

    public void SetPosition(Rectangle viewport, bool hideUpperBorder = false, bool hideLeftBorder = false)
    {
      Viewport = viewport;
      // The face occupies 96 pixels in width and height at this point, which the name and column
      // offsets below rely on.
      _facePosition = new Vector2(26 + Viewport.X, 13 + Viewport.Y); 

      var nameTextMeasurements = _nameStringFont.MeasureString(Player.Name);
      // Centres the name under the face, e.g. a name 60 pixels wide starts at face X + 48 - 30 =
      // face X + 18, 96 pixels below the face top.
      _nameTextPosition = new Vector2(_facePosition.X + (48 - nameTextMeasurements.X / 2), _facePosition.Y + 96);
      _rightOfFace = _facePosition.X + 96 + _rightOfFaceMargin; //padding
      // The full-detail layout leaves a wider 90-pixel gap at the right end of the bars
      // than the other bar layouts, which leave 10.
      _endOfBarXPosition = Viewport.X + Viewport.Width - (_profileDetail == ProfileDetail.Full ? 90 : 10);

      if (_profileDetail == ProfileDetail.WeaponArmor)
      {
          // Weapon and armor each get a name row with an info row 32 pixels below it, and the
          // armor block starts 56 pixels below the weapon info.
          _weaponNameTextPosition = new Vector2(_rightOfFace, _facePosition.Y - 6);
          _weaponInfoTextPosition = new Vector2(_rightOfFace, _weaponNameTextPosition.Y + 32);

          _armorNameTextPosition = new Vector2(_rightOfFace, _weaponInfoTextPosition.Y + 56);
          _armorInfoTextPosition = new Vector2(_rightOfFace, _armorNameTextPosition.Y + 32); 
      }
      else
      {
        SetBars();

        // Only the full-detail layout places EXP and the attributes. They depend on the
        // level and MP positions, so they have to come after SetBars.
        if (_profileDetail == ProfileDetail.Full)
        {
          // The EXP label goes on the same row as "Level N", 16 pixels after that text's measured
          // width, so it moves right as the level gains digits.
          var levelTextMeasurements = InterfaceUtility.Vera22Font.MeasureString(string.Format("Level {0}", Player.Level));

          _expTextPosition = new Vector2(_rightOfFace + levelTextMeasurements.X + 16, _mpTextPosition.Y + 42);
          // Attributes sit 42 pixels below the level row in three columns 126 pixels apart.
          _strTextPosition = new Vector2(_rightOfFace, _levelTextPosition.Y + 42);
          _spdTextPosition = new Vector2(_strTextPosition.X + 126, _levelTextPosition.Y + 42);
          _wisTextPosition = new Vector2(_spdTextPosition.X + 126, _levelTextPosition.Y + 42);
        }
      }

      // If a border is hidden, the field is left as it was, so a border set by an earlier call
      // with it shown is still drawn.
      if (!hideUpperBorder)
      {
        _upperBorder = new Tuple<Vector2, Vector2>(
          new Vector2(Viewport.X, Viewport.Y),
          new Vector2(Viewport.X + Viewport.Width, Viewport.Y));
      }

      if (!hideLeftBorder)
      {
        _leftBorder = new Tuple<Vector2, Vector2>(
          new Vector2(Viewport.X, Viewport.Y),
          new Vector2(Viewport.X, Viewport.Y + Viewport.Height));
      }
    }

    /// <summary>
    /// Rows are 42 pixels apart and each bar sits 32 pixels under its label. It reads _rightOfFace
    /// and _endOfBarXPosition, so it must follow at least one SetPosition. Calling it again
    /// refreshes the bar lengths from the current Player values.
    /// </summary>
    public void SetBars()
    {
      _hpTextPosition = new Vector2(_rightOfFace, _facePosition.Y - 6);
      _hpBarPosition = new Vector2(_rightOfFace, _hpTextPosition.Y + 32);
      // The split point divides the bar: the filled part runs from the bar start to it, and the
      // grey part from it to _endOfBarXPosition. Both have a height of 10.
      _hpRemainingBarPosition = new Vector2(CalculateRemainingBarXPosition(Player.HP, Player.MaxHP), _hpBarPosition.Y);
      _hpBarScale = new Vector2(_hpRemainingBarPosition.X - _hpBarPosition.X, 10);
      _hpRemainingBarScale = new Vector2(_endOfBarXPosition - _hpRemainingBarPosition.X, 10);

      _mpTextPosition = new Vector2(_rightOfFace, _hpTextPosition.Y + 42);
      _mpBarPosition = new Vector2(_rightOfFace, _mpTextPosition.Y + 32);
      _mpRemainingBarPosition = new Vector2(CalculateRemainingBarXPosition(Player.MP, Player.MaxMP), _mpBarPosition.Y);
      _mpBarScale = new Vector2(_mpRemainingBarPosition.X - _mpBarPosition.X, 10);
      _mpRemainingBarScale = new Vector2(_endOfBarXPosition - _mpRemainingBarPosition.X, 10);

      _levelTextPosition = new Vector2(_rightOfFace, _mpTextPosition.Y + 42);
      _expBarPosition = new Vector2(_rightOfFace, _levelTextPosition.Y + 32);
      // Using the larger of EXP and the goal as the denominator caps the ratio at 1, e.g. EXP 150
      // with a goal of 100 gives 150/150 and a full bar rather than one running past the end.
      _expRemainingBarPosition = new Vector2(CalculateRemainingBarXPosition(Player.EXP, Math.Max(Player.GetExpGoalForNextLevel(), Player.EXP)), _expBarPosition.Y);
      _expBarScale = new Vector2(_expRemainingBarPosition.X - _expBarPosition.X, 10);
      _expRemainingBarScale = new Vector2(_endOfBarXPosition - _expRemainingBarPosition.X, 10);
    }

    /// <summary>
    /// Maps a ratio onto the bar span with float division, e.g. _rightOfFace 200, end 600, HP 30 of
    /// 120 gives 200 + 0.25 * 400 = 300. A zero denominator yields a non-finite position.
    /// </summary>
    private float CalculateRemainingBarXPosition(float numerator, float denominator)
    {
      return _rightOfFace + (numerator / denominator) * (_endOfBarXPosition - _rightOfFace);
    }

    public void Draw(SpriteBatch spriteBatch)
    {
      // Draws the FaceViewport region of the face sheet at scale 2.
      spriteBatch.Draw(Player.Face, _facePosition, Player.FaceViewport, Color.White, 0, Vector2.Zero, 2, SpriteEffects.None, 0);      
      spriteBatch.DrawString(_nameStringFont, Player.Name, _nameTextPosition, InterfaceUtility.EnabledTextColor());             
      
      if (_profileDetail == ProfileDetail.WeaponArmor)
      {
          spriteBatch.DrawString(InterfaceUtility.Vera22Font, Player.Weapon.Name, _weaponNameTextPosition, InterfaceUtility.EnabledTextColor());
          spriteBatch.DrawString(InterfaceUtility.Vera22Font, string.Format("{0} ATK", Player.Weapon.BaseDamage), _weaponInfoTextPosition, InterfaceUtility.EnabledTextColor());

          spriteBatch.DrawString(InterfaceUtility.Vera22Font, Player.Armor.Name, _armorNameTextPosition, InterfaceUtility.EnabledTextColor());
          spriteBatch.DrawString(InterfaceUtility.Vera22Font, string.Format("{0} DEF", Player.Armor.BaseDef), _armorInfoTextPosition, InterfaceUtility.EnabledTextColor());
      }
      else
      {
        spriteBatch.DrawString(InterfaceUtility.Vera22Font, string.Format("HP {0}/{1}", Player.HP, Player.MaxHP), _hpTextPosition, InterfaceUtility.EnabledTextColor());        
        // Each bar is two stretched pixels: a coloured filled part, then a grey (113,113,113)
        // remainder starting where the filled part ends.
        spriteBatch.Draw(_empty_texture, _hpBarPosition, null, Color.FromNonPremultiplied(0, 255, 0, 255), 0, Vector2.Zero, _hpBarScale, SpriteEffects.None, 0);
        spriteBatch.Draw(_empty_texture, _hpRemainingBarPosition, null, Color.FromNonPremultiplied(113, 113, 113, 255), 0, Vector2.Zero, _hpRemainingBarScale, SpriteEffects.None, 0);
        
        spriteBatch.DrawString(InterfaceUtility.Vera22Font, string.Format("MP {0}/{1}", Player.MP, Player.MaxMP), _mpTextPosition, InterfaceUtility.EnabledTextColor());
        spriteBatch.Draw(_empty_texture, _mpBarPosition, null, Color.FromNonPremultiplied(187, 238, 255, 255), 0, Vector2.Zero, _mpBarScale, SpriteEffects.None, 0);
        spriteBatch.Draw(_empty_texture, _mpRemainingBarPosition, null, Color.FromNonPremultiplied(113, 113, 113, 255), 0, Vector2.Zero, _mpRemainingBarScale, SpriteEffects.None, 0);

        spriteBatch.DrawString(InterfaceUtility.Vera22Font, string.Format("Level {0}", Player.Level), _levelTextPosition, InterfaceUtility.EnabledTextColor());
        spriteBatch.Draw(_empty_texture, _expBarPosition, null, Color.FromNonPremultiplied(235, 233, 221, 255), 0, Vector2.Zero, _expBarScale, SpriteEffects.None, 0);
        spriteBatch.Draw(_empty_texture, _expRemainingBarPosition, null, Color.FromNonPremultiplied(113, 113, 113, 255), 0, Vector2.Zero, _expRemainingBarScale, SpriteEffects.None, 0);

        if (_profileDetail == ProfileDetail.Full)
        {
          // The EXP text shows the real goal, while the bar above uses the capped denominator.
          spriteBatch.DrawString(InterfaceUtility.Vera22Font, string.Format("EXP {0}/{1}", Player.EXP, Player.GetExpGoalForNextLevel()), _expTextPosition, InterfaceUtility.EnabledTextColor());
          spriteBatch.DrawString(InterfaceUtility.Vera22Font, string.Format("STR {0}", Player.STR), _strTextPosition, InterfaceUtility.EnabledTextColor());
          spriteBatch.DrawString(InterfaceUtility.Vera22Font, string.Format("SPD {0}", Player.SPD), _spdTextPosition, InterfaceUtility.EnabledTextColor());
          spriteBatch.DrawString(InterfaceUtility.Vera22Font, string.Format("WIS {0}", Player.WIS), _wisTextPosition, InterfaceUtility.EnabledTextColor());
        }
      }


      // Borders are drawn after everything else, so they lie on top of the panel's contents.
      if (_upperBorder != null)
      {
        LineBatch.DrawLine(spriteBatch, Color.FromNonPremultiplied(88, 181, 185, 255), _upperBorder.Item1, _upperBorder.Item2);
      }

      if (_leftBorder != null)
      {
        LineBatch.DrawLine(spriteBatch, Color.FromNonPremultiplied(88, 181, 185, 255), _leftBorder.Item1, _leftBorder.Item2);
      }
    }
 }
}
