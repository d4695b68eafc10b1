using System.Collections;
using System.Xml;

namespace GameDefinitions
{
	/// <summary>
	/// The (option "name" value) entries of the variant, else the game: the value's text by the
	/// name without its quotes, null when absent.
	/// </summary>
	public class Options
	{
		private Hashtable options;

		public Options(Variant variant)
		{
			options = new Hashtable();
			XmlNodeList optionNodes = variant.VariantNode.SelectNodes("option");
			if (optionNodes.Count == 0)
				optionNodes = variant.GameNode.SelectNodes("option");
			foreach (XmlNode option in optionNodes)
			{
				string name = option.ChildNodes[0].FirstChild.Value;
				options[name.Substring(1, name.Length - 2)] = option.ChildNodes[1].FirstChild.Value;
			}
		}

		public string this[string name]
		{
			get{return (string)options[name];}
		}
	}
}
