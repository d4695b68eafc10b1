/*
 * Specializes the table-driven Lexer for ZRF source. InitializeCharacterClasses fills the ASCII
 * class table, NextState looks up the next state in state_table by state and class, IsAccepting
 * marks states from ACCEPT upward, and Action turns the last accepting state into a Token value.
 * The parser pulls tokens one at a time through the NextToken loop inherited from Lexer, which
 * calls these overrides.
 */
namespace LexicalAnalyzer
{
	using System;

	public class ZRF_Lexer: Lexer
	{
		public ZRF_Lexer(string fileName):base(fileName){}

		/// <summary>
		/// Token names become XML element names in ZRF_Parser and match its NodeType names;
		/// _UNKNOWN_ equals NONE, which is -1.
		/// </summary>
		public enum Token
		{
			Number,
			Ident,
			Param,
			Comment,
			String,
			LeftParen,
			RightParen,
			EOF,
			_UNKNOWN_ = NONE
		};

		/// <summary>
		/// Each value is a column index of state_table, so the order must match the table's
		/// columns; _EOF_ and _OTHER_ agree with the base constants 0 and 1.
		/// </summary>
		enum CC // character classes
		{
			_EOF_,
			_OTHER_,
			Letter,
			Digit,
			Semicolon,
			White,
			Newline,
			CR,
			LeftParen,
			RightParen,
			DoubleQuote,
			SpecialChar,
			Dash,
			DollarSign,
			AnyButCRLF,
			LastCharacterClass = AnyButCRLF
		};

		private const int ACCEPT  =  5;// 5: NUMBER
									// 6: IDENT
									// 7: PARAM
									// 8: COMMENT
									// 9: STRING
									//10: (
									//11: )
									//12: <EOF>


		public static readonly byte[] row_map =
			new byte[] { 0, 1, 2, 3, 4, 1, 5, 6, 7, 8, 8, 8, 8 };
		/// <summary>
		/// Rows are chosen through row_map from the current state and columns by character class;
		/// __ (99) means no transition and ends the token.
		/// </summary>
		public static readonly byte[,] state_table = new byte[,] {
			//  0    1    2    3    4    5    6    7    8    9    10   11  12   13   14
			{ 12,  __,   6,   5,   8,   0,   0,   0,  10,  11,   4,   2,  1,   3,  __ },
			{ __,  __,   6,   5,  __,  __,  __,  __,  __,  __,  __,   2,  2,  __,  __ },
			{ __,  __,   6,   2,  __,  __,  __,  __,  __,  __,  __,   2,  2,  __,  __ },
			{ __,  __,  __,   7,  __,  __,  __,  __,  __,  __,  __,  __, __,  __,  __ },
			{ __,   4,   4,   4,   4,   4,   4,   4,   4,   4,   9,   4,  4,   4,   4 },
			{ __,  __,   6,   6,  __,  __,  __,  __,  __,  __,  __,   6,  6,  __,  __ },
			{ __,  __,   7,   7,  __,  __,  __,  __,  __,  __,  __,   7,  7,  __,  __ },
			{ __,  __,   8,   8,   8,   8,  __,  __,   8,   8,   8,   8,  8,   8,   8 },
			{ __,  __,  __,  __,  __,  __,  __,  __,  __,  __,  __,  __, __,  __,  __ },
		};

		protected override void InitializeCharacterClasses()
		{
			int i;
			// Every ASCII code starts as _OTHER_ and the lines below overwrite specific ones;
			// codes above 127 reach this table only through the masking in get_cclass.
			for (i = 0; i < 128; i++)
				cclasses[i] = _OTHER_;
			// Letters
			set_cclass_range((int)CC.Letter, 'a', 'z');
			set_cclass_range((int)CC.Letter, 'A', 'Z');
			// Digits
			set_cclass_range((int)CC.Digit, '0', '9');

			cclasses[';']  = (int)CC.Semicolon;
			cclasses[' ']  = (int)CC.White;
			cclasses['\t'] = (int)CC.White;
			cclasses['\n'] = (int)CC.Newline;
			cclasses['\r'] = (int)CC.CR;
			cclasses['(']  = (int)CC.LeftParen;
			cclasses[')']  = (int)CC.RightParen;
			cclasses['"']  = (int)CC.DoubleQuote;
			cclasses['_']  = (int)CC.SpecialChar;
			cclasses['?']  = (int)CC.SpecialChar;
			cclasses['-']  = (int)CC.Dash;
			cclasses['$']  = (int)CC.DollarSign;
				
			cclasses['!']  = (int)CC.AnyButCRLF;
			cclasses['#']  = (int)CC.AnyButCRLF;
			set_cclass_range((int)CC.AnyButCRLF, '%', '\'');
			set_cclass_range((int)CC.AnyButCRLF, '*', ',');
			set_cclass_range((int)CC.AnyButCRLF, '.', '/');
			cclasses[':']  = (int)CC.AnyButCRLF;
			set_cclass_range((int)CC.AnyButCRLF, '<', '>');
			cclasses['@']  = (int)CC.AnyButCRLF;
			set_cclass_range((int)CC.AnyButCRLF, '[', '^');
			cclasses['`']  = (int)CC.AnyButCRLF;
			set_cclass_range((int)CC.AnyButCRLF, '{', '~');
		}

		protected override int NextState(int current_state, int c)
		{
			// inline row_map[]
			return state_table[row_map[current_state], c];
		}

		protected override bool IsAccepting(int state)
		{
			// States 5 to 12 accept; row_map has an entry for each state from 0 to 12.
			return state >= ACCEPT;
		}

		protected override int Action(int accepting_state)
		{
			switch (accepting_state)
			{
				case  5:
					return (int)Token.Number;
				case  6:
					return (int)Token.Ident;
				case  7:
					return (int)Token.Param;
				case  8:
					return (int)Token.Comment;
				case  9:
					return (int)Token.String;
				case 10:
					return (int)Token.LeftParen;
				case 11:
					return (int)Token.RightParen;
				case 12:
					return (int)Token.EOF;
				// NONE arrives when the machine stops before reaching any accepting state and
				// yields _UNKNOWN_; any other unmapped state throws.
				case NONE:
					return (int)Token._UNKNOWN_;
				default:
					throw new Exception(string.Format("No token for accepting state {0}.", accepting_state));
			}
		}
	}
}
