using UnityEngine;
using MelriVia;


/// <summary>
/// Holds the scene references for one character model and copies them onto the remote or local
/// player components.
/// </summary>
public class pelsara_Player_Character : MonoBehaviour 
{
    //the character data applied to this character
    public pelsara_Data_Player_Character characterData;


    /// <summary>
    /// REMOTE
    /// </summary>
    [Header("pelsara_player_remote")]
    public Transform[] spineTransforms;                                           
    public Transform characterTransform; 
    public Transform mainBodyColliderTopTransform;                     
    public Renderer mainRenderer;
    public Collider[] playerColliders;



    //the goals - mirror transforms from the animator that the ragdoll will try to reach
    public Transform ikGoalHead;
    public Transform ikGoalRightHand;
    public Transform ikGoalLeftHand;
    public Transform ikGoalChest;
    

    

    /// <summary>
    /// EXPLOSION HANDLER
    /// </summary>
    [Space]
    [Header("pelsara_explosion_handler")]
     [Header("pelsara_ragdoll")]
    public Rigidbody mainImpactRigidBody;
    public Rigidbody[] playerRigidBodies;



    /// <summary>
    /// ANIMATOR
    /// </summary>
    [Space]
    [Header("pelsara_Animator_RemotePlayer")]
    public Collider colliderForCheckingVisibility;
    public Avatar playerAnimationAvatar;




    /// <summary>
    /// JOINT SYNC (PRIMARY)
    /// </summary>
    [Space]
    [Header("pelsara_Joint_Sync")]
    public Transform transformToFollowPrimary;
    public Transform transformToFollowSecondary;
    public Transform transformToFollowHead;



    /// <summary>
    /// DAMAGE FORWARDER
    /// </summary>
    [Space]
    [Header("Prefab Damage Forwarder")]
    public pelsara_Damage_Forwarder damageForwarder;




    //arrary to cache all the layers into
    Collider[] locColliders;



    /// <summary>
    /// VR SPECIFICS FOR FORWARDING GOALS FOR IK
    /// </summary>
    [Space]
    public Transform vrHeadTargetTransform;
    public Transform vrLeftHandTargetTransform;
    public Transform vrRightHandTargetTransform;



    /// <summary>
    /// VR STUFF
    /// </summary>
    /// in order of volumetric mats and then non volumetric mats (so they can be interchanged)
    [Space]
    public Material[] nonVrMaterials;    



    //setup the remote player components
    public void Setup_Remote_Player(pelsara_Player_Remote rp)
    {
        // A byte counter, so the combined collider count must stay below 256.
        byte colliderCounter = 0;

        rp.playerSpineTransforms = spineTransforms;
        rp.characterTransform = characterTransform;
        rp.mainBodyColliderTopPosition = mainBodyColliderTopTransform;
        rp.mainRenderer = mainRenderer;
        // characterData must be assigned; it is read here and in Set_Team.
        rp.playerGender = characterData.characterGender;

        //combine the collider lists to save them to player remote collider array
        locColliders = new Collider[(rp.playerColliders != null? rp.playerColliders.Length : 0) + playerColliders.Length];

        //save the existing player remote colliders
        if (rp.playerColliders != null)
        {
            // The counter carries over into the next loop, so this object's colliders are appended
            // after the existing ones.
            for (; colliderCounter < rp.playerColliders.Length; colliderCounter++)
            {
                locColliders[colliderCounter] = rp.playerColliders[colliderCounter];
            }
        }

        //save the local ones
        for(byte i = 0; i < playerColliders.Length; i++)
        {
            locColliders[colliderCounter] = playerColliders[i];
            colliderCounter++;
        }

        //save the collider list
        rp.playerColliders = locColliders;
    }



    //set the team colors
    public void Set_Team(byte teamNumber)
    {
        if (mainRenderer != null)
        {
            //loop through materials and grab the one that matches this teams ID
            byte numTeamMaterials = (byte)characterData.teamMaterials.Length;
            for (byte i = 0; i < numTeamMaterials; i++)
            {
                //check team ID
                if (pelsara_Team_Manager.instance.teams[teamNumber].id == characterData.teamMaterials[i].team.id)
                {
                    //set
                    mainRenderer.material = characterData.teamMaterials[i].teamMaterial;

                    //exit
                    return;
                }
            }
        }

        //no match?  just shrug to leave things default
    }



    /// <summary>
    /// SETUP LOCAL PLAYER
    /// </summary>
    public void Setup_Local_Player(pelsara_MainPlayer_Player mp, pelsara_Damage_1 damageScript)
    {
        //loop counter
        int counter = 0;

        //set the script
        damageForwarder.mainDamageHandler = damageScript;


        //save this character to the player's object
        mp.mainCharacterGameObject = characterTransform.gameObject;
        
        //combine the collider lists to save it to the player class
        if(mp.colliderListPlayer != null)
        {
            // Existing colliders come first and this object's colliders follow, with counter
            // shared across both loops.
            locColliders = new Collider[(mp.colliderListPlayer != null && mp.colliderListPlayer.collidersOnThisObject != null ? mp.colliderListPlayer.collidersOnThisObject.Length : 0) + playerColliders.Length];

             if (mp.colliderListPlayer != null && mp.colliderListPlayer.collidersOnThisObject != null)
             {
                 for(; counter < mp.colliderListPlayer.collidersOnThisObject.Length; counter++)
                 {
                     locColliders[counter] = mp.colliderListPlayer.collidersOnThisObject[counter];
                 }
             }

             //save the local ones
             for(int i = 0; i < playerColliders.Length; i++)
             {
                 // counter continues from the copied count, so nothing is overwritten.
                 locColliders[counter] = playerColliders[i];
                 counter++;
             }

             //save the collider list
             mp.colliderListPlayer.collidersOnThisObject = locColliders;
        }


        //if vr is not on, swap the materials
        if (!pelsara_Variables.vrMode)
        {
            //switch the materials
            mainRenderer.sharedMaterials = nonVrMaterials;
        }
    }

}
