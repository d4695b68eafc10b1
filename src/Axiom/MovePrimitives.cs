/*
 * Defines the single board changes a move is built from: moving, creating or removing a piece,
 * changing a piece's type or owner, and the parenthesized edit add and remove. Each subclass
 * applies its change to a Board and reports through IsVisible whether it avoids dummy types and
 * positions. Each also writes itself back in the same token form that Move parses. Primitives
 * acting on one position pass it as both from and to, so IsMove can be true only for
 * MoveMovePrimitive.
 */
using System;
using System.Text;

namespace Axiom
{
  public abstract class MovePrimitive
  {
    protected GameDefinitions.Player owner;
    protected GameDefinitions.PieceType pieceType;
    protected GameDefinitions.Position fromPosition;
    protected GameDefinitions.Position toPosition;
    protected bool isCapturing; protected bool isCreate;

    public MovePrimitive( GameDefinitions.Position fromPosition , GameDefinitions.Position toPosition )
    {
      this.fromPosition = fromPosition; this.toPosition = toPosition; isCapturing = false; isCreate = false;
    }

    public GameDefinitions.Position FromPosition { get { return fromPosition; } }
    public GameDefinitions.Position ToPosition { get { return toPosition; } }
    /// <summary>
    /// Alias of ToPosition, the single position of in-place primitives.
    /// </summary>
    public GameDefinitions.Position Position { get { return toPosition; } }
    public  bool IsMove { get { return fromPosition != toPosition; } }
    public GameDefinitions.Player Owner { get { return owner; } }
    public GameDefinitions.PieceType PieceType { get { return pieceType; } }
    public bool IsCapturing { get { return isCapturing; } }
    public bool IsCreate { get { return isCreate; } }

    public virtual void Apply( Board board ) {}
    public virtual bool IsVisible { get { return true; } }
    public override string ToString() { return ""; }
  }

  public class MoveMovePrimitive : MovePrimitive
  {
    /// <summary>
    /// Only the piece type's name is kept, for ToString; the inherited pieceType field stays null.
    /// </summary>
    private string fromPieceName;
    public MoveMovePrimitive( GameDefinitions.PieceType pieceType ,
     GameDefinitions.Position fromPosition , GameDefinitions.Position toPosition , bool isCapturing )
      : base( fromPosition , toPosition )
    {
      fromPieceName = pieceType.Name; this.isCapturing = isCapturing;
    }

    /// <summary>
    /// The piece is read from the source and placed on the destination before the source is
    /// cleared, so the reference is taken while the source still holds it.
    /// </summary>
    public override void Apply( Board board )
    {
      board.AddPiece( board.Position( fromPosition.Ordinal ).Piece , board.Position( toPosition.Ordinal ) );
      board.RemovePiece( board.Position( fromPosition.Ordinal ) );
    }

    public override bool IsVisible
    { get { return !fromPosition.IsDummy && !toPosition.IsDummy; } }

    /// <summary>
    /// Produces for example "Pawn e4 x d5", the same form DoMove parses.
    /// </summary>
    public override string ToString()
    { return String.Format( "{0} {1} {2} {3}" ,fromPieceName , fromPosition.Name , isCapturing ? 'x' : '-' , toPosition.Name ); }
  }

  public class CreateMovePrimitive : MovePrimitive
  {
    public CreateMovePrimitive( GameDefinitions.Player player , GameDefinitions.PieceType pieceType ,
     GameDefinitions.Position position )
      : base( position , position )
    {
      // Marks a creation so the animation factory animates it as a drop.
      owner = player; this.pieceType = pieceType; isCreate = true;
    }

    public override void Apply( Board board ) { board.AddPiece( new Piece( pieceType , owner ) , toPosition ); }

    public override bool IsVisible
    { get { return !pieceType.IsDummy && !toPosition.IsDummy; } }

    public override string ToString()
    { return String.Format( "{0} {1} {2}" , owner.Name ,  pieceType.Name , toPosition.Name ); }
  }

  public class CaptureMovePrimitive : MovePrimitive
  {
    /// <summary>
    /// Flagged as capturing so the animation factory gives it a CaptureAnimationItem.
    /// </summary>
    public CaptureMovePrimitive( GameDefinitions.Position position ) : base( position , position )
    { isCapturing = true; }

