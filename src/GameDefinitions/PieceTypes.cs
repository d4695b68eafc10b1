using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Xml;
using CustomCollections;

namespace GameDefinitions
{
	/// <summary>
	/// The piece types from the variant's piece entries, else the game's, with ordinals from 1.
	/// </summary>
	public class PieceTypes
	{
		private IndexedHash pieceTypes;

		public PieceTypes(Variant variant, Players players, string basePath)
		{
			pieceTypes = new IndexedHash();
			XmlNodeList pieces = variant.VariantNode.SelectNodes("piece");
			if (pieces.Count == 0)
				pieces = variant.GameNode.SelectNodes("piece");
			foreach (XmlNode piece in pieces)
				pieceTypes.AddItem(new PieceType(piece, pieceTypes.Count + 1, players, basePath));
		}

		public void LoadImages(Color transparentColor)
		{
			foreach (PieceType pieceType in pieceTypes)
				pieceType.ImageDefs.LoadImages(transparentColor);
		}

		public void StreamAsForth(StreamWriter outputStream)
		{
			outputStream.WriteLine("{pieces");
			foreach (PieceType pieceType in pieceTypes)
				outputStream.WriteLine(pieceType.IsDummy ? "\t{{piece}}\t{0}\t{{dummy}}" : "\t{{piece}}\t{0}", pieceType.Name);
			outputStream.WriteLine("pieces}");
		}

		// reads by Name; null when there is no such piece type
		public PieceType this[string name]
		{
			get{return (PieceType)pieceTypes[name];}
		}
	}

	public class PieceType: CustomCollections.Item
	{
		private bool isDummy;
		private ImageDefs imageDefs;

		// (piece (name N) (image Player "file" ... Player "file" ...) (dummy) ...)
		public PieceType(XmlNode piece, int ordinal, Players players, string basePath)
			:base(piece.SelectSingleNode("name/Ident/text()").Value, ordinal)
		{
			isDummy = piece.SelectSingleNode("dummy") != null;
			imageDefs = new ImageDefs(piece.SelectNodes("image/*"), players, basePath);
		}

		public bool IsDummy
		{
			get{return isDummy;}
		}

		public ImageDefs ImageDefs
		{
			get{return imageDefs;}
		}
	}

	/// <summary>
	/// A piece type's images for each player, read by the player's ordinal.
	/// </summary>
	public class ImageDefs
	{
		private Hashtable imageDefs;

		public ImageDefs(XmlNodeList imageItems, Players players, string basePath)
		{
			imageDefs = new Hashtable();
			ImageDef imageDef = null;
			foreach (XmlNode item in imageItems)
			{
				string value = item.FirstChild.Value;
				if (item.Name == Parser.ZRF_Parser.NodeType.String.ToString())
					imageDef.Images.Add(new ImageFile(basePath, value));
				else
				{
					Player player = players[value];
					if (player == null)
						throw new Exception(string.Format("\"{0}\" found in \"image\" is not a defined player.", value));
					imageDef = new ImageDef();
					imageDefs[player.Ordinal] = imageDef;
				}
			}
		}

		public void LoadImages(Color transparentColor)
		{
			foreach (ImageDef imageDef in imageDefs.Values)
				imageDef.Images.LoadImages(transparentColor);
		}

		// null when the player has no image
		public ImageDef PlayerValueToImageDef(int playerOrdinal)
		{
			return (ImageDef)imageDefs[playerOrdinal];
		}
	}

	public class ImageDef
	{
		private Images images;

		public ImageDef()
		{
			images = new Images();
		}

		public Images Images
		{
			get{return images;}
		}
	}

	public class Images: System.Collections.Generic.List<ImageFile>
	{
		/// <summary>
		/// Loads each file; with a transparent colour other than Color.Empty that colour is made
		/// transparent.
		/// </summary>
		public void LoadImages(Color transparentColor)
		{
			foreach (ImageFile image in this)
				image.Load(transparentColor);
		}
	}

	/// <summary>
	/// An image file named in the ZRF, relative to the game file's folder; its Bitmap is there
	/// once loaded.
	/// </summary>
	public class ImageFile
	{
		private string fullPath;
		private Bitmap bitmap;

		// The name keeps its quotes and may use backslashes.
		public ImageFile(string basePath, string quotedName)
		{
			string name = quotedName.Substring(1, quotedName.Length - 2).Replace('\\', Path.DirectorySeparatorChar);
			fullPath = Path.Combine(basePath, name);
		}

		public void Load(Color transparentColor)
		{
			// Copied into a bitmap with an alpha channel, which Mono needs to make a colour transparent;
			// the copy also leaves the file free.
			using (Bitmap file = new Bitmap(fullPath))
				bitmap = new Bitmap(file);
			// As Axiom.Resources does: drawn at its pixel size whatever resolution the file gives.
			bitmap.SetResolution(96.0f, 96.0f);
			if (transparentColor != Color.Empty)
				bitmap.MakeTransparent(transparentColor);
		}

		public Bitmap Bitmap
		{
			get{return bitmap;}
		}
	}

	/// <summary>
	/// The board's images, from the variant's board, else the game's.
	/// </summary>
	public class BoardImages: Images
	{
		public BoardImages(Variant variant, string basePath)
		{
			XmlNodeList names = variant.VariantNode.SelectNodes("board/image/String/text()");
			if (names.Count == 0)
				names = variant.GameNode.SelectNodes("board/image/String/text()");
			foreach (XmlNode name in names)
				Add(new ImageFile(basePath, name.Value));
		}

		public void LoadImages()
		{
			LoadImages(Color.Empty);
		}
	}
}
