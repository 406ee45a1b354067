/*
 * Moves a GameObject onto a named layer and returns the first camera found whose culling mask
 * includes it, or null.
 */
using System;
using UnityEngine;

namespace DungeonDLL
{
    public class Utility
    {
        public static Camera GetCamera(GameObject go, string LayerName)
        {
            go.layer = LayerMask.NameToLayer(LayerName);

            foreach (Camera cam in UnityEngine.Object.FindObjectsOfType(typeof(Camera)))
            {
                if ((cam.cullingMask & (1 << go.layer)) != 0)
                {
                    return cam;
                }
            }

            return null;
        }
    }
}
