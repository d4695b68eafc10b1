/*
 * Turns a parsed move into an ordered queue of animation steps, and decides for each step whether
 * a piece is drawn travelling and along which straight path. There is one step per move primitive,
 * plus an extra step after each capturing move. AnimationItems builds the queue through
 * AnimationItemFactory and hands items out one at a time. An item's Initialize must run before its
 * frames are stepped with NextFrame until IsAnimationComplete, and before its Apply changes the
 * board, because Initialize reads pieces still standing on the board. The animation switches are
 * copied into CachedAnimationSettings each time a queue is built.
 */
using System;
using System.Collections.Generic;

namespace Axiom
{
  /// <summary>
  /// Static snapshot of the Settings animation switches. The IsAnimatable checks below read these
  /// copies, so a change to Settings takes effect only after CacheAnimationSettings runs again.
  /// </summary>
  public static class CachedAnimationSettings
  {
    public static bool AnimateMoves; public static bool AnimateAllMoves;
    public static bool AnimateCaptures; public static bool AnimateMoveCaptures;
    public static bool AnimateCreations; public static bool AnimateAllCreations;
    public static void CacheAnimationSettings()
    {
      AnimateMoves = Settings.AnimateMoves; AnimateAllMoves = Settings.AnimateAllMoves;
      AnimateCaptures = Settings.AnimateCaptures; AnimateMoveCaptures = Settings.AnimateMoveCaptures;
      AnimateCreations = Settings.AnimateCreations; AnimateAllCreations = Settings.AnimateAllCreations;
    }
  }

  public class AnimationItems
  {
    private List<AnimationItem> animationItems;
    private List<AnimationItem>.Enumerator animationItemEnumerator;

    /// <summary>
    /// Walks the primitives in order. isFirst is true only for the first one, which is what the
    /// "animate only the first" settings depend on.
    /// </summary>
    public AnimationItems( AnimationItemFactory animationItemFactory , Move move , bool isHuman )
    {
      CachedAnimationSettings.CacheAnimationSettings();
      animationItems = new List<AnimationItem>(); bool isFirst = true;
      foreach ( MovePrimitive movePrimitive in move.Items )
      {
        AnimationItem ai = animationItemFactory.NewAnimationItem( movePrimitive , isFirst );
        // For a human player, the first primitive, when it is a move, is marked disabled so it is
        // never animated. The cast holds because the factory returns a MoveAnimationItem whenever
        // IsMove is true.
        if ( isHuman && isFirst && movePrimitive.IsMove ) ((MoveAnimationItem)ai).Disable = true;
        animationItems.Add( ai );
        // A capturing move gets a second item placed directly after it. The move item keeps a link
        // to it so that its Apply can hand over the piece on the destination before the board
        // changes.
        if ( movePrimitive.IsMove && movePrimitive.IsCapturing )
        {
          MoveCaptureAnimationItem moveCaptureAnimationItem = animationItemFactory.NewMoveCaptureAnimationItem( movePrimitive , isFirst );
          ((MoveAnimationItem)ai).MoveCaptureAnimationItem = moveCaptureAnimationItem;
          animationItems.Add( moveCaptureAnimationItem );
        }
        isFirst = false;
      }
      // The enumerator is taken once, so the list must not change afterwards, and NextItem resumes
      // where the previous call stopped.
      animationItemEnumerator = animationItems.GetEnumerator();
    }

    /// <summary>
    /// Returns the next item in build order, or null once all have been handed out; there is no way
    /// to restart.
    /// </summary>
    public AnimationItem NextItem()
    {
      AnimationItem ai = null; if ( animationItemEnumerator.MoveNext() ) ai = animationItemEnumerator.Current;
      return ai;
    }
  }

  public class AnimationItemFactory
  {
    private Game game;
    public AnimationItemFactory( Game game ) { this.game = game; }

