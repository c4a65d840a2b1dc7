using System;

namespace WelteRex.SplitExtentions.Utilities
{
    public static class LayoutSplitUtils
    {
        /// <summary>
        /// The spacing that divides the length into equal steps no longer than the spacing given:
        /// 1000 at 300 gives four steps of 250.
        /// </summary>
        public static double RecalculateStudSpacing(double length, double spacing)
        {
            if (spacing <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(spacing));
            }

            return length / Math.Max(1, Math.Ceiling(length / spacing - 1e-9));
        }
    }
}
