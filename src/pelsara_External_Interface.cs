/*
 * Defines overridable start, update, reset and word-check hooks with empty defaults:
 * action_IsValid accepts any word, and the async check only stores returnFunction in
 * event_Check_Complete without calling it.
 */
using UnityEngine;
using MelriVia;

public class pelsara_External_Interface : MonoBehaviour
{

    public delegate void CB_Check_Complete(bool isValid);

    public  CB_Check_Complete    event_Check_Complete;

    

    public virtual void pelsara_Start()
    {

    }

    public virtual void pelsara_Update()
    {

    }

    public virtual void pelsara_LateUpdate()
    {

    }

    public virtual void action_Reset()
    {

    }

    public virtual bool action_IsValid(string word)
    {
        return true;
    }

    public virtual void action_IsValid_Async(string word, CB_Check_Complete returnFunction)
    {

        this.event_Check_Complete = returnFunction;

      
    }


}
