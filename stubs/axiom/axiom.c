/*
 * Stand-in for the native game engine library "axiom.dll" (not the real engine).
 *
 * It keeps the board from the edits and moves it is sent and knows no game's rules: the side to
 * move may take each of its pieces to every known square (one named in any move or edit so far)
 * that its own pieces do not hold, and drop each piece type it has had on every empty known
 * square; with nothing else it passes. The turn goes round the players in the order in which they
 * first appeared in the edits. Its search takes the first capture, else the first move, and a
 * side with no pieces left has lost. It exports only the calls that src/Axiom/AxiomEngine.cs makes.
 */
#include <stdio.h>
#include <string.h>

#define MAX_SQUARES 256
#define MAX_PLAYERS 16
#define MAX_TYPES 32
#define MAX_MOVES 8192
#define NAME_LENGTH 32
#define MOVE_LENGTH 128

#define LOSS_SCORE (-2130000000)
#define UNKNOWN_SCORE (-2140000000)

typedef struct
{
    char squares[MAX_SQUARES][NAME_LENGTH];
    int squareCount;
    int owners[MAX_SQUARES];                        /* player index, or -1 when empty */
    char pieces[MAX_SQUARES][NAME_LENGTH];
    char players[MAX_PLAYERS][NAME_LENGTH];
    int playerCount;
    char types[MAX_PLAYERS][MAX_TYPES][NAME_LENGTH]; /* piece types each player has had */
    int typeCounts[MAX_PLAYERS];
    int toMove;
} State;

static State state;
static char moves[MAX_MOVES][MOVE_LENGTH];
static int moveCount;
static int listed = -1;                             /* moves handed out, -1 before a listing */
static char workingDirectory[1024];

static int Find(char names[][NAME_LENGTH], int count, const char *name)
{
    int i;
    for (i = 0; i < count; ++i)
        if (strcmp(names[i], name) == 0)
            return i;
    return -1;
}

static int Square(const char *name)
{
    int i = Find(state.squares, state.squareCount, name);
    if (i < 0 && state.squareCount < MAX_SQUARES)
    {
        i = state.squareCount++;
        snprintf(state.squares[i], NAME_LENGTH, "%s", name);
        state.owners[i] = -1;
    }
    return i;
}

/* A player is added when an edit names it; a drop must name a known one. */
static int PlayerWithType(const char *player, const char *type, int mayAdd)
{
    int p = Find(state.players, state.playerCount, player);
    if (p < 0 && mayAdd && state.playerCount < MAX_PLAYERS)
    {
        p = state.playerCount++;
        snprintf(state.players[p], NAME_LENGTH, "%s", player);
    }
    if (p >= 0 && Find(state.types[p], state.typeCounts[p], type) < 0 && state.typeCounts[p] < MAX_TYPES)
        snprintf(state.types[p][state.typeCounts[p]++], NAME_LENGTH, "%s", type);
    return p;
}

static void Put(int square, int player, const char *type)
{
    state.owners[square] = player;
    snprintf(state.pieces[square], NAME_LENGTH, "%s", type);
}

static void NextPlayer(void)
{
    if (state.playerCount > 0)
        state.toMove = (state.toMove + 1) % state.playerCount;
}

/* Applies one move or edit; a negative result for anything that is not one. */
static int Apply(const char *move)
{
    char text[MOVE_LENGTH], *tokens[5], *token;
    int count = 0, isEdit = 0, length = strlen(move), from, to, player;

    if (length >= MOVE_LENGTH)
        return -1;
    strcpy(text, move);
    if (length >= 2 && text[0] == '(' && text[length - 1] == ')')
    {
        isEdit = 1;
        text[length - 1] = '\0';
        memmove(text, text + 1, length - 1);
    }
    for (token = strtok(text, " "); token != NULL; token = strtok(NULL, " "))
    {
        if (count == 5)
            return -1;
        tokens[count++] = token;
    }

    if (isEdit && count == 2 && strcmp(tokens[0], "x") == 0)
    {
        if ((to = Square(tokens[1])) < 0)
            return -2;
        state.owners[to] = -1;
    }
    else if (isEdit && count == 3)
    {
        if ((to = Square(tokens[2])) < 0 || (player = PlayerWithType(tokens[0], tokens[1], 1)) < 0)
            return -2;
        Put(to, player, tokens[1]);
    }
    else if (!isEdit && count == 1 && strcmp(tokens[0], "Pass") == 0)
        NextPlayer();
    else if (!isEdit && count == 4 && (strcmp(tokens[2], "-") == 0 || strcmp(tokens[2], "x") == 0))
    {
        if ((from = Square(tokens[1])) < 0 || (to = Square(tokens[3])) < 0)
            return -2;
        Put(to, state.owners[from], tokens[0]);
        state.owners[from] = -1;
        NextPlayer();
    }
    else if (!isEdit && count == 3)
    {
        if ((to = Square(tokens[2])) < 0 || (player = PlayerWithType(tokens[0], tokens[1], 0)) < 0)
            return -2;
        Put(to, player, tokens[1]);
        NextPlayer();
    }
    else
        return -1;
    return 0;
}

