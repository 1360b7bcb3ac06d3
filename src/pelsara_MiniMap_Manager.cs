using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton that owns every minimap blip. Entries in masterBlipList are only ever appended and
/// never removed, so an index returned by Add_Item_To_Map stays valid for the life of the manager.
/// </summary>
public class pelsara_MiniMap_Manager : MonoBehaviour
{
    //the singleton for this manager
    public static pelsara_MiniMap_Manager instance;

    //this will be used by the GameManager script
    public bool activeForScene = true;

    //determines how far from the edge of the map markes will stop at
    public float distanceToEdgeReductionFactor = 0.92f;

	//the global list of mapObjects
	private List<MapObject> masterBlipList = new List<MapObject>();

	//an object shown on the map
[System.Serializable]
public class MapObject
{
	//whether this is active on the map or not
	public bool active;
	
	//the blip on the map
	public Transform blipTransform;
	
	//the actual object we are attached to
	public Transform objFollowTransform;
	
	//force this object to be on the border of the map
	public bool hoverBorder;
	
	//material
	public byte iconID;
	/// <summary>
	/// On a newly spawned blip this comes from Renderer.material, which is a per-renderer instance,
	/// so colour and alpha changes affect only this blip and not the prefab asset.
	/// </summary>
	public Material objectMat;
	public Color blipColor;
	
	//the object's team, used for filtering out enemies on voting buildings
	public pelsara_Data_Team team;
	
	//local scale
	public float scale = 0.2f;
}



    //flag for whether the map should rotate or not
    [Header("Map Config")]
    public bool rotatingMap = false;
    
    //the map objects for the player (this one does not loop)
    public MapObject playerMapBlip;

    //exclusively shows whatever teams are specified in this list.  if there are no entries, this check is not used (for team game modes)
    public pelsara_Data_Team[] teamsToShow;

    //the reference to the minimap camera we want to move along with the players
    [Header("Map Camera")]
    public bool mapFollowsPlayer = true;
    /// <summary>
    /// A value of zero skips the lerp loop in Resize_Camera entirely, and the map snaps straight to
    /// the target size.
    /// </summary>
    public float timeTakenToResizeCamera = 0.5f;
    /// <summary>
    /// Lower bound enforced by Set_Map_Size; smaller requested sizes are raised to this value.
    /// </summary>
    public float minMapSize = 25f;

    //the blip prefabs
    [Header("Blips")]
    public GameObject[] blipPrefabs;

    //the transoform used to move ALL map blips on the map
    public Transform mapCamTransform;

    //camera component
    public Camera mapCamCamera;

    //flag to be set when map is zoomed in
    private bool isZoomed;

    //keep track of camera lerp value to resize
    private float cameraCurrentSize, cameraTargetSize;

    //calculate the distance to zoom camera
    private float resizeTimeReciprocal;

    //the distance to edge of the map
    private float distanceToEdge;
    /// <summary>
    /// Kept squared so LateUpdate can compare each blip's distance without a square root per blip
    /// per frame.
    /// </summary>
    private float distanceToEdgeSqr;

    //temp position
    private Vector3 pos;
    /// <summary>
    /// Only x and z are rewritten later, so the player blip stays 3 units below the map camera and
    /// other blips stay 5 units below it.
    /// </summary>
    private Vector3 mainPlayerPos;
    private Vector3 mapCameraPos;


    //the transform of the player about ot be split into multiplayer (initialized on start, since it won't be constant)
    private Transform mainPlayerTransform;

    //the transform for the players blip (for rotation)
    private Transform mainPlayerBlipTransform;

    //temp map object for spawning blips in
    private MapObject o;


    //a list of the teams that can be shown on the minimap for this voting block (starts as null for default)
    private pelsara_Data_Team[] newTeamList;

    //the running camera resize, if any
    private Coroutine resizeCoroutine;



    /// <summary>
    /// x stays at 90 and only z is rewritten. The same vector drives both the player icon and, when
    /// rotatingMap is on, the map camera itself.
    /// </summary>
    private Vector3 blipRotationAngle = new Vector3(90f, 0f, 0f);
    /// <summary>
    /// Only y is rewritten. Other blips take their target's heading with no tilt.
    /// </summary>
    private Vector3 blipRotationAngleFlat = Vector3.zero;
    private Quaternion iconRotation = Quaternion.Euler(90f, 0f, 0f);


