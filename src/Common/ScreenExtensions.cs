namespace FendaTo.Common
{
    using UnityEngine;

    /// <summary>
    /// Screen facts the settings need, read from Screen at call time.
    /// </summary>
    public static class ScreenExtensions
    {
        private const float RatioTolerance = 0.01f;

        /// <summary>
        /// The largest listed resolution, the faster refresh rate breaking ties; the current one
        /// when none are listed.
        /// </summary>
        public static Resolution HighestResolution
        {
            get
            {
                Resolution[] resolutions = Screen.resolutions;
                if (resolutions == null || resolutions.Length == 0) return Screen.currentResolution;

                Resolution best = resolutions[0];
                foreach (Resolution r in resolutions)
                {
                    long size = (long)r.width * r.height, bestSize = (long)best.width * best.height;
                    if (size > bestSize || (size == bestSize && r.refreshRate > best.refreshRate)) best = r;
                }
                return best;
            }
        }

        /// <summary>
        /// The largest listed resolution that fits in 1920x1080, else HighestResolution.
        /// </summary>
        public static Resolution HighDefinitionResolution
        {
            get
            {
                Resolution best = HighestResolution;
                bool found = false;
                foreach (Resolution r in Screen.resolutions ?? new Resolution[0])
                {
                    if (r.width > 1920 || r.height > 1080) continue;
                    if (!found || (long)r.width * r.height > (long)best.width * best.height)
                    {
                        best = r;
                        found = true;
                    }
                }
                return best;
            }
        }

        /// <summary>
        /// The named ratio matching Screen.width to Screen.height, or Custom.
        /// </summary>
        public static AspectRatios ScreenAspectRatio
        {
            get
            {
                if (Screen.height <= 0) return AspectRatios.Custom;

                float ratio = (float)Screen.width / Screen.height;
                if (Mathf.Abs(ratio - 3f / 2f) < RatioTolerance) return AspectRatios._3x2;
                if (Mathf.Abs(ratio - 4f / 3f) < RatioTolerance) return AspectRatios._4x3;
                if (Mathf.Abs(ratio - 5f / 4f) < RatioTolerance) return AspectRatios._5x4;
                if (Mathf.Abs(ratio - 16f / 9f) < RatioTolerance) return AspectRatios._16x9;
                if (Mathf.Abs(ratio - 16f / 10f) < RatioTolerance) return AspectRatios._16x10;
                return AspectRatios.Custom;
            }
        }
    }
}
