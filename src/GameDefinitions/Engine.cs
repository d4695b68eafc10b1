/*
 * Looks for an engine element on the variant node, then on the game node, and joins basePath with
 * the value of its first child's first child minus the first and last characters; FullPath stays
 * null if neither node has one.
 */
using System.Security;
using System.Xml;
using System.IO;

namespace GameDefinitions
{
	public class Engine
	{
		private string _fullPath;

		public Engine(Variant variant, string basePath)
		{
			XmlNode engineNode = variant.VariantNode.SelectSingleNode("engine");
			if(engineNode==null)
				engineNode = variant.GameNode.SelectSingleNode("engine");
			if(engineNode!=null)
			{
				string engineName = engineNode.FirstChild.FirstChild.Value;
				_fullPath = Path.Combine(basePath,
					engineName.Substring(1,engineName.Length-2));
			}
		}
		public string FullPath
		{
			get
			{
				return _fullPath;
			}
		}
	}
}