    /// <summary>
    /// The checks run in this order. A primitive that both moves and captures becomes a
    /// MoveAnimationItem, and in-place captures, including edit removals, become
    /// CaptureAnimationItem. Anything that is neither a capture nor a creation, such as type or
    /// owner changes and edit additions, is not animated.
    /// </summary>
    public AnimationItem NewAnimationItem( MovePrimitive movePrimitive , bool isFirst )
    {
      if ( movePrimitive.IsMove ) return new MoveAnimationItem( game , movePrimitive , isFirst );
      else if ( movePrimitive.IsCapturing ) return new CaptureAnimationItem( game , movePrimitive , isFirst );
      else if ( movePrimitive.IsCreate ) return new CreateAnimationItem( game , movePrimitive , isFirst );
      else return new NonAnimationItem( game , movePrimitive , isFirst );
    }

    public MoveCaptureAnimationItem NewMoveCaptureAnimationItem( MovePrimitive movePrimitive , bool isFirst )
    { return new MoveCaptureAnimationItem( game , movePrimitive , isFirst ); }
  }

  public class AnimationItem
  {
    /// <summary>
    /// Number of frames a trajectory is split into; each NextFrame covers one sixtieth of the
    /// distance.
    /// </summary>
    private const float Granularity = 60;

    protected Game game;
    protected MovePrimitive movePrimitive;
    protected bool isFirst;

    protected System.Drawing.Point animationPoint;
    protected System.Drawing.Point animationEndpoint;
    protected float dx; protected float dy;
    protected float animationX; protected float animationY;
    protected Piece animationPiece;
    /// <summary>
    /// Board position to blank while the piece is drawn in flight; null when nothing is to be
    /// erased.
    /// </summary>
    protected GameDefinitions.Position erasePosition;

    public AnimationItem( Game game , MovePrimitive movePrimitive , bool isFirst )
    { this.game = game; this.movePrimitive = movePrimitive; this.isFirst = isFirst; }

    public virtual bool IsAnimatable { get { return movePrimitive.IsVisible; } }

    public virtual void Initialize() { erasePosition = null; animationPiece = null; }

    public Piece AnimationPiece { get { return animationPiece; } }

    public System.Drawing.Point AnimationPoint { get { return animationPoint; } }

    public GameDefinitions.Position ErasePosition { get { return erasePosition; } }

    public virtual void Apply() { movePrimitive.Apply( game.Board ); }

    /// <summary>
    /// Centers the piece on the destination and sets the endpoint straight above it at Y 0, so the
    /// piece rises off the top; animationPiece must be set first. For example, Left 10, Width 50
    /// and a piece 40 wide give 10 + 11 / 2 = 15.
    /// </summary>
    protected void SetCaptureAnimationEndpoints()
    {
      animationPoint.X = movePrimitive.ToPosition.Left + ( movePrimitive.ToPosition.Width - animationPiece.Width + 1 ) / 2;
      animationPoint.Y = movePrimitive.ToPosition.Top + ( movePrimitive.ToPosition.Height - animationPiece.Height + 1 ) / 2;
      animationEndpoint.X = animationPoint.X; animationEndpoint.Y = 0;
      SetAnimationTrajectory();
    }

    /// <summary>
    /// The per-frame step is the span divided by Granularity. Going from X 100 to 400 gives dx = 5,
    /// so 60 frames cover the distance; the float accumulators start at the start point.
    /// </summary>
    protected virtual void SetAnimationTrajectory()
    {
      dx = ( animationEndpoint.X - animationPoint.X ) / Granularity;
      dy = ( animationEndpoint.Y - animationPoint.Y ) / Granularity;
      animationX = animationPoint.X; animationY = animationPoint.Y;
    }

