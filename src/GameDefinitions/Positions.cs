/*
 * Builds the board's named squares from the variant's board sections, or the game's when the
 * variant has none, and writes them out as a Forth block. The constructor takes each section in
 * order: a grid is expanded by AddGrid, a positions list gives explicit rectangles, and a dummy
 * list gives names with an all-zero rectangle. All three pass through AddPosition, which consults
 * the shared KillPositions and numbers each kept square by the current count plus one, so ordinals
 * stay consecutive even when squares are killed.
 */
using System.Collections;
using System.IO;
using System.Xml;
using CustomCollections;

namespace GameDefinitions
{
	/// <summary>
	/// The board's squares from its grids, positions and dummy entries, in definition order with
	/// ordinals from 1; squares named in kill-positions are left out.
	/// </summary>
	public class Positions : IEnumerable
	{
		private IndexedHash positions;
		private KillPositions killPositions;

		public Positions(Variant variant, KillPositions killPositions)
		{
			positions = new IndexedHash();
			this.killPositions = killPositions;
			// Any board node in the variant replaces all of the game's boards; the two are never
			// merged.
			XmlNodeList boards = variant.VariantNode.SelectNodes("board");
			if (boards.Count == 0)
				boards = variant.GameNode.SelectNodes("board");
			foreach (XmlNode board in boards)
			{
				foreach (XmlNode section in board.ChildNodes)
				{
					if (section.Name == "grid")
						AddGrid(section.SelectSingleNode("start-rectangle"), section.SelectNodes("dimensions/Expr"), 0, "", 0, 0);
					else if (section.Name == "positions")
					{
						// (name x1 y1 x2 y2)
						foreach (XmlNode position in section.ChildNodes)
						{
							// Skipping child 0, the name, leaves x1 y1 x2 y2 in rectangle[0] to
							// rectangle[3].
							int[] rectangle = Numbers(position, 1);
							AddPosition(position.FirstChild.FirstChild.Value, false, rectangle[0], rectangle[1], rectangle[2], rectangle[3]);
						}
					}
					else if (section.Name == "dummy")
					{
						foreach (XmlNode dummy in section.ChildNodes)
							AddPosition(dummy.FirstChild.Value, true, 0, 0, 0, 0);
					}
				}
			}
		}

		/// <summary>
		/// One name of each dimension, joined in order, names a square; the name's index in each
		/// dimension moves the start rectangle by that dimension's (dx dy).
		/// </summary>
		private void AddGrid(XmlNode startRectangle, XmlNodeList dimensions, int dimension, string name, int x, int y)
		{
			// Every dimension has added one name part, so the start rectangle is shifted by the
			// summed offsets; with dimensions ("a/b" (10 0)) and ("1/2" (0 10)) and start 0 0 10
			// 10, "b2" takes index 1 of each and lands at 10 10 20 20.
			if (dimension == dimensions.Count)
			{
				int[] start = Numbers(startRectangle, 0);
				AddPosition(name, false, start[0] + x, start[1] + y, start[2] + x, start[3] + y);
				return;
			}
			string names = dimensions[dimension].FirstChild.FirstChild.Value;
			int[] offset = Numbers(dimensions[dimension].ChildNodes[1], 0);
			// The names keep their quotes, so these are cut off before splitting on '/'; the first
			// dimension is the outermost loop, giving a1, a2, b1, b2 in that order.
			string[] parts = names.Substring(1, names.Length - 2).Split('/');
			for (int i = 0; i < parts.Length; ++i)
				AddGrid(startRectangle, dimensions, dimension + 1, name + parts[i], x + i * offset[0], y + i * offset[1]);
		}

		private int[] Numbers(XmlNode node, int first)
		{
			int[] numbers = new int[node.ChildNodes.Count - first];
			// Each child from first on must hold integer text, or int.Parse throws.
			for (int i = first; i < node.ChildNodes.Count; ++i)
				numbers[i - first] = int.Parse(node.ChildNodes[i].FirstChild.Value);
			return numbers;
		}

		private void AddPosition(string name, bool isDummy, int left, int top, int right, int bottom)
		{
			if (!killPositions[name])
				positions.AddItem(new Position(name, positions.Count + 1, isDummy, left, top, right, bottom));
		}

		public void StreamAsForth(StreamWriter outputStream)
		{
			outputStream.WriteLine("{positions");
			foreach (Position position in positions)
			{
				// Dummies are written by name only; their rectangle is not output.
				if (position.IsDummy)
					outputStream.WriteLine("\t{{dummy}}\t{0}", position.Name);
				else
					outputStream.WriteLine("\t{{position}}\t{0} {1} {2} {3} {4}",
						position.Name, position.Left, position.Top, position.Right, position.Bottom);
			}
			outputStream.WriteLine("positions}");
		}

		// reads by Name; null when there is no such square
		public Position this[string name]
		{
			get{return (Position)positions[name];}
		}

		public IEnumerator GetEnumerator()
		{
			return positions.GetEnumerator();
		}
	}

	public class Position: CustomCollections.Item
	{
		private bool isDummy;
		private int left;
		private int top;
		private int right;
		private int bottom;

		public Position(string name, int ordinal, bool isDummy, int left, int top, int right, int bottom):base(name, ordinal)
		{
			this.isDummy = isDummy;
			this.left = left;
			this.top = top;
			this.right = right;
			this.bottom = bottom;
		}

		public bool IsDummy
		{
			get{return isDummy;}
		}

		public int Left
		{
			get{return left;}
		}

		public int Top
		{
			get{return top;}
		}

		public int Right
		{
			get{return right;}
		}

		public int Bottom
		{
			get{return bottom;}
		}

		public int Width
		{
			get{return right - left;}
		}

		public int Height
		{
			get{return bottom - top;}
		}
	}
}
