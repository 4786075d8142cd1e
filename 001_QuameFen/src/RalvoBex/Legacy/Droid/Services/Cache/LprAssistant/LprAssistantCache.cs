/*
 * Holds LPR assistant state: picture adapter, LPR result, current image index and encoded image
 * strings. Reset clears all of them, and the constructor calls it.
 */
using RalvoBex.Legacy.Droid.UI.Common.CameraLpr.LprResults;
using RalvoBex.Legacy.Droid.UI.LprAssistant.Photo;
using QuameFen.Shared.Common;
using System.Collections.Generic;

namespace RalvoBex.Legacy.Droid.Services.Cache.LprAssistant
{
    public class LprAssistantCache : ObjectBase
    {
        public PictureAdapter PictureAdapter { get; set; }
        public LprResultSummary LprResultSummary { get; set; }
        public int LprImageIndex { get; set; }
        public List<string> EncodedImages { get; set; }

        public LprAssistantCache()
        {
            Reset();
        }

        /// <summary>
        /// EncodedImages gets a new empty list rather than null, so callers can add to it at once.
        /// </summary>
        public void Reset()
        {
            PictureAdapter = null;
            LprResultSummary = null;
            LprImageIndex = 0;
            EncodedImages = new List<string>();
        }
    }
}