    /// <summary>
    /// Adds delta to the running float and returns it truncated to an int. Once the value would
    /// pass the final value, it clamps there, so the last frame lands exactly on the endpoint.
    /// </summary>
    private int NextAxisValue( int axisFinalValue , ref float axisValue , float delta )
    {
      axisValue += delta;
      if ( delta < 0 ) return axisValue < axisFinalValue ? axisFinalValue : (int)( axisValue ); 
      else return axisValue > axisFinalValue ? axisFinalValue : (int)( axisValue );
    }

    public void NextFrame()
    {
      animationPoint.X = NextAxisValue( animationEndpoint.X , ref animationX , dx );
      animationPoint.Y = NextAxisValue( animationEndpoint.Y , ref animationY , dy );
    }

    /// <summary>
    /// An axis is done when its running value has reached the endpoint in the direction of travel.
    /// With a zero step, start and end are equal, so the &lt;= test already holds.
    /// </summary>
    public bool IsAnimationComplete()
    {
      return ( dx > 0 ? animationX >= animationEndpoint.X : animationX <= animationEndpoint.X ) &&
        ( dy > 0 ? animationY >= animationEndpoint.Y : animationY <= animationEndpoint.Y );
    }
  }

  public class MoveAnimationItem : AnimationItem
  {
    private MoveCaptureAnimationItem moveCaptureAnimationItem;
    private bool disabled;

    public MoveAnimationItem( Game game , MovePrimitive movePrimitive , bool isFirst )
      : base( game , movePrimitive , isFirst ) { disabled = false; }

    /// <summary>
    /// In effect, a step animates only when it is visible, not disabled and AnimateMoves is on. It
    /// then animates every move step when AnimateAllMoves is set, and otherwise just the first.
    /// </summary>
    public override bool IsAnimatable
    { get { return base.IsAnimatable && !disabled && CachedAnimationSettings.AnimateMoves &&
      ( CachedAnimationSettings.AnimateAllMoves || isFirst && CachedAnimationSettings.AnimateMoves && !CachedAnimationSettings.AnimateAllMoves ); } }

    /// <summary>
    /// Reads the piece still on the source square, so this must run before Apply moves it; the
    /// source square is erased while the piece travels.
    /// </summary>
    public override void Initialize()
    {
      base.Initialize();
      erasePosition = movePrimitive.FromPosition;
      animationPiece = game.Board.Position( movePrimitive.FromPosition.Ordinal ).Piece;
      SetAnimationEndpoints();
    }

    /// <summary>
    /// Before the move overwrites the destination, the piece standing there is passed to the linked
    /// capture item, which has no other way to learn it.
    /// </summary>
    public override void Apply()
    {
      if ( movePrimitive.IsCapturing )
        moveCaptureAnimationItem.CapturedPiece = game.Board.Position( movePrimitive.ToPosition.Ordinal ).Piece;
      base.Apply();
    }

    public MoveCaptureAnimationItem MoveCaptureAnimationItem { set { moveCaptureAnimationItem = value; } }

    public bool Disable { set { disabled = value; } }

    private void SetAnimationEndpoints()
    {
      animationPoint.X = movePrimitive.FromPosition.Left + ( movePrimitive.FromPosition.Width - animationPiece.Width + 1 ) / 2;
      animationPoint.Y = movePrimitive.FromPosition.Top + ( movePrimitive.FromPosition.Height - animationPiece.Height + 1 ) / 2;
      animationEndpoint.X = movePrimitive.ToPosition.Left + ( movePrimitive.ToPosition.Width - animationPiece.Width + 1 ) / 2;
      animationEndpoint.Y = movePrimitive.ToPosition.Top + ( movePrimitive.ToPosition.Height - animationPiece.Height + 1 ) / 2;
      SetAnimationTrajectory();
    }
  }

  /// <summary>
  /// Animates the piece taken by a moving capture rising off the destination. It learns that piece
  /// only after the preceding MoveAnimationItem has applied.
  /// </summary>
  public class MoveCaptureAnimationItem : AnimationItem
  {
    private Piece animationCapturedPiece;

