/*
 * Holds an event as an asset with int and float parameter arrays passed to cb_Main. Trigger marks
 * it pending and raises the static needToProcessSingularEvents flag so a later
 * Process_Singular_Event call runs it once, while Handle_Event_Instance runs it at once.
 */
using UnityEngine;
using static pelsara_Manager_Events;
using static GameManager;
using static pelsara_Data_Event;

public class pelsara_Data_Event : ScriptableObject
{
	public delegate void dg_Main(int[] integerList, float[] floatList);
	public dg_Main cb_Main;

	public int[] intParams;
	public float[] floatParams;

	private bool needToRun;

	public void Trigger()
	{
		needToRun = true;

		needToProcessSingularEvents = true;
	}

	public void Process_Singular_Event()
	{
		if (needToRun && cb_Main != null)
		{
			cb_Main(intParams, floatParams);
		}

		// Cleared even when cb_Main is null, so a trigger with no subscriber is dropped, not kept
		// for later.
		needToRun = false;
	}

	public void Handle_Event_Instance()
	{
		if (cb_Main != null)
		{
			cb_Main(intParams, floatParams);
		}
	}
}