    public override bool IsVisible
    { get { return !toPosition.IsDummy; } }

    public override void Apply( Board board ) { board.RemovePiece( toPosition ); }

    public override string ToString() { return String.Format( "x {0}" , toPosition.Name ); }
  }

  public abstract class ChangeMovePrimitive : MovePrimitive
  {
    protected bool firstPosition;
    protected bool implicitPosition;
    public ChangeMovePrimitive( GameDefinitions.Position position , bool firstPosition , bool implicitPosition )
      : base( position , position )
    {
      this.firstPosition = firstPosition; this.implicitPosition = implicitPosition;
    }

    /// <summary>
    /// Only the first primitive of a change group writes the "= change" prefix, adding " on" when
    /// positions are listed, and implicit ones omit the position. For "= Queen on e8 d8", the first
    /// gives "= Queen on e8" and the second gives " d8"; the implicit form gives "= Queen".
    /// </summary>
    public string ToString( string change )
    {
      StringBuilder sb = new StringBuilder();
      if ( firstPosition )
      {
        sb.Append( String.Format( "= {0}" , change ) );
        if ( !implicitPosition ) sb.Append( " on" );
      }
      if ( !implicitPosition ) { sb.Append( ' ' ); sb.Append( toPosition.Name ); }
      return sb.ToString();
    }
  }

  public class ChangeTypeMovePrimitive : ChangeMovePrimitive
  {
    public ChangeTypeMovePrimitive( GameDefinitions.PieceType pieceType ,
     GameDefinitions.Position position , bool firstPosition , bool implicitPosition )
      : base( position , firstPosition , implicitPosition ) { this.pieceType = pieceType; }

    /// <summary>
    /// Needs a piece on the square and changes its type in place.
    /// </summary>
    public override void Apply( Board board )
    { board.Position( toPosition.Ordinal ).Piece.Type = pieceType; }

    public override bool IsVisible
    { get { return !pieceType.IsDummy && !toPosition.IsDummy; } }

    public override string ToString() { return ToString( pieceType.Name ); }
  }

  public class ChangeOwnerMovePrimitive : ChangeMovePrimitive
  {
    public ChangeOwnerMovePrimitive( GameDefinitions.Player owner ,
     GameDefinitions.Position position , bool firstPosition , bool implicitPosition )
      : base( position , firstPosition , implicitPosition ) { this.owner = owner; }

    public override bool IsVisible
    { get { return !toPosition.IsDummy; } }

    /// <summary>
    /// Needs a piece on the square and changes its owner in place.
    /// </summary>
    public override void Apply( Board board )
    { board.Position( toPosition.Ordinal ).Piece.Owner = owner; }

    public override string ToString() { return ToString( owner.Name ); }
  }

  /// <summary>
  /// Makes the same board change as a creation but is not flagged isCreate, so it is not animated;
  /// its text is wrapped in parentheses like an edit string.
  /// </summary>
  public class EditAddMovePrimitive : MovePrimitive
  {
    public EditAddMovePrimitive( GameDefinitions.Player player , GameDefinitions.PieceType pieceType ,
     GameDefinitions.Position position )
      : base( position , position )
    { owner = player; this.pieceType = pieceType; }

    public override void Apply( Board board ) { board.AddPiece( new Piece( pieceType , owner ) , toPosition ); }

    public override bool IsVisible
    { get { return !pieceType.IsDummy && !toPosition.IsDummy; } }

    public override string ToString()
    { return String.Format( "({0} {1} {2})" , owner.Name , pieceType.Name , toPosition.Name ); }
  }

  public class EditRemoveMovePrimitive : MovePrimitive
  {
    /// <summary>
    /// Flagged as capturing, so it is animated like a capture.
    /// </summary>
    public EditRemoveMovePrimitive( GameDefinitions.Position position ) : base( position , position )
    { isCapturing = true; }

    public override bool IsVisible
    { get { return !toPosition.IsDummy; } }

    public override void Apply( Board board ) { board.RemovePiece( toPosition ); }

    public override string ToString() { return String.Format( "(x {0})" , toPosition.Name ); }
  }
}
