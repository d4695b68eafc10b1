/*
 * Pairs a piece type with its owning player and takes the piece's picture from the type's image
 * definitions, chosen by the owner's ordinal.
 */
using System;
using System.Drawing;
using LexicalAnalyzer;
using Parser;
using CustomCollections;

namespace Axiom
{
	using GameDefinitions;

	public class Piece
	{
		PieceType type;
		GameDefinitions.Player owner;

		public Piece(PieceType type, GameDefinitions.Player owner)
		{
			this.type = type;
			this.owner = owner;
		}

		public PieceType Type
		{
			get{return type;}
			set{type = value;}
		}

		public GameDefinitions.Player Owner
		{
			get{return owner;}
			set{owner = value;}
		}

		public Bitmap Bitmap
		{
			get
			{
				// The first image of the matching definition is used; Height and Width read this
				// result, so they need such a definition to exist.
				ImageDef imageDef = type.ImageDefs.PlayerValueToImageDef(owner.Ordinal);
				return imageDef==null ? null : imageDef.Images[0].Bitmap;
			}
		}

		public int Height
		{
			get{return Bitmap.Height;}
		}

		public int Width
		{
			get{return Bitmap.Width;}
		}
	}
}
