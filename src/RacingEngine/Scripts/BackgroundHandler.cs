//Attach to Camera

using UnityEngine;


using Props = System.Collections.Hashtable;
using EaseType = GarnoNo.iTween.EaseType;

namespace GarnoNo
{
    public class BackgroundHandler : RGMonoBehaviour
    {
        #region Public Methods

        /// <summary>
        /// With fade, tweens from the camera's current background color to the target over one
        /// second, calling OnColorUpdate each step and OnColorComplete at the end; without fade,
        /// OnColorUpdate runs once and the trail color is left unchanged.
        /// </summary>
        public void ChangeBackgroundColor(Color color, bool withFade = true)
        {
            if (withFade)
            {
                iTween.ValueTo(gameObject, new Props {
                {"from", GetComponent<Camera>().backgroundColor}, {"to", color}, 
                {"time", 1.0f}, {"easetype", EaseType.linear}, {"onUpdate", "OnColorUpdate"}, 
                {"oncomplete", "OnColorComplete"}, {"oncompleteparams", color}});
            }
            else
            {
                OnColorUpdate(color);
            }
        }

        #endregion Public Methods

        #region Private Methods

        void OnColorUpdate(Color color)
        {
	        var hsvColor = new ColorHSV(color);
	        // Lerp clamps FeverDial to 0..1, so at 0 the v component is unchanged and at 1 it is
	        // pulled all the way to 0.3.
	        hsvColor.v = Mathf.Lerp(hsvColor.v, .3f, RacingManager.Instance.FeverDial);
            GetComponent<Camera>().backgroundColor = (Color)hsvColor;
        }

		void OnColorComplete(Color color)
		{
			if (!RacingManager.Instance.IsFeverMode)
				return;

			RacingManager.Instance.PlayerCar.UpdateCarTrailColor(color);
			RacingManager.Instance.PlayerCar.CurrentTrailColor = color;
		}

        #endregion Private Methods
    }
}
