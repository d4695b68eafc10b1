/*
 * Parses a space-separated move string against a game definition into an ordered list of move
 * primitives. A string is one of three forms: the word Pass; an edit in parentheses, either "x
 * position" or "player piecetype position"; or an optional "partial n" prefix followed by one or
 * more primitives. Each Parse helper tries one token kind against the definition's lookups, stores
 * a match in a shared field and advances. The Do methods then combine those fields into
 * primitives, and errors are reported by throwing.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Axiom
{
  public class Move
  {
    /// <summary>
    /// Once the end is passed, Token keeps returning the last token, so the loops below test
    /// EndOfStream before matching.
    /// </summary>
    private class TokenStream
    {
      private string[] tokens; private string token; private int tokenIndex = 0;
      public TokenStream( string str ) { tokens = str.Split( ' ' ); Reset(); }
      public void Reset() { tokenIndex = 0; token = tokens[tokenIndex]; }
      public bool EndOfStream { get { return tokenIndex >= tokens.Length; } }
      public void Advance() { ++tokenIndex; if ( !EndOfStream ) token = tokens[tokenIndex]; }
      public string Token { get { return token; } }
      public int Count { get { return tokens.Length; } }
    }

    private GameDefinitions.GameDefinition gameDefinition;
    private string moveString;
    private List<MovePrimitive> items;
    private GameDefinitions.PieceType pieceType;
    private GameDefinitions.Player player;
    /// <summary>
    /// Last parsed position. It stays set across primitives within one parse, which is what lets a
    /// change without "on" apply to the position just moved to.
    /// </summary>
    private GameDefinitions.Position position;
    private int integer;
    private bool isPassMove;
    private bool isPartial;
    private bool isEdit;
    private int partialMoveType;
    private TokenStream tokenStream;

    public Move( GameDefinitions.GameDefinition gameDefinition , string moveString )
    {
      // The field keeps the string as given, so ToString returns "(x a1)" while the parser reads
      // "x a1".
      this.gameDefinition = gameDefinition; this.moveString = moveString;
      isPartial = false; isEdit = false;
      // For edit moves, the first and last characters are dropped before tokenizing.
      if ( moveString[0] == '(' )
      { moveString = moveString.Substring( 1 , moveString.Length - 2 ); isEdit = true; }
      tokenStream = new TokenStream( moveString );
      if ( tokenStream.Count == 0 ) throw new Exception( "An empty move string was encountered." );
      items = new List<MovePrimitive>();
      // A leading Pass ends parsing: items stay empty and any further tokens are ignored.
      if ( !( isPassMove = ParseLiteral( "Pass" ) ) ) Parse();
    }

    public void Parse()
    {
      // Resets the token stream and the shared fields so no match from an earlier primitive leaks
      // in at the start.
      tokenStream.Reset(); pieceType = null; player = null; position = null;
      if ( isEdit ) DoEdit();
      else
      {
        // After "partial n", at least one primitive is still required.
        if ( ParseLiteral( "partial" ) ) { isPartial = true; DoPartial(); }
        if ( !ParseMovePrimitive() ) InvalidMoveToken();
        while ( !tokenStream.EndOfStream ) { if ( !ParseMovePrimitive() ) InvalidMoveToken(); }
      }
    }

    private void DoEdit()
    {
      if ( ParseLiteral( "x" ) )
      { if ( ParsePosition() ) items.Add( new EditRemoveMovePrimitive( position ) ); else InvalidPosition(); }
      else
      {
        if ( ParsePlayer() )
        {
          if ( ParsePieceType() )
          { if ( ParsePosition() ) items.Add( new EditAddMovePrimitive( player , pieceType , position ) ); else InvalidPosition(); }
          else InvalidPieceType();
        }
        else InvalidPlayer();
      }
    }

    /// <summary>
    /// Int32.Parse throws on a non-numeric token, so a bad partial count fails with a
    /// FormatException.
    /// </summary>
    private void DoPartial() { ParseInteger(); partialMoveType = integer; }

    private void DoCreate()
    {
      if ( ParsePieceType() )
      { if ( ParsePosition() ) items.Add( new CreateMovePrimitive( player , pieceType , position ) ); else InvalidPosition(); }
      else InvalidPieceType();
    }

    /// <summary>
    /// For "Pawn e2 - e4", the piece type was already consumed by ParseMovePrimitive. The source
    /// goes into lastPosition because the second ParsePosition overwrites position, and "x" instead
    /// of "-" marks a capture.
    /// </summary>
    private void DoMove()
    {
      if ( ParsePosition() )
      {
        GameDefinitions.Position lastPosition = position; bool isCapture = ParseLiteral( "x" );
        if ( ParseLiteral( "-" ) || isCapture )
        { if ( ParsePosition() ) items.Add( new MoveMovePrimitive( pieceType , lastPosition , position , isCapture ) ); else InvalidPosition(); }
        else InvalidMoveToken();
      }
      else InvalidPosition();
    }

    private void DoCapture()
    { if ( ParsePosition() ) items.Add( new CaptureMovePrimitive( position ) ); else InvalidPosition(); }

    /// <summary>
    /// "= Queen on e8 d8" adds e8 as first and explicit, then d8. "= Queen" alone reuses the last
    /// position, for example e8 after "Pawn e7 - e8", and marks it implicit. Positions keep being
    /// added until a token is not a position.
    /// </summary>
    private void DoChangeType()
    {
      if ( ParseLiteral( "on" ) )
      {
        if ( ParsePosition() ) items.Add( new ChangeTypeMovePrimitive( pieceType , position , true , false ) );
        else throw new Exception( "Change type \"on\" must specify one or more positions." );
        while ( !tokenStream.EndOfStream && ParsePosition() )
          items.Add( new ChangeTypeMovePrimitive( pieceType , position , false , false ) );
      }
      else
      {
        if ( position == null ) throw new Exception( "Initial change type must specify a position." );
        items.Add( new ChangeTypeMovePrimitive( pieceType , position , true , true ) );
        while ( !tokenStream.EndOfStream && ParsePosition() )
          items.Add( new ChangeTypeMovePrimitive( pieceType , position , false , false ) );
      }
    }

    /// <summary>
    /// Same grammar as DoChangeType, with a player in place of the piece type.
    /// </summary>
    private void DoChangeOwner()
    {
      if ( ParseLiteral( "on" ) )
      {
        if ( ParsePosition() ) items.Add( new ChangeOwnerMovePrimitive( player , position , true , false ) );
        else throw new Exception( "Change owner \"on\" must specify one or more positions." );
        while ( !tokenStream.EndOfStream && ParsePosition() )
          items.Add( new ChangeOwnerMovePrimitive( player , position , false , false ) );
      }
      else
      {
        if ( position == null ) throw new Exception( "Initial change owner must specify a position." );
        items.Add( new ChangeOwnerMovePrimitive( player , position , true , true ) );
        while ( !tokenStream.EndOfStream && ParsePosition() )
          items.Add( new ChangeOwnerMovePrimitive( player , position , false , false ) );
      }
    }

    /// <summary>
    /// The order of checks decides ambiguous names: a token naming both a player and a piece type
    /// is read as a player and starts a creation.
    /// </summary>
    private bool ParseMovePrimitive()
    {
      if ( ParsePlayer() ) DoCreate();
      else if ( ParsePieceType() ) DoMove();
      else if ( ParseLiteral( "x" ) ) DoCapture();
      else if ( ParseLiteral( "=" ) )
      { if ( ParsePieceType() ) DoChangeType(); else if ( ParsePlayer() ) DoChangeOwner(); else InvalidMoveToken(); }
      else return false;
      return true;
    }

    private bool ParseLiteral( string literal )
    { if ( tokenStream.Token == literal ) { tokenStream.Advance(); return true; } else return false; }

    private bool ParsePlayer()
    {
      // An unknown name yields null, so a helper reports no match without consuming the token.
      GameDefinitions.Player p = gameDefinition.Players[tokenStream.Token];
      if ( p != null ) { player = p; tokenStream.Advance(); return true; }
      else return false;
    }

    private bool ParsePieceType()
    {
      GameDefinitions.PieceType pt = gameDefinition.PieceTypes[tokenStream.Token];
      if ( pt != null ) { pieceType = pt; tokenStream.Advance(); return true; }
      else return false;
    }

    private bool ParsePosition()
    {
      GameDefinitions.Position p = gameDefinition.Positions[tokenStream.Token];
      if ( p != null ) { position = p; tokenStream.Advance(); return true; }
      else return false;
    }

    private bool ParseInteger() { integer = Int32.Parse( tokenStream.Token ); tokenStream.Advance(); return true; }

    public GameDefinitions.Position KeyMovePosition1 { get { return items[0].FromPosition; } }
    public GameDefinitions.Position KeyMovePosition2 { get { return items[0].ToPosition; } }
    /// <summary>
    /// True when the first primitive's two positions are the same, which holds for every primitive
    /// type except moves.
    /// </summary>
    public bool IsDrop { get { return KeyMovePosition1 == KeyMovePosition2; } }
    public override string ToString() { return moveString; }

    /// <summary>
    /// The first primitive is always written, and later ones only when visible. Pass moves return
    /// the stored string because they have no items.
    /// </summary>
    public string ToTerseString()
    {
      if ( IsPassMove ) return ToString();
      StringBuilder terseMoveString = new StringBuilder( items[0].ToString() );
      for ( int i = 1 ; i < items.Count ; i++ )
      {
        if ( items[i].IsVisible )
        {
          terseMoveString.Append( ' ' ); terseMoveString.Append( items[i].ToString() );
        }
      }
      return terseMoveString.ToString();
    }

    /// <summary>
    /// Partial and edit moves do not advance the turn.
    /// </summary>
    public bool AdvancesTurn { get { return !isPartial && !isEdit; } }

    /// <summary>
    /// Each of these always throws, quoting the token at which parsing stopped.
    /// </summary>
    private void InvalidMoveToken() { throw new Exception( String.Format( "Invalid move token \"{0}\"." , tokenStream.Token ) ); }
    private void InvalidPlayer() { throw new Exception( String.Format( "Invalid player \"{0}\"." , tokenStream.Token ) ); }
    private void InvalidPieceType() { throw new Exception( String.Format( "Invalid piece type \"{0}\"." , tokenStream.Token ) ); }
    private void InvalidPosition() { throw new Exception( String.Format( "Invalid position \"{0}\"." , tokenStream.Token ) ); }
    public bool IsPassMove { get { return isPassMove; } }
    public bool IsPartial { get { return isPartial; } }
    public bool IsEdit { get { return isEdit; } }
    public List<MovePrimitive> Items { get { return items; } }
  }
}
