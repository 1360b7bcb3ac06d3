/*
 * Drives the local copy of another player's plane in a Photon multiplayer match. Awake and Start
 * set up the propeller blur, weapons in remote mode, a team-change subscription and a minimap
 * blip, and OnDestroy undoes the subscription and the blip. Each frame spins the propellers and
 * passes the camera distance to the weapons, while FixedUpdate keeps the last two positions for a
 * death velocity. Photon RPCs switch firing on and off and report death or removal. Hit damage is
 * batched and shown through a round-robin set of point panels by a quarter-second coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using MelriVia;

public class pelsara_MP_Remote_Plane : MonoBehaviour
{

    public Unity_AeroplanePropellerAnimator[] props;

    public GameObject mainPlaneGameObject;
	public GameObject explosionPrefab;

	public pelsara_Effect_Exploding_Model effectExplodingModel;

	[SerializeField] private Texture2D[] m_PropellorBlurTextures;           // The different blur textures to be used, for different levels of blur.
	[SerializeField] private Transform m_PropellorBlur;                     // The transform of the propellor blur plane.
	[SerializeField] private Transform m_PropellorBlur2;                    // The transform of the propellor blur plane.
	[SerializeField] private Transform m_PropellorModel;                    // The transform of the propellor model.
	[SerializeField] private Transform m_PropellorModel2;                   // The transform of the second propellor model - if the plane has more than 1.
    [SerializeField] private float axisRotateX = 1.0f;					    // this is set in the plane prefab.
	[SerializeField] private float axisRotateY;								// this is set in the plane prefab.
	[SerializeField] private float axisRotateZ;								// this is set in the plane prefab.
    /// <summary>
    /// Read only in Awake, where it is multiplied by 60 into rpmFactor.
    /// </summary>
    public float rpms = 200.0f;

    public Transform mainTransform;
	public Transform rearGunnerAimingTransform;

    public MelriVia.pelsara_Weapon[] planeWeapons;

    public MelriVia.pelsara_Weapon rearGunner;

    public pelsara_InGame_Panel_Nametag nameTagScript;
    public pelsara_InGame_Panel_Points[] pointsPanel;
    public pelsara_EMP_Blast empScript;

    public int miniMapBlipIndexEnemy = 5;
    public int miniMapBlipIndexAlly = 6;
    


    /// <summary>
    /// -1 until Setup runs; Local_Player_Team_Change skips the name tag while it is -1.
    /// </summary>
    private int remotePlayerIndex = -1;
    /// <summary>
    /// Minimap handle from Add_Item_To_Map; -1 means OnDestroy has nothing to remove.
    /// </summary>
    private int miniMapIconIndex = -1;
    private int miniMapBlipIndex = 1;

    private bool rearGunnerTargetingLocalPlayer;

    

    /// <summary>
    /// Set by Show_Hit_Points and cleared by Collect_Damage_Points once a panel has shown
    /// pointsToShow.
    /// </summary>
    bool needToShowPoints;

    /// <summary>
    /// Next points panel to try; it wraps to 0 after the last panel.
    /// </summary>
    int hitPanelIndex;
    int pointsToShow;
	
	

	float rpmFactor;


    public Renderer rearGunnerMesh;

    public Collider mainCollider;

	/// <summary>
	/// Squared distance from this plane to the current camera, copied to every weapon each frame.
	/// </summary>
	float distanceToCameraSqr;

	Renderer m_PropellorBlurRenderer;
	Renderer m_PropellorBlurRenderer2;

    /// <summary>
    /// Positions from the last two FixedUpdate calls, used for the velocity passed to the exploding
    /// model on death.
    /// </summary>
    Vector3 lastPosition;
    Vector3 currentPosition;
    

    void Awake ()
	{
		rpmFactor = rpms * 60.0f;

		m_PropellorBlurRenderer = m_PropellorBlur.GetComponentInChildren<Renderer>();
		// Uses the third blur texture, so m_PropellorBlurTextures needs at least three entries;
		// m_PropellorBlur is required, while the second blur is optional.
		m_PropellorBlurRenderer.material.mainTexture = m_PropellorBlurTextures[2];

		if (m_PropellorBlur2 != null)
		{
			m_PropellorBlurRenderer2 = m_PropellorBlur2.GetComponentInChildren<Renderer>();
			m_PropellorBlurRenderer2.material.mainTexture = m_PropellorBlurTextures[2];
		}

		for (int i = 0; i < planeWeapons.Length; i++) {
            planeWeapons[i].Set_Remote_Player_Status(true, 0, 0, 0);
        }

        if (rearGunner != null) {
            rearGunner.Set_Remote_Player_Status(true, 0, 0, 0);
        }

		// Both start equal, so the death velocity is zero until a FixedUpdate records a new
		// position.
		lastPosition = mainTransform.position;
		currentPosition = lastPosition;

        // Needs pelsara_Team_Manager.instance to exist during Awake; OnDestroy removes the same
        // handler.
        pelsara_Team_Manager.instance.cb_LocalPlayerTeamChange += Local_Player_Team_Change;

    }



    void Start ()
    {

        if (nameTagScript != null)
        {

            nameTagScript.Show_Panel();
        }

        // FreeForAll and unrecognised match types use the enemy blip; AttackAndDefend,
        // TeamDeathMatch and RaceAgainstTheClock use the ally blip, by default 5 and 6.
        pelsara_Data_Online_Game.Online_Game_Type  gType = pelsara_MP_Gameplay.currentGameType.typeOfMatch;

        if (gType == pelsara_Data_Online_Game.Online_Game_Type.FreeForAll)
        {

            miniMapBlipIndex = miniMapBlipIndexEnemy;
        }
        else if (gType == pelsara_Data_Online_Game.Online_Game_Type.AttackAndDefend)
        {

            miniMapBlipIndex = miniMapBlipIndexAlly;

        }
        else if (gType == pelsara_Data_Online_Game.Online_Game_Type.TeamDeathMatch || gType == pelsara_Data_Online_Game.Online_Game_Type.RaceAgainstTheClock)
        {

            miniMapBlipIndex = miniMapBlipIndexAlly;

        }
        else
        {
            miniMapBlipIndex = miniMapBlipIndexEnemy;

        }

        // The blip index is cast to byte; the returned handle is kept for removal in OnDestroy.
        miniMapIconIndex = pelsara_MiniMap_Manager.instance.Add_Item_To_Map((byte) miniMapBlipIndex, mainTransform, false);


        StartCoroutine(Collect_Damage_Points());


    }


    void OnDestroy()
    {

        pelsara_Team_Manager.instance.cb_LocalPlayerTeamChange -= Local_Player_Team_Change;

        // Removes the blip only if one was added and the manager still exists, then resets the
        // handle so it cannot be removed twice.
        if (miniMapIconIndex > -1 && pelsara_MiniMap_Manager.instance != null)
        {
            pelsara_MiniMap_Manager.instance.Remove_Item_From_Map(miniMapIconIndex);
            miniMapIconIndex = -1;
        }
        
        StopCoroutine(Collect_Damage_Points());

    }




    void Update ()
	{
		// rpmFactor is rpms times 60: with 200 that is 12000, so a gameplay delta of 0.02 turns
		// the propeller 240 degrees, scaled by each axis factor.
		float rotation = rpmFactor * pelsara_Main_Game.deltaTimeGamePlay;

		m_PropellorModel.Rotate (axisRotateX * rotation, axisRotateY * rotation, axisRotateZ * rotation);

		if (m_PropellorModel2 != null)
		{
			m_PropellorModel2.Rotate (axisRotateX * rotation, axisRotateY * rotation, axisRotateZ * rotation);
		}


        if (pelsara_Camera_Controller.currentCameraTransform != null )
        {
            distanceToCameraSqr = Vector3.SqrMagnitude(mainTransform.position - pelsara_Camera_Controller.currentCameraTransform.position);

        } else {

            distanceToCameraSqr = pelsara_Main_Game.infinity;
        }

			

         for (int i = 0; i < planeWeapons.Length; i++)
            {

            planeWeapons[i].distanceToCameraSqr = distanceToCameraSqr;

			

        } 

        

        //default to not being targeted

        rearGunnerTargetingLocalPlayer = false;

    }

    private void FixedUpdate()
    {
        lastPosition = currentPosition;
        currentPosition = mainTransform.position;

    }

    



    IEnumerator Collect_Damage_Points()
    {

        // Runs for the life of the object, and on each pass tries to hand the accumulated points
        // to a free panel.
        while (true)
        {

            if (needToShowPoints)
            {

                // Tries at most one full round of panels, starting at hitPanelIndex, and treats a
                // panel whose mainText is enabled as busy. For example, with three panels, panel 2
                // busy and panel 0 free, the points go to panel 0 and the index moves to 1.
                for (int i = 0; i < pointsPanel.Length; i++)
                {

                    if (!pointsPanel[hitPanelIndex].mainText.enabled)
                    {

                        pointsPanel[hitPanelIndex].Show_Points(pointsToShow);

                        hitPanelIndex = (++hitPanelIndex < pointsPanel.Length ? hitPanelIndex : 0);
                        pointsToShow = 0;
                        needToShowPoints = false;
                        break;
                    }

                    hitPanelIndex = (++hitPanelIndex < pointsPanel.Length ? hitPanelIndex : 0);
                }




            }

           // If every panel was busy, needToShowPoints stays set and the total carries over to the
           // next pass.
           yield return pelsara_Main_Game.waitForQuarterSecond;



        }

        

    }


    public void Setup(int playerIndex, bool isChampion = false)
    {

      

        // playerIndex must be valid in onlinePlayers; it is stored so that team changes can
        // recolour the tag later.
        int playerTeam = pelsara_MP_Networked_Player.onlinePlayers[playerIndex].team;

        remotePlayerIndex = playerIndex;

        if (nameTagScript != null)
        {

            // The tag shows as an ally only when the player shares the local player's team and
            // that team is not the free-for-all team.
            nameTagScript.Setup(playerTeam == pelsara_MP_Networked_Player.localPlayerTeamID && playerTeam != pelsara_Variables.teamFFA,
                                pelsara_MP_Networked_Player.onlinePlayers[playerIndex].playerName,
                                pelsara_Manager_Hardware_Platforms.instance.Set_Sprite_For_Platform(pelsara_MP_Networked_Player.onlinePlayers[playerIndex].hardwarePlatformIndex, pelsara_Manager_Hardware_Platforms.platform_button.platformScoreboard),
                                pelsara_MP_Networked_Player.onlinePlayers[playerIndex].rank,
                                isChampion);
        }
    }

    public void Local_Player_Team_Change()
    {

        if (nameTagScript != null && remotePlayerIndex > -1)
        {
            int playerTeam = pelsara_MP_Networked_Player.onlinePlayers[remotePlayerIndex].team;

            // Applies the same ally rule as Setup, re-evaluated whenever the local player's team
            // changes.
            nameTagScript.Update_Team_Color(playerTeam == pelsara_MP_Networked_Player.localPlayerTeamID && playerTeam != pelsara_Variables.teamFFA);


        }
    }


    public void Set_Crown_Status(bool isVisible)
    {

        if (nameTagScript != null)
        {
            nameTagScript.Set_Special_Icon_Status(isVisible);
            
        }


    }

    

    // public for VEHICLE
    public void Show_Hit_Points(pelsara_Variables.Damage_Type damageType, float damage, int damageInstrumentIndex) {

        // Only flags and accumulates the points; the coroutine displays them on its next pass.
        needToShowPoints = true;

        // Each hit is truncated before adding, so two 2.7 hits show 4 while damageDone gains 5.4.
        pointsToShow += (int) damage;

        // Add local player damage points stat
        pelsara_RCAC_MP.instance.damageDone += damage;

    }




    public void Initiate_EMP_Blast(int onlineIndexOfThisPlane)
    {

        if (empScript != null)
        {
            empScript.EMP_Blast(true, onlineIndexOfThisPlane);

        }

    }



    public void Set_Rear_Gunner_Status(bool isActive) {

        rearGunner.Receive_Player_Firing_Status(false);
        rearGunner.enabled = isActive;

        // turn off once player dies
        rearGunnerMesh.enabled = isActive;
        // Deactivating clears the targeting flag; activating keeps its current value.
        rearGunnerTargetingLocalPlayer = isActive ? rearGunnerTargetingLocalPlayer : false;


    }

    public void Set_Rear_Gunner_Target(int onlineIndex) {

        // True only when the gunner's target online index is the local player's; Update resets it
        // to false every frame.
        rearGunnerTargetingLocalPlayer = (onlineIndex == pelsara_MP_Networked_Player.localPlayerOnlineIndex);
        
    }

    /// <summary>
    /// PunRPC methods are invoked through Photon when the sending client issues the matching RPC;
    /// senderInfo identifies that client.
    /// </summary>
    [PunRPC]
    public void rpc_Receive_MSG_Starting_To_Shoot(PhotonMessageInfo senderInfo){

        for (int i = 0; i < planeWeapons.Length; i++)
        {
            planeWeapons[i].Receive_Player_Firing_Status(true);

        }

    }



    [PunRPC]
    public void rpc_Receive_MSG_Stopping_Fire(PhotonMessageInfo senderInfo)
    {

        for (int i = 0; i < planeWeapons.Length; i++)
        {
            planeWeapons[i].Receive_Player_Firing_Status(false);

        }

    }

    [PunRPC]
    public void rpc_Receive_MSG_RearGunner_Starting_To_Shoot(PhotonMessageInfo senderInfo)
    {


        rearGunner.Receive_Player_Firing_Status(true);


    }



    [PunRPC]
    public void rpc_Receive_MSG_RearGunner_Stopping_Fire(PhotonMessageInfo senderInfo)
    {

        rearGunner.Receive_Player_Firing_Status(false);

    }







	[PunRPC]
    public void rpc_Receive_Player_Death (PhotonMessageInfo senderInfo)
    {

        GameManager.instance.Play_Crash_Sound_At_Position(this.gameObject.transform.position);

        if (effectExplodingModel != null)
        {

			// The velocity is the last fixed-step displacement scaled by
			// pelsara_Time.invfixedDeltaTimeGamePlay; for example, a 0.4-unit step with a factor
			// of 50 gives length 20.
			effectExplodingModel.Explode((currentPosition - lastPosition) * pelsara_Time.invfixedDeltaTimeGamePlay);
		}

        if (pelsara_RCAC_MP.instance != null)
        {
            pelsara_RCAC_MP.instance.Add_New_Explosion(this.mainTransform.position);
        }



        if (nameTagScript != null)
        {

            nameTagScript.Hide_Panel();
        }


        // Passes the sender's Photon actor number to pelsara_RCAC_MP, as the destroyed RPC below
        // also does; only death adds the crash sound, the explosion and the exploding model.
        pelsara_RCAC_MP.instance.On_Remote_Player_Prefab_Destroyed(senderInfo.Sender.ActorNumber); 


    }

    [PunRPC]
    public void rpc_Receive_Player_Prefab_Destroyed(PhotonMessageInfo senderInfo)
    {



        pelsara_RCAC_MP.instance.On_Remote_Player_Prefab_Destroyed(senderInfo.Sender.ActorNumber);

        if (nameTagScript != null)
        {

            nameTagScript.Hide_Panel();
        }



    }

}
