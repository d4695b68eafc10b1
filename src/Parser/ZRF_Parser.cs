/*
 * Turns ZRF source, nested parenthesized lists, into an XmlDocument by recursive descent. One
 * token of lookahead lives in nextToken, filled by the constructor and advanced only by EXPECT,
 * and every grammar method chooses what to parse by peeking at it. Lists become Expr elements
 * whose children are nested lists or Ident, Param, Number, Comment and String leaves, and a list
 * led by a reserved name is renamed after it, so readers can select paths such as
 * board-setup/Expr. Syntax errors throw exceptions carrying the current line number.
 */
using System;
using System.Collections;
using System.Xml;
using LexicalAnalyzer;

namespace Parser
{
	public class ZRF_Parser
	{
		private XmlDocument zrfDoc;
		private ZRF_Lexer theZRF_Lexer;
		private int nextToken;
		private string tokenText;
		private int lineNumber;
		private Hashtable reservedNames;

		public ZRF_Parser(string ZRF_FileName)
		{
			zrfDoc = new XmlDocument();
			theZRF_Lexer = new ZRF_Lexer(ZRF_FileName);
			// Primes the one-token lookahead before any grammar method peeks at it.
			nextToken = theZRF_Lexer.NextToken(out tokenText, out lineNumber);
			CreateReservedNames();
		}

		public XmlDocument Parse()
		{
			// The document accepts a single root element, so Parse is meant for one call per
			// parser.
			zrfDoc.AppendChild(ZRF());
			return zrfDoc;
		}

		public XmlElement ZRF()
		{
			XmlElement zrf = zrfDoc.CreateElement("ZRF");
			Sections(zrf);
			// EOF is checked without reading further, since nothing follows it.
			FINAL((int)ZRF_Lexer.Token.EOF);
			return zrf;
		}

		public bool InFirstOfSection()
		{
			return (NEXT_TOKEN() == (int)ZRF_Lexer.Token.LeftParen
				|| NEXT_TOKEN() == (int)ZRF_Lexer.Token.Comment);
		}

		public XmlElement Sections(XmlElement parent)
		{
			Section(parent);
			// Recursion gives one or more sections, continuing while the lookahead is ( or a
			// comment; any other token ends the list and then must be EOF.
			if (InFirstOfSection()) Sections(parent);
			return parent;
		}

		public XmlElement Section(XmlElement parent)
		{
			if (NEXT_TOKEN_IS((int)ZRF_Lexer.Token.LeftParen))
			{
				// <Expr>
				return Expr(parent);
			}
			else if (NEXT_TOKEN_IS((int)ZRF_Lexer.Token.Comment))
				return MakeLiteralElement(parent);
			throw new Exception(string.Format("Expecting a \"Section\" at line {0}.", lineNumber));
		}

		public XmlElement Expr(XmlElement parent)
		{
			XmlElement theCurrentElement = zrfDoc.CreateElement(NodeType.Expr.ToString());
			EXPECT((int)ZRF_Lexer.Token.LeftParen);
			// Elements needs at least one element, so an empty () fails with the Element error.
			Elements(theCurrentElement);
			EXPECT((int)ZRF_Lexer.Token.RightParen);
			// The built Expr is simplified before it is attached, so a reserved-name expression is
			// appended as its renamed copy.
			parent.AppendChild(SimplifyExpression(theCurrentElement));
			return theCurrentElement;
		}

		public bool InFirstOfElement()
		{
			switch (NEXT_TOKEN())
			{
				case (int)ZRF_Lexer.Token.LeftParen:
					return true;
				case (int)ZRF_Lexer.Token.Ident:
					return true;
				case (int)ZRF_Lexer.Token.Param:
					return true;
				case (int)ZRF_Lexer.Token.Number:
					return true;
				case (int)ZRF_Lexer.Token.Comment:
					return true;
				case (int)ZRF_Lexer.Token.String:
					return true;
				default:
					return false;
			}
		}

		// enum NodeType
		public enum NodeType {Expr, Ident, Param, String, Number, Comment};
		
		public XmlElement Elements(XmlElement parent)
		{
			Element(parent);
			if (InFirstOfElement()) Elements(parent);
			return parent;
		}

		public XmlElement Element(XmlElement parent)
		{
			// Decides on the lookahead just as InFirstOfElement does; ), EOF and _UNKNOWN_ throw.
			switch (nextToken)
			{
				case (int)ZRF_Lexer.Token.LeftParen:
					return Expr(parent);
				case (int)ZRF_Lexer.Token.Ident:
				case (int)ZRF_Lexer.Token.Param:
				case (int)ZRF_Lexer.Token.Number:
					return MakeElement(parent);
				case (int)ZRF_Lexer.Token.Comment:
				case (int)ZRF_Lexer.Token.String:
					return MakeLiteralElement(parent);
				default:
					throw new Exception(string.Format("Expecting an \"Element\" at line {0}.", lineNumber));
			}
		}

