using System;
using Crosstales.BWF;
using Crosstales.BWF.Filter;
using Crosstales.BWF.Manager;
using Crosstales.Common.Util;
using UnityEngine;

public class pelsara_int_BadWordFilter : pelsara_External_Interface
{
    public override void pelsara_Start()
    {
        base.pelsara_Start();

        Singleton<BadWordManager>.Instance.OnContainsComplete += Bad_Word_Search_Results;

    }

    private void OnDestroy()
    {

        Singleton<BadWordManager>.Instance.OnContainsComplete -= Bad_Word_Search_Results;

    }

    

    public override bool action_IsValid(string word)
    {

        return !Singleton<BadWordManager>.Instance.Contains(word);


    }

    public override void action_IsValid_Async(string word, CB_Check_Complete returnFunction)
    {

        this.event_Check_Complete = returnFunction;

        Singleton<BadWordManager>.Instance.ContainsAsync(word);
        
       
    }

    public void Bad_Word_Search_Results(string originalText, bool containsBadWords)
    {

        if (event_Check_Complete != null)
        {
            event_Check_Complete(!containsBadWords);

        }


    }
    


}
