/*
 * A collectible that, when a collider enters its trigger, plays its particles, reports itself to
 * pelsara_HiddenItemManager and hides.
 */
using UnityEngine;

public class pelsara_HiddenItem : MonoBehaviour
{
    
    
    public ParticleSystem foundParticles;
    public pelsara_HiddenItem thisScript;
    public Collider mainCollider;
    public Renderer[] mainRenderers;
    
    public AudioClip audioToPlay;


    private void Start()
    {
        foundParticles.Stop();
        foundParticles.Clear();
    }




    /// <summary>
    /// Any collider triggers this. Set_Status(false) then disables mainCollider, so no further
    /// entries occur until it is re-enabled.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        foundParticles.Play();
        pelsara_HiddenItemManager.instance.FoundHiddenItem(thisScript, audioToPlay);
        Set_Status(false);
    }




    public void Set_Status(bool isActive)
    {
        for (int i=0; i<mainRenderers.Length; i++)
        {
            mainRenderers[i].enabled = isActive;
        }
        mainCollider.enabled = isActive;
    }


}