    /////// AWAKE, START, ETC
    void Awake()
    {
        //set the singleton
        instance = this;

        //this will activate if a minimap is needed for the scene, and the camera is set
        if (!activeForScene || mapCamTransform == null)
        {
            // A component disabled inside Awake never gets Start or LateUpdate, but instance is
            // already set, so public calls can still reach it.
            this.enabled = false;
            return;
        }

        //set all the positions of the map items
        mapCameraPos = mapCamTransform.position;

        //set the players position
        mainPlayerPos = mapCameraPos;
        // Keeps the player blip 2 units closer to the camera along y than the other blips.
        mainPlayerPos.y -= 3.0f;

        //set all temp position
        pos = mapCameraPos;
        pos.y -= 5.0f;

        //set the camera sizes
        cameraCurrentSize = mapCamCamera.orthographicSize;
        // Target equal to current means no resize is pending.
        cameraTargetSize = cameraCurrentSize;

        //calculate the timing needed to lerp rather than constantly do a division
        resizeTimeReciprocal = 1.0f / timeTakenToResizeCamera;

        //calculate the edge of the map where the blips will hover around the edge of this circle
        distanceToEdge = mapCamCamera.orthographicSize * distanceToEdgeReductionFactor;
        // Example: orthographicSize 50 and factor 0.92 give a radius of 46, which is 2116 squared.
        distanceToEdgeSqr = distanceToEdge * distanceToEdge;
    }



    //start
    void Start()
    {
        //the map sets the player to be the main thing that the minimap follows

        //store player transform
        mainPlayerTransform = playerMapBlip.objFollowTransform;

        //store the main player blip list
        mainPlayerBlipTransform = playerMapBlip.blipTransform;


        //make sure team manager exists
        if (pelsara_Team_Manager.instance != null)
        {
            //add a callback to local team change - so we can add new available teams to the list of showable teams
            pelsara_Team_Manager.instance.cb_LocalPlayerTeamChange += Local_Player_Team_Changed;
        }

        //make sure all the map items are appropriately sized
        Set_Blip_Scales();
    }


    //ondestroy
    void OnDestroy()
    {
        //make sure team manager exists
        if (pelsara_Team_Manager.instance != null)
        {
            //remove the callback to local team change
            pelsara_Team_Manager.instance.cb_LocalPlayerTeamChange -= Local_Player_Team_Changed;
        }

        //clear the instance
        instance = null;
    }



