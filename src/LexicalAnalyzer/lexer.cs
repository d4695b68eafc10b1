/*
 * Runs a longest-match scan for table-driven lexers, leaving the character-class table,
 * transitions, accepting test and token action to subclasses. The whole input file is loaded into
 * memory at construction. NextToken reads characters until the machine has no transition, returns
 * the text up to the last accepting state, and pushes the rest into pending_string, which getch
 * drains before reading the stream again. The line counter rises on each newline read and falls
 * when pushed-back text holds one.
 */
namespace LexicalAnalyzer
{
	using System;
	using System.IO;

	public abstract class Lexer
	{
		protected const int START = 0;
		protected const int NONE = -1;
		/// <summary>
		/// Must differ from every real state number, since NextToken treats it as no transition.
		/// </summary>
		protected const int __ = 99;
		protected const int _EOF_ = 0;
		protected const int _OTHER_ = 1;

		private StreamReader reader;
		private string pending_string;
		private char c;
		private string text;
		private int ip; // input pointer
		private int theLineNumber;

		protected int[] cclasses;

		protected abstract int Action(int accepting_state);
		protected abstract void InitializeCharacterClasses();
		protected abstract bool IsAccepting(int state);
		protected abstract int NextState(int currentState, int characterClass);

		public Lexer(string fileName)
		{
			// Read whole and closed at once; the reader works on the copy in memory.
			reader = new StreamReader(new MemoryStream(File.ReadAllBytes(fileName)));
			cclasses = new int[0x80];
			// Called from the base constructor, so the override runs before any subclass
			// constructor body and can rely only on cclasses.
			InitializeCharacterClasses();
			theLineNumber = 1;
			pending_string = "";
		}

		public virtual int NextToken(out string tokenText, out int lineNumber)
		{
			int current_state = START;
			int accepting_state = NONE;
			int save_ip = 0;

			ip = 0;
			text = "";

			while (true)
			{
				current_state = NextState(current_state, get_cclass(reader));
				if (current_state == __)
				{
					// Text past the last accepting point is pushed back: if accepting came after 2
					// of 3 characters read, the third is pushed back and the token text is the
					// first 2; with no accepting state nothing is pushed back.
					if (accepting_state != NONE)
						ip = save_ip;
					ungets(text.Remove(0,ip));
					text = text.Remove(ip, text.Length-ip);
					tokenText = text;
					lineNumber = theLineNumber;
					return Action(accepting_state);
				}

				if (IsAccepting(current_state))
				{
					accepting_state = current_state;
					save_ip = text.Length;
				}

				if (current_state == START)
				{
					ip = 0;
					text = "";
				}
			}
		}

		public void set_cclass_range(int cclass, int first, int last)
		{
			for (int i = first; i <= last; i++)
				cclasses[i] = cclass;
		}

		private int get_cclass(StreamReader reader)
		{
			c = getch(reader);
			// Read() returns -1 at end of stream, which casts to 0xFFFF and maps to the EOF class;
			// every other character is masked into the class table.
			if (c != '\uffff')
			{
				if (c == '\n')
					theLineNumber++;
				text += c;
				ip++;
				return cclasses[c & 0x7F];
			}
			else
				return _EOF_;
		}

		private char getch(StreamReader reader)
		{
			if (pending_string.Length > 0)
			{
				char pending_c = pending_string[0];
				pending_string = pending_string.Remove(0,1);
				return pending_c;
			}
			return (char)reader.Read();
		}

		private void ungets(string s)
		{
			pending_string += s;
			if (s.LastIndexOf('\n') > -1)
				theLineNumber--;
		}
	}
}
