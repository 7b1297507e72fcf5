/*
 * Hooks the camera's render callbacks into VolumetricFog: OnPreRender prepares the fog,
 * OnRenderImage draws it into the image, and OnPostRender finishes it at the end of the frame.
 */
using UnityEngine;
using System.Collections;

namespace VolumetricFogAndMist {

    [RequireComponent (typeof (Camera), typeof(VolumetricFog))]
    [ExecuteInEditMode]
    public class VolumetricFogPreT : MonoBehaviour {

        public VolumetricFog fog;

        void OnPreRender() {
            if(fog != null)
                fog.DoOnPreRender ();
        }

        /// <summary>
        /// ImageEffectOpaque runs this pass after opaque geometry and before transparent objects
        /// are drawn.
        /// </summary>
        [ImageEffectOpaque]
        void OnRenderImage (RenderTexture source, RenderTexture destination)
        {
            if(fog != null)
                fog.DoOnRenderImage (source, destination);
        }
        
        /// <summary>
        /// Waits until the end of the frame only when improveTransparency is set; fog is checked
        /// again after the wait because the reference can change in that time.
        /// </summary>
        IEnumerator OnPostRender() {
            if (fog != null && fog.improveTransparency) {
                yield return new WaitForEndOfFrame();
                if (fog != null) {
                    fog.DoOnPostRender();
                }
            }
        }
    }

}