    //late update
    void LateUpdate() 
    {
        // Without a player, blips still clamp around the camera's last cached position.
        if (mainPlayerTransform != null)
        {
            //update the players position
            mainPlayerPos.x = mainPlayerTransform.position.x;
            mainPlayerPos.z = mainPlayerTransform.position.z;
            mainPlayerBlipTransform.position = mainPlayerPos;

            //rotate the players icon
            blipRotationAngle.z = -mainPlayerTransform.rotation.eulerAngles.y;
            mainPlayerBlipTransform.eulerAngles = blipRotationAngle;

            //check if map follows player
            if (mapFollowsPlayer)
            {
                //setup live position of map
                mapCameraPos.x = mainPlayerTransform.position.x;
                mapCameraPos.z = mainPlayerTransform.position.z;
                mapCamTransform.position = mapCameraPos;
            }

            //check and update the origin of the map rotation vector if rotating map is enabled
            if(rotatingMap)
            {
                // Same angle as the player icon, so the map turns with the player's heading.
                blipRotationAngle.z = -mainPlayerTransform.rotation.eulerAngles.y;
                mapCamTransform.eulerAngles = blipRotationAngle;
            }
        }

        //temp variables
        int tempCounter;
        float dirMag, newX, newY;
        // Clamping is relative to the map camera, not the player, so it still works when
        // mapFollowsPlayer is off or after Set_Map_Camera_Position.
        float mapCameraPosX = mapCameraPos.x;
        float mapCameraPosZ = mapCameraPos.z;


        //all the individual map objects
        for (tempCounter = 0; tempCounter < masterBlipList.Count; tempCounter++)
        {
			//is this item active?
			if(masterBlipList[tempCounter].active)
			{
				//make sure the object still exists
				if(masterBlipList[tempCounter].objFollowTransform == null)
				{
					//no - turn it off
					masterBlipList[tempCounter].active = false;
					// The entry stays in the list and can be reused by Add_Item_To_Map for the
					// same icon ID.
					continue;
				}

				//set the icons new position to that of the map object's position
				pos.x = masterBlipList[tempCounter].objFollowTransform.position.x;
				pos.z = masterBlipList[tempCounter].objFollowTransform.position.z;

				//check if this should clamp at the edge
				newX = pos.x - mapCameraPosX;
				// This holds the world z offset, not y.
				newY = pos.z - mapCameraPosZ;
				
				//use magnitude equation
				dirMag = newX * newX + newY * newY;

				//check for clamp
				if(dirMag > distanceToEdgeSqr)
				{
					//turn dir mag back to draw distance
					dirMag = Mathf.Sqrt(dirMag);
							
					//normalize
					newX /= dirMag;
					// Example: an offset of (60, 80) has length 100, which is over 46, so it
					// normalises to (0.6, 0.8) and is placed 27.6 and 36.8 units from the camera.
					newY /= dirMag;

					//save position - DO NOT CLAMP ON THE Y
					pos.x = mapCameraPosX + newX * distanceToEdge;
					pos.z = mapCameraPosZ + newY * distanceToEdge;
				}

				//update the object on the map
				masterBlipList[tempCounter].blipTransform.position = pos;

				//make the objects icon face the right direction
				blipRotationAngleFlat.y = masterBlipList[tempCounter].objFollowTransform.rotation.eulerAngles.y;
				masterBlipList[tempCounter].blipTransform.eulerAngles = blipRotationAngleFlat;
			}
        }
    }



    //resize the camera for zooming (and appropriately size the icons)
    IEnumerator Resize_Camera()
    {
        //counter
        float timeRemaining = 0f;
        // Captured once, so a resize restarted midway lerps linearly from the current size rather
        // than from the original one.
        float startSize = cameraCurrentSize;

        // This counts elapsed gameplay time up from zero, so the lerp factor runs from 0 to just
        // under 1.
        while (timeRemaining < timeTakenToResizeCamera)
        {
            //lerp the camera size over the resize time
            cameraCurrentSize = Mathf.Lerp(startSize, cameraTargetSize, timeRemaining * resizeTimeReciprocal);

            //save the camera resize
            mapCamCamera.orthographicSize = cameraCurrentSize;

            //make sure all the map items are appropriately sized
            Set_Blip_Scales();


            //increment it
            timeRemaining += pelsara_Main_Game.deltaTimeGamePlay;

            yield return null;
        }


        //set the final size to the target size
        cameraCurrentSize = cameraTargetSize;
        // The loop exits before the factor reaches 1, so the exact target is applied here.
        mapCamCamera.orthographicSize = cameraCurrentSize;

        //make sure all the map items are appropriately sized
        Set_Blip_Scales();
    }


    //update the size of the icons on the minimap
    void Set_Blip_Scales()
    {
        int tempCounter;
        // Icons scale with the orthographic size so they keep the same on-screen size. Example:
        // size 50 with blip scale 0.2 gives a local scale of 10.
        Vector3 tempScale = cameraCurrentSize * Vector3.one;

        //keep the edge of the map in line with the current camera size
        distanceToEdge = cameraCurrentSize * distanceToEdgeReductionFactor;
        // Recomputed on every zoom step so the clamp radius follows the visible area.
        distanceToEdgeSqr = distanceToEdge * distanceToEdge;


        //player map blip
        playerMapBlip.blipTransform.localScale = playerMapBlip.scale * tempScale;


        //go through map blip list
        for (tempCounter = 0; tempCounter < masterBlipList.Count; tempCounter++)
        {
            // Inactive pooled entries are rescaled too, so a reused blip is already the right
            // size.
            masterBlipList[tempCounter].blipTransform.localScale = masterBlipList[tempCounter].scale * tempScale;
        }
    }