/* Lists the moves of the side to move into moves[]. */
static void ListMoves(void)
{
    int p = state.toMove, from, to, k;

    moveCount = 0;
    if (state.playerCount == 0)
        return;
    for (from = 0; from < state.squareCount; ++from)
    {
        if (state.owners[from] != p)
            continue;
        for (to = 0; to < state.squareCount && moveCount < MAX_MOVES; ++to)
        {
            if (state.owners[to] != p)
                snprintf(moves[moveCount++], MOVE_LENGTH, "%s %s %c %s", state.pieces[from],
                    state.squares[from], state.owners[to] < 0 ? '-' : 'x', state.squares[to]);
        }
    }
    for (to = 0; to < state.squareCount; ++to)
    {
        if (state.owners[to] >= 0)
            continue;
        for (k = 0; k < state.typeCounts[p] && moveCount < MAX_MOVES; ++k)
            snprintf(moves[moveCount++], MOVE_LENGTH, "%s %s %s", state.players[p], state.types[p][k], state.squares[to]);
    }
    if (moveCount == 0)
        strcpy(moves[moveCount++], "Pass");
}

static int PieceCount(int player)
{
    int i, count = 0;
    for (i = 0; i < state.squareCount; ++i)
        if (state.owners[i] == player)
            ++count;
    return count;
}

int DLL_StartNewGame(const char *variant)
{
    memset(&state, 0, sizeof(state));
    listed = -1;
    return 0;
}

int DLL_SetWorkingDirectory(const char *path)
{
    snprintf(workingDirectory, sizeof(workingDirectory), "%s", path);
    return 0;
}

int DLL_MakeAMove(const char *move)
{
    listed = -1;
    return Apply(move);
}

/* Each call hands out the next move of the listing, which the first call makes; then "" at the end. */
int DLL_GenerateMoves(char *moveBuffer)
{
    moveBuffer[0] = '\0';
    if (listed < 0)
    {
        ListMoves();
        listed = 0;
    }
    if (listed < moveCount)
        strcpy(moveBuffer, moves[listed++]);
    else
        listed = -1;
    return 0;
}

/* The first capture, else the first move; scored by the mover's pieces less the others' after it. */
int DLL_Search(int searchTime, int depthLimit, int variety, int *searchStatus, char *bestMove,
    char *currentMove, int *nodes, int *score, int *depth)
{
    State before = state;
    int i, best = 0, mover = state.toMove;

    ListMoves();
    for (i = 0; i < moveCount; ++i)
    {
        if (strstr(moves[i], " x ") != NULL)
        {
            best = i;
            break;
        }
    }
    strcpy(bestMove, moves[best]);
    *nodes = moveCount;
    *depth = 1;
    Apply(moves[best]);
    *score = 2 * PieceCount(mover);
    for (i = 0; i < state.playerCount; ++i)
        *score -= PieceCount(i);
    state = before;
    listed = -1;
    return 0;
}

int DLL_IsGameOver(int *result, char *comment)
{
    *result = UNKNOWN_SCORE;
    if (state.playerCount > 0 && PieceCount(state.toMove) == 0)
    {
        *result = LOSS_SCORE;
        sprintf(comment, "%s has no pieces left.", state.players[state.toMove]);
    }
    return 0;
}

int DLL_CleanUp(void)
{
    return 0;
}
