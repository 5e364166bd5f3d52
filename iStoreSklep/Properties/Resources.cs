using System.Drawing;

namespace iStoreSklep.Properties
{
    /// <summary>
    /// The module's pictures. The warning sign's art is missing: warning is a blank placeholder.
    /// </summary>
    internal static class Resources
    {
        private static Bitmap _warning;

        internal static Bitmap warning
        {
            get
            {
                if (_warning == null)
                {
                    _warning = new Bitmap(16, 16);
                    using (Graphics g = Graphics.FromImage(_warning))
                        g.Clear(Color.Transparent);
                }
                return _warning;
            }
        }
    }
}