    //////// UTILITIES



    //add a blip to the map spawning an icon where an object is
    public int Add_Item_To_Map(byte ID, Transform positionTransform, bool hoverOnBorder = false, pelsara_Data_Team objectTeam = null)
    {
		//chek if we should do anything
		bool iconFound = false;
		int index;
		// -1 means the blip was filtered out by team. It is not a valid index for
		// Remove_Item_From_Map or the other index-based calls.
		int locIndex = -1;
		// A null team or an empty teamsToShow list bypasses the filter.
		if (objectTeam != null && teamsToShow.Length > 0)
		{
			//yup, there are restrictions on showing only certain teams' blips on the map
			
			//go through all the teams' that can be shown on the map
			for (index = 0; index < teamsToShow.Length; index++)
			{
				//is this the team
				if (teamsToShow[index] == objectTeam)
				{
					//yep
					iconFound = true;
					break;
				}
			}
			
			//did we find the icon?
			if (!iconFound)
			{
				//we did not, exit
				return -1;
			}
			else
			{
				//found - reset it
				iconFound = false;
			}
		}


		//is it active?
		if(masterBlipList.Count > 0)
		{
			//go through all blips in the list
			for (index = 0; index < masterBlipList.Count; index++)
			{
				//check its currently available
				if (!masterBlipList[index].active)
				{
					//check it's the same time
					if (masterBlipList[index].iconID == ID)
					{
						//found
						o = masterBlipList[index];
						// Reuses an inactive entry with the same icon ID. Its colour is reset from
						// the prefab, which drops any alpha set earlier through Update_Blip_Alpha.
						o.blipTransform.gameObject.SetActive(true);
						o.team = objectTeam;
						o.blipColor = blipPrefabs[ID].GetComponentInChildren<Renderer>(true).sharedMaterial.color;
						o.objectMat.color = o.blipColor;

						//save index and exit the loop
						locIndex = index;
						iconFound = true;
						break;
					}
				}
			}
		}


		//did we find the icon?
		if(!iconFound)
		{
			//no - spawn
			o = new MapObject();
			
			//instantiate the object
			o.blipTransform = Instantiate(blipPrefabs[ID], positionTransform.position, iconRotation).transform;
			// The new entry's index is the list count before the add.
			o.iconID = ID;

			//reset the color
			o.team = objectTeam;
			o.objectMat = o.blipTransform.gameObject.GetComponentInChildren<Renderer>().material;
			o.blipColor = o.objectMat.color;
			
			//set the index
			locIndex = masterBlipList.Count;
			
			//add to list
			masterBlipList.Add(o);
		}
		
		
		//setup the icon
		o.objFollowTransform = positionTransform;
		
		//activate and update
		o.hoverBorder = hoverOnBorder;
		o.active = true;
        // Sized now so a blip added mid-zoom matches the others. This is the same formula as
        // Set_Blip_Scales.
        o.blipTransform.localScale = o.scale * cameraCurrentSize * Vector3.one;

        //return the index in the master list for removal later
        return locIndex;
    }



    //remove an icon from the map
    public void Remove_Item_From_Map(int index)
    {
        //turn off the icon
        if (masterBlipList[index].blipTransform != null)
        {
            // The entry is only deactivated, never removed, so every other index stays valid.
            masterBlipList[index].blipTransform.gameObject.SetActive(false);
        }

        //turn off the map object
        masterBlipList[index].active = false;
    }



    //update the transform of an icon on the map
    public void Update_Blip_Target(int index, Transform target)
    {
        //update the transform
        masterBlipList[index].objFollowTransform = target;
    }


    //update the alpha of the blip to a new value (0 - 1)
    public void Update_Blip_Alpha(int index, float newAlpha)
    {
        //update the alpha
        masterBlipList[index].blipColor.a = newAlpha;

        //set all the materials
        masterBlipList[index].objectMat.color = masterBlipList[index].blipColor;
    }



    /// SET MAIN PLAYER TRANSFORM

    //update the transform of an icon on the map
    public void Set_Main_Player(Transform mainPlayer)
    {
        //update the transform (blip)
        playerMapBlip.objFollowTransform = mainPlayer;

        //update the transform (map camera)
        mainPlayerTransform = mainPlayer;
    }



