/*
 * Exposes the native engine library's exports as static members and adds managed wrappers that
 * allocate 1024-unit buffers, call the export, and turn what it wrote into strings. Search returns
 * only a status code; its results (status, nodes, score, depth, best and current move) land in
 * public static fields that each call replaces, so they are read after Search returns.
 * GenerateMoves likewise keeps its raw byte buffer in a static field. Win32 imports are also
 * declared for loading the library, sending or posting window messages and starting a timer.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

namespace Axiom
{

	/// <summary>
	/// Wraps a public interface around axiom.dll, which encapsulates the game engine.
	/// </summary>
	public struct AxiomEngine
	{
		public const int WM_TIMER  = 0x0113 ; // 275
		public const int WM_USER   = 0x0400 ; // 1024
		public const int WM_APP    = 0x8000 ; // 32768

		const int timeValueMs = 0;

		#region Struct Enums 
		/// <summary>
		/// Loss and win sit near the ends of the int range, with unknown below loss, so comparing
		/// scores orders them unknown &lt; loss &lt; draw (0) &lt; win.
		/// </summary>
		public enum GameResult:int
		{
			UNKNOWN_SCORE = -2140000000,
			LOSS_SCORE    = -2130000000,
			DRAW_SCORE    = 0,
			WIN_SCORE     = 2130000000
		};

		/// <summary>
		/// Codes the engine writes back through DLL_Search's status out parameter; kKEEPSEARCHING
		/// is 0 and the other two count up from it.
		/// </summary>
		public enum Search_Status:int
		{
			kKEEPSEARCHING = 0,		// keep on doing iterative deepening
			kSTOPSOON,				// print for next iteration level, then stop
			kSTOPNOW				// stop immediately and return best move + score
		};

		#endregion

		#region DLLImport Externs
		[SuppressUnmanagedCodeSecurity]
			[DllImport ("axiom.dll", CharSet=CharSet.Ansi)]
			public static extern int DLL_StartNewGame(
			[MarshalAs(UnmanagedType.LPStr)]string variant);

		[SuppressUnmanagedCodeSecurity]
			[DllImport ("axiom.dll", CharSet=CharSet.Ansi)]
			public static extern int DLL_MakeAMove(
			[MarshalAs(UnmanagedType.LPStr)]string move);

		[SuppressUnmanagedCodeSecurity]
			[DllImport ("axiom.dll", CharSet=CharSet.Ansi)]
			public static extern int DLL_GenerateMoves(
			byte[] moveBuffer);

		/// <summary>
		/// bestMove and currentMove are caller-allocated byte buffers that the native side fills;
		/// the out parameters return status, node count, score and depth.
		/// </summary>
		[SuppressUnmanagedCodeSecurity]
			[DllImport ("axiom.dll", CharSet=CharSet.Ansi)]
			public static extern int DLL_Search(
			int lSearchTime,
			int lDepthLimit,
			int lVariety,
			out int pSearchStatus, 
			byte[] bestMove, 
			byte[] currentMove, 
			out int plNodes, 
			out int plScore, 
			out int plDepth);

		/// <summary>
		/// A StringBuilder is passed so the marshaller hands over a writable buffer whose capacity
		/// bounds the text the native side can return.
		/// </summary>
		[SuppressUnmanagedCodeSecurity]
			[DllImport ("axiom.dll", CharSet=CharSet.Ansi)]
			public static extern int DLL_IsGameOver(
			out GameResult lResult, 
			StringBuilder zcomment);

		[SuppressUnmanagedCodeSecurity]
			[DllImport ("axiom.dll", CharSet=CharSet.Ansi)]
			public static extern int DLL_CleanUp();

		[SuppressUnmanagedCodeSecurity]
			[DllImport ("axiom.dll", CharSet=CharSet.Ansi)]
			public static extern int DLL_GetBoardSetup(
			int index,
			StringBuilder boardEdit);

		[SuppressUnmanagedCodeSecurity]
			[DllImport ("axiom.dll", CharSet=CharSet.Ansi)]
			public static extern int DLL_GetPlayerName(
			StringBuilder playerName);

		[SuppressUnmanagedCodeSecurity]
			[DllImport ("axiom.dll", CharSet=CharSet.Ansi)]
			public static extern int DLL_SetWorkingDirectory(
			string path);
		#endregion

		#region DLLImport Internal

		public static int StartNewGame(string variant)
		{
			return AxiomEngine.DLL_StartNewGame( variant );
		}

		public static int MakeAMove(string move)
		{
			return AxiomEngine.DLL_MakeAMove( move );
		}

		/// <summary>
		/// The engine's return code is passed back unchanged, and the comment text comes from a
		/// builder sized to maxlen.
		/// </summary>
		public static int IsGameOver( out GameResult lResult, out string zcomment )
		{
			int retint = 0;
			StringBuilder sb = new StringBuilder(maxlen);
			retint = AxiomEngine.DLL_IsGameOver( out lResult, sb );
			zcomment = sb.ToString();
			return retint;
		}

		/// <summary>
		/// The whole 1024-byte buffer is decoded with the system default code page and then cut at
		/// the first NUL, so trailing zero bytes are dropped; if the engine writes 5 bytes and a
		/// NUL, the result is those 5 characters.
		/// </summary>
		public static int GenerateMoves(out string moveBuffer )
		{
			int retint = 0;
			_moveBuffer = new byte[maxlen];
			retint = AxiomEngine.DLL_GenerateMoves( _moveBuffer );
			moveBuffer = System.Text.Encoding.Default.GetString(_moveBuffer);
			moveBuffer = moveBuffer.Substring(0, moveBuffer.IndexOf('\0'));
			return retint;
		}

		public static int Search( int lSearchTime,
			int lDepthLimit,
			int lVariety)
		{
			int retint = 0;

			// New zeroed buffers, plus preset status and score, for every search, so the shared
			// fields start each call without the previous search's values.
			_bestMove = new byte[maxlen];
			_currentMove = new byte[maxlen];
			_pSearchStatus = (int)Search_Status.kKEEPSEARCHING;
			_plScore = (int)GameResult.UNKNOWN_SCORE;

			// The results arrive in the static fields rather than in the return value, which is
			// the export's own code.
			retint = AxiomEngine.DLL_Search( lSearchTime, lDepthLimit, lVariety,
				out _pSearchStatus,
				_bestMove, 
				_currentMove, 
				out _plNodes, 
				out _plScore, 
				out _plDepth );

			return retint;
		}


		public static int CleanUp()
		{
			return AxiomEngine.DLL_CleanUp();
		}

		public static int GetPlayerName(out string playerName)
		{
			int retint = 0;
			StringBuilder sb = new StringBuilder(maxlen);
			retint = AxiomEngine.DLL_GetPlayerName( sb );
			playerName = sb.ToString();
			return retint;
		}


		public static int GetBoardSetup( int index,
			out string boardEdit)
		{
			int retint = 0;
			StringBuilder sb = new StringBuilder(maxlen);
			retint = AxiomEngine.DLL_GetBoardSetup( index, sb );
			boardEdit = sb.ToString();
			return retint;
		}
		#endregion

		#region DLL Loading and Messaging (win32 loading)

		/// <summary>
		/// Per Win32, returns the module handle, or 0 when the library cannot be loaded.
		/// </summary>
		[SuppressUnmanagedCodeSecurity]
			[DllImport("kernel32")]
		public static extern int LoadLibrary(
			string lpLibFileName);

		[SuppressUnmanagedCodeSecurity]
			[DllImport("kernel32")]
		public static extern bool FreeLibrary(
			int hModule);

		[SuppressUnmanagedCodeSecurity]
			[DllImport("kernel32")]
		public static extern bool GetModuleHandleEx(
			int dwFlags, 
			string lpModuleName, 
			out int phModule);


		[SuppressUnmanagedCodeSecurity]
			[DllImport("user32")]
		public static extern int SendMessage(
			int hwnd,                 // handle to destination window
			int msg,
			int wparam,
			int lparam );
		[SuppressUnmanagedCodeSecurity]
			[DllImport("user32")]
		public static extern int PostMessage(
			int hwnd,                 // handle to destination window
			int msg,
			int wparam,
			int lparam);

		[SuppressUnmanagedCodeSecurity]
			[DllImport("user32")]
		public static extern int SetTimer(int hwnd, int nIDEvent,
			int uElapse, int lpTimerFunc);

		#endregion
		/// <summary>
		/// Loading the library by full path puts it in the process, so later calls to the DLL_
		/// imports, which name it without a path, resolve to that module.
		/// </summary>
		public static int LoadAxiomDLL(string path)
		{
			int hModuleResult = AxiomEngine.LoadLibrary(path);
			return hModuleResult;
		}

		/// <summary>
		/// Timer ID 1 with a 0 ms interval and no callback: Windows uses its shortest allowed
		/// interval and posts WM_TIMER to the window's queue instead of calling a function.
		/// </summary>
		public static int SetTimer(IntPtr handle)
		{
			return AxiomEngine.SetTimer( (int)handle, 1, 0, 0 );
		}

		/// <summary>
		/// Shared output state of GenerateMoves and Search; each call assigns new arrays, so a
		/// reference kept from an earlier call still holds the old contents.
		/// </summary>
		public static byte[] _moveBuffer;
		public static int _pSearchStatus;
		public static int _plNodes;
		public static int _plScore ;
		public static int _plDepth;

		public static byte[] _bestMove;
		public static byte[] _currentMove;
		/// <summary>
		/// Capacity of every buffer and builder handed to the engine; the native side has to stay
		/// within it.
		/// </summary>
		const int maxlen = 1024;
	}
}
