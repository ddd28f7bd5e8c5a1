// Stands in for GraphicsUtils from Unity's post-processing stack: only the Destroy that
// MaterialFactory calls.
using System;
using System.Collections.Generic;
using System.Linq;
namespace UnityEngine.PostProcessing
{
    public static class GraphicsUtils
    {
        public static void Destroy(Object obj)
        {
            if (obj != null)
                Object.Destroy(obj);
        }
    }
}
