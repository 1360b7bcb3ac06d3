/*
 * Base window type whose Window_Now_Covered hook does nothing unless overridden.
 */
using UnityEngine;

public class pelsara_Window : MonoBehaviour
{
	public virtual void Window_Now_Covered()
	{
	
	}
}