    //resize the map
    public void Set_Map_Size(float size)
    {
		//check the size
		size = size < minMapSize? minMapSize : size;
		
        //set the resize target
        cameraTargetSize = size;

        //stop the coroutine if its running
        if (resizeCoroutine != null)
        {
            // The replacement resize starts from whatever size the stopped one had reached.
            StopCoroutine(resizeCoroutine);
        }

        //start the coroutine
        resizeCoroutine = StartCoroutine(Resize_Camera());
    }



    //turn teh minimap on or off
    public void Set_Minimap_Status(bool isActive)
    {
        //turn camera on or off to toggle the whole thing
        mapCamCamera.enabled = isActive;
    }



    //add a team to be shown on the mini map (only appropriate for games modes with multiple teams that are relevant see each other) - need to explicitly add any new team in the master list!
    public void Add_Team_To_Allowed_List(pelsara_Data_Team teamToAdd)
    {
        //check to see if this team has already been addeds
        if (teamsToShow != null)
        {
            //loop through already added teams -  exit if this team has already been added
            for (byte i = 0; i < teamsToShow.Length; i++)
            {
                if (teamsToShow[i] == teamToAdd)
                {
                    // A duplicate exits before the filtering pass, so nothing is hidden.
                    return;
                }
            }

            //allocate a new temo group for the visible team list
            newTeamList = new pelsara_Data_Team[teamsToShow.Length + 1];

            //fill the new team list with all the previous entries
            for (byte i = 0; i < teamsToShow.Length; i++)
            {
                // The grown array replaces teamsToShow, so later Add_Item_To_Map calls accept the
                // new team.
                newTeamList[i] = teamsToShow[i];
            }

            //add the new entry
            newTeamList[teamsToShow.Length] = teamToAdd;

			//new
			teamsToShow = newTeamList;
        }
        else
        {
            //allocate for one item
            teamsToShow = new pelsara_Data_Team[1];

            //set the team as the only value
            teamsToShow[0] = teamToAdd;
        }

        //bool for team match
        bool isTeam;
        // This pass only hides blips and never restores ones hidden earlier. Blips with no team
        // are untouched. When the list was previously empty, the first added team turns filtering
        // on and hides every other team's blips.
        int otherIndex;

        //we need to spawn any respawned icons {check all the map items - make sure they team is currently showable on the minimap, delete all icons previously spawned that don't match}
        for (otherIndex = 0; otherIndex < masterBlipList.Count; otherIndex++)
        {
            //only check ones that are active on the map
            if (masterBlipList[otherIndex].active && masterBlipList[otherIndex].team != null)
            {
                //set the cehcck value
                isTeam = false;

                //loop through the team list which is updated
                for (ushort z = 0; z < teamsToShow.Length; z++)
                {
                    //check
                    if (teamsToShow[z] == masterBlipList[otherIndex].team)
                    {
                        //match
                        isTeam = true;
                        break;
                    }
                }

                //did we find the team?
                if (!isTeam)
                {
                    //remove it
                    Remove_Item_From_Map(otherIndex);
                }
            }
        }
	}



    //callback for local player team change - auto 
    public void Local_Player_Team_Changed()
    {
        //set the team to show any new blips on
        Add_Team_To_Allowed_List(pelsara_Team_Manager.instance.availableTeams[GameManager.instance.localPlayerTeamID]);
    }

    //set the map camera position to the specified position and rotate it to the given angle (used for minimap placeholders)
    public void Set_Map_Camera_Position(Vector3 newPos, float rotAngle)
    {
        //set it
        mapCameraPos.x = newPos.x;
        // Only x and z change, so the camera keeps its height. If mapFollowsPlayer is on and a
        // player is set, LateUpdate overwrites this on the next frame.
        mapCameraPos.z = newPos.z;
        mapCamTransform.position = mapCameraPos;

        //rotate it
        if (rotatingMap)
        {
            //set it
            blipRotationAngle.z = -rotAngle;
            mapCamTransform.eulerAngles = blipRotationAngle;
        }
    }
}
