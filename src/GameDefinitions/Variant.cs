/*
 * Builds the list of selectable variants from a parsed ZRF XML document. The game element yields
 * the first, default entry, whose game node serves as both its game and variant node. Each variant
 * element then adds an entry that shares that game node but carries its own variant node. Titles
 * drop the first and last characters of the title text, and entries are found by index, by exact
 * title, or by enumeration in insertion order.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace GameDefinitions
{
    #region Variant

    public class Variant
    {
        private string title;                   // Game or variant name
        private XmlNode gameNode;               // Game node to use
        private XmlNode variantNode;            // Variant node, possibly null

        public Variant(string title, XmlNode gameNode, XmlNode variantNode)
        {
            this.title = title;
            this.gameNode = gameNode;
            this.variantNode = variantNode;
        }

		#region Properties

        public string Title                     { get { return title; } }
        public XmlNode GameNode                 { get { return gameNode; } }
        public XmlNode VariantNode              { get { return variantNode; } }
        
		#endregion
		#region Overrides

        public override string ToString()
        {
            return title;
        }
        
        /// <summary>
        /// Entries titled "-" report themselves as separators.
        /// </summary>
        public bool IsSeparator                 { get { return title == "-"; } }
        
		#endregion
	}
    #endregion
    #region Variants

    public class Variants : IEnumerable<Variant>
    {
        // Local members...
        private List<Variant> variants;

        #region Constructors

        public Variants(XmlDocument zrfDoc)
        {
            variants = new List<Variant>();

            // Declare the default variant:  zrfDoc.ZRF.game is unique

            XmlNode node = zrfDoc.SelectSingleNode("ZRF/game/title/String/text()");
            // Without a game title there is no default entry, so the document is rejected.
            if (node == null)
                throw new Exception("Game title not found.");
            string text = node.Value;
            // Climbs from the text through String and title to the element that holds the title.
            XmlNode gameNode = node.ParentNode.ParentNode.ParentNode;
            // Substring drops the first and last characters of the title text; text shorter than
            // two characters throws.
            variants.Add(new Variant(text.Substring(1, text.Length - 2), gameNode, gameNode));

            // There may or may not be variant nodes in the chess-type ZRF files (merging ZRFs for those seems a bit of a stretch)

            XmlNodeList nodes = zrfDoc.SelectNodes("ZRF/variant/title/String/text()");
            XmlNode variantNode;
            foreach (XmlNode nd in nodes)
            {
                text = nd.Value;
                variantNode = nd.ParentNode.ParentNode.ParentNode;
                // Each variant keeps the default game node alongside its own node.
                variants.Add(new Variant(text.Substring(1, text.Length - 2), gameNode, variantNode));
            }
        }
        
		#endregion
		#region Variant collection

        public int Count                                                    { get { return variants.Count; } }
        
        public Variant this[int index]                                      { get { return variants[index]; } }
        
        public Variant this[string name]
        {
            get
            {
                // Linear search returning the first exact, case-sensitive title match; an unknown
                // name throws instead of returning null.
                foreach(Variant v in variants)
                {
                    if (v.Title == name)
                        return v;
                }
                throw new Exception(string.Format("Variant \"{0}\" not found.", name));
            }
        }
        #endregion
        #region IEnumerable
        
        public IEnumerator<Variant> GetEnumerator()
        {
            return variants.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        
		#endregion
	}
    #endregion
}
