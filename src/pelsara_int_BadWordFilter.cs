/*
 * Checks words with the bad-word manager singleton, answering true for clean words. Async checks
 * park their callback under the word, then the manager's completion event, subscribed in
 * pelsara_Start, passes the result back, so pelsara_Start must run first.
 */
using System;
using System.Collections.Generic;
using Crosstales.BWF;
using Crosstales.BWF.Filter;
using Crosstales.BWF.Manager;
using Crosstales.Common.Util;
using UnityEngine;

public class pelsara_int_BadWordFilter : pelsara_External_Interface
{
    private readonly Dictionary<string, CB_Check_Complete> pendingChecks = new Dictionary<string, CB_Check_Complete>();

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

        string key = word ?? string.Empty;
        CB_Check_Complete existing;
        // Repeated requests for one word combine delegates, so one result calls every waiting
        // callback.
        if (pendingChecks.TryGetValue(key, out existing))
            pendingChecks[key] = existing + returnFunction;
        else
            pendingChecks[key] = returnFunction;

        Singleton<BadWordManager>.Instance.ContainsAsync(word);
        
       
    }

    public void Bad_Word_Search_Results(string originalText, bool containsBadWords)
    {

        // Null text maps to the empty key, matching how requests were stored.
        string key = originalText ?? string.Empty;
        CB_Check_Complete callback;
        if (pendingChecks.TryGetValue(key, out callback))
        {
            // Removed before invoking, so a second result for the same text is ignored.
            pendingChecks.Remove(key);
            if (callback != null)
                callback(!containsBadWords);

        }


    }
    


}
