/*
 * A list of moves that also carries a flag, set by its users, saying whether a pass move is
 * present.
 */
using System.Collections.Generic;

namespace Axiom
{
  public class MovesList : List<Move>
  {
    private bool passMovePresent; public MovesList() { passMovePresent = false; }
    public bool PassMovePresent { get { return passMovePresent; } set { passMovePresent = value; } }
    public bool PassIsOnlyMove { get { return PassMovePresent && Count == 1; } }
  }
}
