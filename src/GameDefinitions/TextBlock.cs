using System.Text;
using System.Xml;

namespace GameDefinitions
{
	/// <summary>
	/// The text of a (description ...), (history ...) or (strategy ...) section, from the variant,
	/// else the game; its strings are joined by line breaks.
	/// </summary>
	public class TextBlock
	{
		private string text;

		public TextBlock(Variant variant, string sectionName)
		{
			XmlNodeList strings = variant.VariantNode.SelectNodes(sectionName + "/String/text()");
			if (strings.Count == 0)
				strings = variant.GameNode.SelectNodes(sectionName + "/String/text()");
			StringBuilder sb = new StringBuilder();
			foreach (XmlNode s in strings)
			{
				if (sb.Length > 0)
					sb.AppendLine();
				sb.Append(s.Value.Substring(1, s.Value.Length - 2));
			}
			text = sb.ToString();
		}

		public string Text
		{
			get{return text;}
		}
	}
}
