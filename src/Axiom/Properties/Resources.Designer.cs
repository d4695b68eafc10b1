using System.Drawing;
using System.Globalization;
using System.Resources;

namespace Axiom.Properties
{
	[System.Diagnostics.DebuggerNonUserCode]
	[System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	internal class Resources
	{
		private static ResourceManager resourceMan;
		private static CultureInfo resourceCulture;

		internal Resources()
		{
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if(object.ReferenceEquals(resourceMan, null))
				{
					ResourceManager manager = new ResourceManager("Axiom.Properties.Resources", typeof(Resources).Assembly);
					resourceMan = manager;
				}
				return resourceMan;
			}
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}

		internal static Bitmap Computer
		{
			get
			{
				return (Bitmap)ResourceManager.GetObject("Computer", resourceCulture);
			}
		}

		internal static Bitmap Icon5
		{
			get
			{
				return (Bitmap)ResourceManager.GetObject("Icon5", resourceCulture);
			}
		}

		internal static Bitmap NewGame
		{
			get
			{
				return (Bitmap)ResourceManager.GetObject("NewGame", resourceCulture);
			}
		}

		internal static Bitmap OpenButton
		{
			get
			{
				return (Bitmap)ResourceManager.GetObject("OpenButton", resourceCulture);
			}
		}

		internal static Bitmap OpenButton1
		{
			get
			{
				return (Bitmap)ResourceManager.GetObject("OpenButton1", resourceCulture);
			}
		}

		internal static Bitmap OpenFolder1
		{
			get
			{
				return (Bitmap)ResourceManager.GetObject("OpenFolder1", resourceCulture);
			}
		}

		internal static Bitmap Reference
		{
			get
			{
				return (Bitmap)ResourceManager.GetObject("Reference", resourceCulture);
			}
		}

		internal static Bitmap Save_FloppyDisk
		{
			get
			{
				return (Bitmap)ResourceManager.GetObject("Save_FloppyDisk", resourceCulture);
			}
		}

		internal static Bitmap Save_FloppyDisk1
		{
			get
			{
				return (Bitmap)ResourceManager.GetObject("Save_FloppyDisk1", resourceCulture);
			}
		}

		internal static Bitmap Save_FloppyDisk2
		{
			get
			{
				return (Bitmap)ResourceManager.GetObject("Save_FloppyDisk2", resourceCulture);
			}
		}

		internal static Bitmap Users
		{
			get
			{
				return (Bitmap)ResourceManager.GetObject("Users", resourceCulture);
			}
		}

		internal static Bitmap VSProject_genericfile
		{
			get
			{
				return (Bitmap)ResourceManager.GetObject("VSProject_genericfile", resourceCulture);
			}
		}

		internal static Bitmap VSProject_genericfile1
		{
			get
			{
				return (Bitmap)ResourceManager.GetObject("VSProject_genericfile1", resourceCulture);
			}
		}

		internal static Bitmap VSProject_genericfile2
		{
			get
			{
				return (Bitmap)ResourceManager.GetObject("VSProject_genericfile2", resourceCulture);
			}
		}
	}
}
