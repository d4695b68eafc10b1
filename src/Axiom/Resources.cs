/*
 * Loads a bitmap embedded in the assembly under the Axiom.Embedded_Resources prefix, sets its
 * resolution to 96 DPI, and makes fuchsia pixels transparent.
 */
using System.IO;
using System.Reflection;
using System.Drawing;

namespace Axiom
{
    public static class Resources
    {
        public static Bitmap LoadBitmap(string fileName)
        {
            Assembly myAssembly = Assembly.GetExecutingAssembly();
            Stream myStream = myAssembly.GetManifestResourceStream(string.Format("Axiom.Embedded_Resources.{0}", fileName));
            Bitmap myBitmap = new Bitmap(myStream);
            myBitmap.SetResolution(96.0f, 96.0f);
            myBitmap.MakeTransparent(Color.Fuchsia);

            return myBitmap;
        }
    }
}
