using UnityEngine;
using MelriVia;

public class pelsara_Manager_Player_Character : MonoBehaviour
{
    //the instance of this manager, sent in awake
    public static pelsara_Manager_Player_Character instance;

    //the list of characters
    public pelsara_Data_Player_Character[] characters;

    //number of characters we have
    private byte numCharacters;
	
	// Awake is called when the script instance is being loaded.
	void Awake ()
    {
        //set the singleton
        instance = this;
        numCharacters = (byte)characters.Length;
	}


    //grab the remote player prefab for a specified character
    public GameObject Get_Remote_Player_Prefab(byte characterID)
    {
        //loop through character list and find a character that matches the ID
        for (byte i = 0; i < numCharacters; i++)
        {
            //check if we found the character
            if (characters[i].uniqueID == characterID)
            {
                //return the players remote prefab
                return characters[i].remotePlayerPrefab;
            }
        }

        //no character found, return the default remote character
        //is it even set?
        if (numCharacters <= 0)
        {
            //no - return null
            return null;
        }
        else
        {
            //yes, if yes
            return characters[0].remotePlayerPrefab;
        }
    }



    //grab the local player prefab for a specified character
    public GameObject Get_Local_Player_Prefab(byte characterID)
    {
        //loop through character list and find a character that matches the ID
        for (byte i = 0; i < numCharacters; i++)
        {
            //check if we found the character
            if (characters[i].uniqueID == characterID)
            {
                //return the players local prefab
                return pelsara_Variables.vrMode? characters[i].localVrPlayerPrefab : characters[i].localPlayerPrefab;
            }
        }

        //no character found, return the default local character
        //is it even set?
        if (numCharacters <= 0)
        {
            //no - return null
            return null;
        }
        else
        {
            //yes, if yes
            return pelsara_Variables.vrMode ? characters[0].localVrPlayerPrefab : characters[0].localPlayerPrefab;
        }
    }


    //grab the arms mesh based off character ID
    public Mesh Get_Character_Arms_Mesh(byte characterID)
    {
        //loop through character list and find a character that matches the ID
        for (byte i = 0; i < numCharacters; i++)
        {
            //check if we found the character
            if (characters[i].uniqueID == characterID)
            {
                //return the mesh
                return characters[i].Arms;
            }
        }

        //no character found, return the default characters mesh
        //is it even set?
        if (numCharacters <= 0)
        {
            //no - return null
            return null;
        }
        else
        {
            //yes, if yes
            return characters[0].Arms;
        }
    }


    //grab the right arm mesh based off character ID
    public Mesh Get_Character_Right_Arm_Mesh(byte characterID)
    {
        //loop through character list and find a character that matches the ID
        for (byte i = 0; i < numCharacters; i++)
        {
            //check if we found the character
            if (characters[i].uniqueID == characterID)
            {
                //return the mesh
                return characters[i].RightArm;
            }
        }

        //no character found, return the default characters mesh
        //is it even set?
        if (numCharacters <= 0)
        {
            //no - return null
            return null;
        }
        else
        {
            //yes, if yes
            return characters[0].RightArm;
        }
    }


    //grab the materials the arms use
    public Material[] Get_Character_Arm_Mesh_Materials(byte characterID)
    {
        //loop through character list and find a character that matches the ID
        for (byte i = 0; i < numCharacters; i++)
        {
            //check if we found the character
            if (characters[i].uniqueID == characterID)
            {
                //return the materials
                return characters[i].armsMeshMaterials;
            }
        }

        //no character found, return the default characters materials
        //is it even set?
        if (numCharacters <= 0)
        {
            //no - return null
            return null;
        }
        else
        {
            //yes, if yes
            return characters[0].armsMeshMaterials;
        }
    }
	
}
