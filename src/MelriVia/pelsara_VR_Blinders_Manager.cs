/*
 * Drives a VR comfort vignette: a blinders panel that shrinks from its ending scale toward a
 * requested target, then grows back after a short delay and hides itself. Each frame, LateUpdate
 * reads a shared flag and scale from pelsara_Variables and consumes them. It resets the shared
 * scale to endingScale, so the blinders relax to full once requests stop. The main game's death,
 * respawn and settings-loaded events are subscribed in Start and removed in OnDisable, and they
 * disable, reset or resync the blinders.
 */
using UnityEngine;

namespace MelriVia
{
	public class pelsara_VR_Blinders_Manager : MonoBehaviour
	{
		/// <summary>
		/// Assigned in Awake, so the last manager to wake overwrites it.
		/// </summary>
		public static pelsara_VR_Blinders_Manager instance;


		//This class is used to enable portals around the player that will ideally help
		//keep unpleasant feelings and VR motion sickness to a minimum

		public float numSecondsBeforeReducing = 0.25f;
		public float scalingSpeed = 1.5f;
		public float startingScale = 1;
		public float endingScale = 3.5f;
		public float blinderStrengthRange = 0.4f;
		/// <summary>
		/// Static copy of blinderStrengthRange, assigned in Awake.
		/// </summary>
		public static float strengthRange = 0.35f;
		public GameObject blindersPanel;
		public RectTransform rec1;
		private bool needToSetNewScale;
		private float secondsBeforeReducing;
		private float currentBlinderDistanceFromHeadst;
		private float scaleToSet;
		private float scaleRateOn;
		private float scaleRateOff;
		private float currentScaleRate;

		private Vector3 endingScaleVector;
		private Vector2 originalSize;
		private Transform blindersPanelTransform;

		private bool blindersEnabled = true;


		private float targetScale = 1;
		private float currentScale = 1;

		/// <summary>
		/// Set to endingScale minus startingScale, which is 2.5 with the defaults of 3.5 and 1.
		/// </summary>
		private float scaleRange = 1;

		private void Awake()
		{
			instance = this;
			strengthRange = blinderStrengthRange;
			// Keeps the unscaled size so Update_Blinders_Panel_Distance always shrinks from the
			// same base.
			originalSize = rec1.sizeDelta;
		}

		private void Start()
		{
			blindersPanelTransform = blindersPanel.transform;

			scaleRateOff = scalingSpeed;
			// Shrinking runs at twice the growing rate: 3 against 1.5 with the defaults.
			scaleRateOn = scaleRateOff * 2f;

			currentScaleRate = scaleRateOn;

			targetScale = currentScale = endingScale;

			scaleRange = endingScale - startingScale;

			endingScaleVector = new Vector3(endingScale, endingScale, endingScale);

			if (pelsara_Main_Game.instance != null)
			{
				pelsara_Main_Game.instance.cbMainPlayerDied += Disable_Blinders;
				pelsara_Main_Game.instance.cbMainPlayerRespawns += Reset_Blinders;
				pelsara_Main_Game.instance.cb_SettingsLoaded += Settings_Loaded;
			}

			// The panel starts hidden, and LateUpdate shows it on the first request.
			blindersPanel.SetActive(false);
		}

		private void OnEnable()
		{
			scaleRateOff = scalingSpeed;
			scaleRateOn = scaleRateOff * 2f;
			targetScale = currentScale = endingScale;
			scaleRange = endingScale - startingScale;
		}


		void Update_Blinders_Panel_Distance(float f1)
		{
			Vector3 myPos = Vector3.zero;
			// Clamps f1 to the range 0 to 0.6; for example, 0.5 places the panel at z -467.6537
			// and halves sizeDelta.
			f1 = f1 > 0.6f ? 0.6f : f1 < 0 ? 0 : f1;
			myPos.z = -935.3074f * f1;
			blindersPanel.transform.localPosition = myPos;
			rec1.sizeDelta = originalSize * (1 - f1);
		}