		private XmlElement MakeElement(XmlElement parent)
		{
			// Text and token are saved before EXPECT replaces them; the element is named after the
			// token, so an identifier a1 becomes an Ident element with text a1.
			string theText = tokenText;
			int theToken = nextToken;
			EXPECT(nextToken);
			XmlElement elt = zrfDoc.CreateElement(((ZRF_Lexer.Token)theToken).ToString());
			elt.AppendChild(zrfDoc.CreateTextNode(theText));
			parent.AppendChild(elt);
			return elt;
		}

		private XmlElement MakeLiteralElement(XmlElement parent)
		{
			string theText = tokenText;
			int theToken = nextToken;
			EXPECT(nextToken);
			XmlElement elt = zrfDoc.CreateElement(((ZRF_Lexer.Token)theToken).ToString());
			// A CDATA section keeps comment and string text as read, without XML escaping.
			elt.AppendChild(zrfDoc.CreateCDataSection(theText));
			parent.AppendChild(elt);
			return elt;
		}

		private XmlElement SimplifyExpression(XmlElement expressionElement)
		{
			// For (board (grid ...)) the first child is an Ident holding board, a reserved name,
			// so the result is a board element with copies of the other children; a list led by a
			// number, a nested list or an unreserved name stays Expr.
			if (expressionElement.FirstChild.Name == NodeType.Ident.ToString()
				&& expressionElement.FirstChild.HasChildNodes
				&& IsReservedName(expressionElement.FirstChild.FirstChild.Value))
			{
				XmlElement currentElement = zrfDoc.CreateElement(expressionElement.FirstChild.FirstChild.Value);
				// Clones are appended because appending the original nodes would move them out of
				// expressionElement while its live ChildNodes list is being walked; the copied
				// leading Ident is then removed.
				AppendChildren(currentElement, expressionElement);
				currentElement.RemoveChild(currentElement.FirstChild);
				return currentElement;
			}
			return expressionElement;
		}

		private void CreateReservedNames()
		{
			// Only key membership is used, through IsReservedName; the values stay null.
			reservedNames = new Hashtable();
			reservedNames.Add("absolute-config", null);
			reservedNames.Add("board", null);
			reservedNames.Add("board-setup", null);
			reservedNames.Add("capture-sound", null);
			reservedNames.Add("change-sound", null);
			reservedNames.Add("click-sound", null);
			reservedNames.Add("count-condition", null);
			reservedNames.Add("define", null);
			reservedNames.Add("description", null);
			reservedNames.Add("dimensions", null);
			reservedNames.Add("directions", null);
			reservedNames.Add("draw-condition", null);
			reservedNames.Add("draw-sound", null);
			reservedNames.Add("drops", null);
			reservedNames.Add("drop-sound", null);
			reservedNames.Add("dummy", null);
			reservedNames.Add("engine", null);
			reservedNames.Add("game", null);
			reservedNames.Add("grid", null);
			reservedNames.Add("help", null);
			reservedNames.Add("history", null);
			reservedNames.Add("image", null);
			reservedNames.Add("include", null);
			reservedNames.Add("kill-positions", null);
			reservedNames.Add("loss-condition", null);
			reservedNames.Add("loss-sound", null);
			reservedNames.Add("moves", null);
			reservedNames.Add("move-sound", null);
			reservedNames.Add("name", null);
			reservedNames.Add("opening-sound", null);
			reservedNames.Add("option", null);
			reservedNames.Add("piece", null);
			reservedNames.Add("players", null);
			reservedNames.Add("positions", null);
			reservedNames.Add("relative-config", null);
			reservedNames.Add("release-sound", null);
			reservedNames.Add("start-rectangle", null);
			reservedNames.Add("strategy", null);
			reservedNames.Add("symmetry", null);
			reservedNames.Add("title", null);
			reservedNames.Add("total-piece-count", null);
			reservedNames.Add("turn-order", null);
			reservedNames.Add("variant", null);
			reservedNames.Add("version", null);
			reservedNames.Add("win-condition", null);
			reservedNames.Add("win-sound", null);
		}

		private bool IsReservedName(string name)
		{
			return reservedNames.Contains(name);
		}

		private XmlElement AppendChildren(XmlElement currentElement, XmlElement parentElement)
		{
			XmlNodeList childNodes = parentElement.ChildNodes;
			for(int i = 0; i < childNodes.Count; ++i)
				currentElement.AppendChild(childNodes.Item(i).CloneNode(true));
			return currentElement;
		}

		private void EXPECT(int expectedToken)
		{
			// Checks the lookahead, then advances it; lineNumber and tokenText then describe the
			// new token.
			if (expectedToken != nextToken) ERROR(expectedToken);
			nextToken = theZRF_Lexer.NextToken(out tokenText, out lineNumber); 
		}

		private void FINAL(int expectedToken)
		{
			if (expectedToken != nextToken) ERROR(expectedToken);
		}

		private void ERROR(int expectedToken)
		{
			Console.WriteLine();
			throw new Exception(string.Format("Expecting \"{0}\", found \"{1}\" at line {2}",
				((ZRF_Lexer.Token)expectedToken).ToString(), ((ZRF_Lexer.Token)nextToken).ToString(), lineNumber));
		}

		private bool NEXT_TOKEN_IS(int expectedToken)
		{
			return expectedToken == nextToken;
		}

		private int NEXT_TOKEN()
		{
			return nextToken;
		}
	}
}
