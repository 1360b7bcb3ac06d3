/*
 * Makes a UI button respond to mouse hover and to gamepad or VR input: hovering selects it through
 * pelsara_UI, and while it is the EventSystem's selected object it scales its listed objects up,
 * fires its click on the select input and moves selection to its Up, Down, Left or Right neighbour
 * on D-pad input.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class pelsara_Button : MelriVia.pelsara_UI_Element, IPointerEnterHandler
{
	public bool blocksDpadWhenActive = true;

	/// <summary>
	/// Multiplier for the selected scale; 1.15 turns a local scale of (1, 1, 1) into (1.15, 1.15,
	/// 1.15).
	/// </summary>
	public float expandingPercent = 1.15f;

	public UnityEngine.UI.Button thisButon;
	public GameObject[] expandingObjects;

	public GameObject ButtonRootObject;

	private int numExpand;

	private Vector3[] oldScale;
	private Vector3[] newScale;

	private void Awake()
	{
		if (thisButon == null) thisButon = this.gameObject.GetComponent<UnityEngine.UI.Button>();

		// With no expanding objects numExpand stays 0, the scale arrays are never allocated and
		// Update's loops do nothing.
		if (expandingObjects != null) numExpand = expandingObjects.Length;

		if (numExpand > 0)
		{
			oldScale = new Vector3[numExpand];
			newScale = new Vector3[numExpand];

			for (int i = 0; i < numExpand; i++)
			{
				oldScale[i] = expandingObjects[i].transform.localScale;
				newScale[i] = oldScale[i] * expandingPercent;
			}
		}
	}

	public void OnPointerEnter(PointerEventData dataName)
	{
		Select_Button(this.gameObject);
	}

	private void Select_Button(GameObject newSelection)
	{
		if (pelsara_UI.instance != null) pelsara_UI.instance.Set_Selected_Button(newSelection);
	}

	protected override void Update()
	{
		// A button that is unselected, ignoring input or disabled goes back to its original scale
		// and handles no input.
		if ((EventSystem.current.currentSelectedGameObject != this.gameObject) || !respondToInput || disabled)
		{
			for (int i = 0; i < numExpand; i++)
			{
				expandingObjects[i].transform.localScale = oldScale[i];
			}

			return;
		}

		for (int i = 0; i < numExpand; i++)
		{
			expandingObjects[i].transform.localScale = newScale[i];
		}

		// Input is only handled when a controlling player index is set; after the D-pad checks,
		// that player's DPadNavigation flag is cleared whether or not selection moved, when
		// blocksDpadWhenActive is true.
		if (pelsara_GlobalVariables.controllingPlayerIndex > -1)
		{
			if (pelsara_GlobalVariables.controllerButtonAPressed || pelsara_GlobalVariables.inputVRSelectPressed)
			{
				// Clearing the shared flag stops the same press from also clicking another button.
				pelsara_GlobalVariables.controllerButtonAPressed = false;
				thisButon.onClick.Invoke();
				Play_Sound();
			}
			else
			{
				//test for DPad use
				if (pelsara_GlobalVariables.DPadNavigation[pelsara_GlobalVariables.controllingPlayerIndex])
				{
					//test for select new button
					if (pelsara_GlobalVariables.controllerUiElementUpPressed && (Up != null))
					{
						pelsara_GlobalVariables.controllerUiElementUpPressed = false;
						Select_Button(Up);
						// Parents that define pelsara_Button_Lost_Focus are told of the move; no
						// receiver is required.
						SendMessageUpwards("pelsara_Button_Lost_Focus", SendMessageOptions.DontRequireReceiver);
						Play_Sound();
					}
					else if (pelsara_GlobalVariables.controllerUiElementDownPressed && (Down != null))
					{
						pelsara_GlobalVariables.controllerUiElementDownPressed = false;
						Select_Button(Down);
						SendMessageUpwards("pelsara_Button_Lost_Focus", SendMessageOptions.DontRequireReceiver);
						Play_Sound();
					}
					else if ((pelsara_GlobalVariables.controllerDPadLeftPressed || pelsara_GlobalVariables.controllerUiElementLeftPressed) && (Left != null))
					{
						pelsara_GlobalVariables.controllerDPadLeftPressed = false;
						Select_Button(Left);
						SendMessageUpwards("pelsara_Button_Lost_Focus", SendMessageOptions.DontRequireReceiver);
						Play_Sound();
					}
					else if ((pelsara_GlobalVariables.controllerDPadRightPressed || pelsara_GlobalVariables.controllerUiElementRightPressed) && (Right != null))
					{
						pelsara_GlobalVariables.controllerDPadRightPressed = false;
						Select_Button(Right);
						SendMessageUpwards("pelsara_Button_Lost_Focus", SendMessageOptions.DontRequireReceiver);
						Play_Sound();
					}

					//block DPad
					if (blocksDpadWhenActive) pelsara_GlobalVariables.DPadNavigation[pelsara_GlobalVariables.controllingPlayerIndex] = false;
				}
			}
		}
	}

	protected override void Play_Sound()
	{
		pelsara_UI.instance.Play_Button_Sound();
	}
}