    public MoveCaptureAnimationItem( Game game , MovePrimitive movePrimitive , bool isFirst )
      : base( game , movePrimitive , isFirst ) { }

    /// <summary>
    /// The captured piece is null until the move item's Apply runs, so checking earlier reports not
    /// animatable; dummy-typed pieces are skipped.
    /// </summary>
    public override bool IsAnimatable
    { get { return base.IsAnimatable && CachedAnimationSettings.AnimateCaptures && CachedAnimationSettings.AnimateMoveCaptures && animationCapturedPiece!=null && !animationCapturedPiece.Type.IsDummy;} }

    public override void Initialize()
    {
      base.Initialize(); animationPiece = animationCapturedPiece; SetCaptureAnimationEndpoints();
    }

    /// <summary>
    /// The move primitive has already made the board change, so this item applies nothing.
    /// </summary>
    public override void Apply() {}

    public Piece CapturedPiece { set { animationCapturedPiece = value; } }
  }

  public class CaptureAnimationItem : AnimationItem
  {
    public CaptureAnimationItem( Game game , MovePrimitive movePrimitive , bool isFirst )
      : base( game , movePrimitive , isFirst ) { }

    /// <summary>
    /// Any exception raised while looking up the piece is replaced by one that names the position.
    /// </summary>
    public override bool IsAnimatable
    { get { try { return base.IsAnimatable && CachedAnimationSettings.AnimateCaptures && game.Board.Position( movePrimitive.ToPosition.Ordinal ).Piece != null && !game.Board.Position( movePrimitive.ToPosition.Ordinal ).Piece.Type.IsDummy; }
    catch ( Exception ) { throw new Exception( String.Format( "Attempting capture at empty position \"{0}\"." ,movePrimitive.Position.Name ) ); }
      } }

    public override void Initialize()
    {
      base.Initialize(); Position p = game.Board.Position( movePrimitive.ToPosition.Ordinal );
      // p.Type supplies the definition position to blank; the piece itself stays on the board
      // until Apply removes it.
      erasePosition = p.Type; animationPiece = p.Piece; SetCaptureAnimationEndpoints();
    }
  }

  /// <summary>
  /// Drops a newly created piece from the top edge at Y 0 straight down onto the center of its
  /// destination.
  /// </summary>
  public class CreateAnimationItem : AnimationItem
  {
    public CreateAnimationItem( Game game , MovePrimitive movePrimitive , bool isFirst )
      : base( game , movePrimitive , isFirst ) { }

    public override bool IsAnimatable
    { get { return base.IsAnimatable && CachedAnimationSettings.AnimateCreations &&
      ( CachedAnimationSettings.AnimateAllCreations || isFirst && CachedAnimationSettings.AnimateCreations && !CachedAnimationSettings.AnimateAllCreations ); } }

    public override void Initialize()
    {
      // The piece is built from the primitive because it is not on the board until Apply.
      base.Initialize(); animationPiece = new Piece( movePrimitive.PieceType , movePrimitive.Owner ); SetAnimationEndpoints();
    }

    private void SetAnimationEndpoints()
    {
      animationPoint.X = movePrimitive.ToPosition.Left + ( movePrimitive.ToPosition.Width - animationPiece.Width + 1 ) / 2;
      animationPoint.Y = 0;
      animationEndpoint.X = animationPoint.X;
      animationEndpoint.Y = movePrimitive.ToPosition.Top + ( movePrimitive.ToPosition.Height - animationPiece.Height + 1 ) / 2;
      SetAnimationTrajectory();
    }
  }

  public class NonAnimationItem : AnimationItem
  {
    public NonAnimationItem( Game game , MovePrimitive movePrimitive , bool isFirst )
      : base( game , movePrimitive , isFirst ) { }

    /// <summary>
    /// Never animated, but the inherited Apply still changes the board.
    /// </summary>
    public override bool IsAnimatable { get { return false; } }
  }
}
