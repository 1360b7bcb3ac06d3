using UnityEngine;

//this manages the adding/removing/activating/deactivating of players, including the AI players

public class pelsara_Manager_Player : MonoBehaviour
{

    //the instance of this manager, set in awke
    public static pelsara_Manager_Player instance;

    //the list of players
    [System.NonSerialized] public pelsara_Player[] allPlayers;

    //the index of the local player in the all players list
    [System.NonSerialized] public ushort localPlayerIndex;

    //the next available player index in the 'allPlayers' list
    private ushort nextPlayerIndex;

    //the currently spawned player
    private pelsara_Player currentPlayer;

    //the current game object
    private GameObject currentGO;

    //the var game object
    private GameObject varGo;

    


	// Awake is called when the script instance is being loaded.
	void Awake () 
    {
        //assign the singleton
        instance = this;

        //setup the player list
        allPlayers = new pelsara_Player[pelsara_GlobalVariables.MAX_PLAYERS_IN_GAMEPLAY];
	}


    //resets all the players, clearing players from the list
    public void Reset_Players()
    {
        for (byte i = 0; i < pelsara_GlobalVariables.MAX_PLAYERS_IN_GAMEPLAY; i++)
        {
            if (allPlayers[i] != null)
            {
                allPlayers[i].Remove_Player_From_Gameplay();
                allPlayers[i] = null;
            }
        }
        nextPlayerIndex = 0;
    }


    //remove a player from the game, taking them out and removing them from the player list
    public void Remove_Player(ushort playerIndex)
    {
        allPlayers[playerIndex].Remove_Player_From_Gameplay();
        allPlayers[playerIndex] = null;

        //set the next player index to this one - so it fills any holes, and we do not have to search the entire list each time
        nextPlayerIndex = allPlayers[nextPlayerIndex] == null ? nextPlayerIndex : playerIndex;
    }

    //add a player to the player list
    public void Add_Player(pelsara_Player newPlayer)
    {
        ushort tempCounter = 0;

        //we at this point do not check to see if this is a valid player (because player wait for this call at the end of their start funtions)


        while (tempCounter < pelsara_GlobalVariables.MAX_PLAYERS_IN_GAMEPLAY)
        {
            //add a player ion this spot!
            if (allPlayers[nextPlayerIndex] == null)
            {
                //add them to the list
                allPlayers[nextPlayerIndex] = newPlayer;

                //set their index
                newPlayer.indexInPlayerList = nextPlayerIndex;

                //exit! we found a spot
                return;
            }

            //incerment temp counter
            tempCounter++;

            //increment the next player in case they added a player or removed a player
			nextPlayerIndex = (ushort)(nextPlayerIndex + 1 >= pelsara_GlobalVariables.MAX_PLAYERS_IN_GAMEPLAY ? 0 : nextPlayerIndex + 1);
            
        }

        //no free slot - error!
        Debug.Log("Error: No Player Slot To Add Player");

    }




    /////// INSTNTIATIONS


    //instantiate a player
    public GameObject Instantiate_Player(GameObject prefab, GameObject mainCharacter, Vector3 position, Quaternion rotation)
    {
        //instantiate the player
        currentGO = Instantiate(prefab, position, rotation);

        //do we need to spawn a main player as a child
        if (mainCharacter != null)
        {
            //set the character
            varGo = Instantiate(mainCharacter, currentGO.transform);

            //set the position
            varGo.transform.localPosition = Vector3.zero;

            //set the rotation
            varGo.transform.localRotation = Quaternion.identity;

            //turn player off to cause this to be setup as a character
            currentGO.SetActive(false);
            currentGO.SetActive(true);
        }

        //grab the player component
        if ((currentPlayer = currentGO.GetComponent<pelsara_Player>()) != null)
        {
            //add player to player list
            Add_Player(currentPlayer);

            //start the player
            currentPlayer.pelsara_Start(mainCharacter != null ? varGo : null);
        }


        //return the player
        return currentGO;
    }

}