		private void LateUpdate()
		{
			//Check to see if we need to set new scale
			if ((pelsara_Variables.needToSetNewScale) && (blindersEnabled))
			{
				pelsara_Variables.needToSetNewScale = false;
				// The target is the shared scale offset by startingScale.
				targetScale = pelsara_Variables.currentScale + startingScale;
				// A hidden panel is shown fully open at endingScale, so the shrink starts from the
				// outside.
				if (!blindersPanel.activeSelf)
				{
					currentScaleRate = scaleRateOn;

					currentScale = endingScale;
					blindersPanelTransform.localScale = endingScaleVector;
					blindersPanel.SetActive(true);
				}
				pelsara_Variables.currentScale = endingScale; // defaults to ending Scale on update - instead of waiting for another message from vr system.
														  //This is so that when turbo and such are no longer being applied, blinders will goto a full state instead of staying at their last position.

				//Check if we need to scale up or down
				if (currentScale > targetScale) //Need to scale up
				{
					// Each frame Lerp closes a fraction deltaTime times rate of the gap; from 3.5
					// toward 1.5 at rate 3 and 0.02 s, that gives 3.38. Reloading the delay keeps
					// growth waiting until shrinking stops.
					currentScale = Mathf.Lerp(currentScale, targetScale, pelsara_Time.deltaTimeRealTime * currentScaleRate);
					secondsBeforeReducing = numSecondsBeforeReducing;
				}
				else if (currentScale < targetScale)
				{
					// Growth uses the slower rate and begins only after the delay has counted
					// below zero.
					currentScaleRate = scaleRateOff;

					if (secondsBeforeReducing < 0)
					{
						currentScale = Mathf.Lerp(currentScale, targetScale, pelsara_Time.deltaTimeRealTime * currentScaleRate);
					}
					else
					{
						secondsBeforeReducing -= pelsara_Time.deltaTimeRealTime;
					}
				}
				blindersPanelTransform.localScale = new Vector3(currentScale, currentScale, currentScale);
				return;
			}
			//No need to set scale right now - may need to reduce size over time
			if (currentScale < endingScale)
			{
				if (secondsBeforeReducing < 0)
				{
					// Without requests, the panel grows linearly; from 1.5 to 3.5 at 1.5 per
					// second takes about 1.33 s after the 0.25 s delay.
					currentScale += pelsara_Time.deltaTimeRealTime * scaleRateOff;
					currentScale = currentScale > endingScale ? endingScale : currentScale;
					blindersPanelTransform.localScale = new Vector3(currentScale, currentScale, currentScale);
					if (currentScale >= endingScale)
					{
						// Once full, the panel hides and restores the fast rate for the next
						// shrink.
						blindersPanel.SetActive(false);
						currentScaleRate = scaleRateOn;
					}
				}
				else
				{
					currentScaleRate = scaleRateOff;
					secondsBeforeReducing -= pelsara_Time.deltaTimeRealTime;
				}
			}
		}

		private void OnDisable()
		{
			if (pelsara_Main_Game.instance != null)
			{
				pelsara_Main_Game.instance.cbMainPlayerDied -= Disable_Blinders;
				pelsara_Main_Game.instance.cbMainPlayerRespawns -= Reset_Blinders;
				pelsara_Main_Game.instance.cb_SettingsLoaded -= Settings_Loaded;
			}
		}

		public void Disable_Blinders()
		{
			// With blindersEnabled false, LateUpdate ignores requests and only the grow-back
			// branch can run.
			blindersEnabled = false;
			blindersPanel.SetActive(false);
			targetScale = currentScale = endingScale;
			blindersPanelTransform.localScale = endingScaleVector;
			blindersPanel.SetActive(false);
		}

		public void Reset_Blinders()
		{
			blindersEnabled = true;
			// Drops any pending request so the panel doesn't reappear at once, and rearms the
			// delay.
			pelsara_Variables.needToSetNewScale = false;
			targetScale = currentScale = endingScale;
			blindersPanelTransform.localScale = endingScaleVector;
			blindersPanel.SetActive(false);
			secondsBeforeReducing = numSecondsBeforeReducing;
		}

		public void New_Blinder_Scale(float newScale, float blinderStrength)
		{
			// Requests are ignored when the vignette or VR mode is off, when newScale is 1 or
			// more, or when gameplay is inactive or paused.
			if ((!pelsara_Variables.vignetteActive) || (!pelsara_Variables.vrMode) || (newScale >= 1) || (!pelsara_Main_Game.isGamePlayActiveAndNotPaused))
				return;

			float localRange = blinderStrength * scaleRange;
			// Maps the clamped newScale into the range scaleRange minus localRange up to
			// scaleRange; with strength 0.4 and range 2.5, localRange is 1 and 0.5 maps to 2.
			newScale = scaleRange - localRange + (((newScale < 0) ? 0 : ((newScale > 1) ? 1 : newScale)) * localRange);

			newScale = newScale > endingScale ? endingScale : newScale;
			// Keeps the smallest scale requested.
			scaleToSet = (newScale < scaleToSet) ? newScale : scaleToSet;

			needToSetNewScale = true;
		}

		public void Settings_Loaded()
		{
			// Brings the enabled state in line with the vignette setting, and does nothing when
			// they already match.
			if ((!pelsara_Variables.vignetteActive) && (blindersEnabled))
			{
				Disable_Blinders();
				return;
			}
			else if ((pelsara_Variables.vignetteActive) && (!blindersEnabled))
			{
				Reset_Blinders();
				return;
			}
		}
	}
}
