/*
 * Forwards the camera's final image pass to the linked VolumetricFog, but only while it is set and
 * enabled; otherwise the frame passes through untouched.
 */
using UnityEngine;

namespace VolumetricFogAndMist {
    [RequireComponent (typeof (Camera), typeof(VolumetricFog))]
    [ExecuteInEditMode]
    public class VolumetricFogPosT : MonoBehaviour {

        public VolumetricFog fog;

        void OnRenderImage (RenderTexture source, RenderTexture destination)
        {
            if (fog != null && fog.enabled) {
                fog.DoOnRenderImage(source, destination);
            }
        }
    }
}
