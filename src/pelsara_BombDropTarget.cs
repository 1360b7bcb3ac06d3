using UnityEngine;

public class pelsara_BombDropTarget : MonoBehaviour
{
    public byte miniMapBlipIndex;
    public int points = 100;
    public float bullsEyeRaidus = 0.235f;
    public float targetRadius = 0.6f;

    public GameObject shatteredTargetPrefab;
    public pelsara_BombDropShatteredTarget shatterScript;
    public MeshRenderer[] objectsToFade;
    public Collider mainCollider;
    public AudioSource mainAudioSource;
    public Renderer[] renderers;
    public Transform mainTransform;
    [System.NonSerialized]
    public bool isVisible = true;

    private byte numRenders;
    private int miniMapIconIndex = -1;
    private float bullsEyePercentage, invTargetRadius;
    private GameObject audioObj, shatteredTarget;
    private Rigidbody[] shatteredTargetChildren;

    void Awake()
    {
        numRenders = (byte) renderers.Length;

        invTargetRadius = 1f / targetRadius;
        bullsEyePercentage = bullsEyeRaidus * invTargetRadius;
    }

    //takes the world position of the position at which the bomb actually impacted the target
    public void Hit_By_Player_Bomb(Vector3 position, float spawnHeight, float explosionForce)
    {
        float hitPercent, hitFactor;
        int mult;
        Vector3 currentPos = mainTransform.InverseTransformPoint(position.x, position.y, position.z);
        spawnHeight -= mainTransform.position.y;
        if (spawnHeight >= 25f)
        {
            GameManager.Award_Earned(pelsara_GlobalVariables.controllingPlayerIndex, 17);
        }

        hitPercent = Mathf.Sqrt(currentPos.x * currentPos.x + currentPos.z * currentPos.z) * invTargetRadius;
        hitPercent = hitPercent <= 1f ? hitPercent : 1f;
        if (hitPercent <= bullsEyePercentage)
        {
            //Bullseye!
            GameManager.Award_Earned(pelsara_GlobalVariables.controllingPlayerIndex, 14);
        }
        hitFactor = Mathf.Abs(1f - hitPercent * .75f);
        int hitPoints = Mathf.FloorToInt(points * hitFactor);

        mult = pelsara_BombDropModeController.Multiplier(spawnHeight);
        pelsara_BombDropModeController.points += hitPoints * mult;
        pelsara_BombDropModeController.targetHits++;

        if (pelsara_BombDropModeController.instance.mainText != null)
        {
            pelsara_BombDropModeController.instance.textGameObject.transform.position = mainTransform.position;
            pelsara_BombDropModeController.instance.textGameObject.transform.rotation = Camera.main.transform.rotation;
            pelsara_BombDropModeController.instance.mainText.text = Mathf.FloorToInt(points * hitFactor).ToString();
            pelsara_BombDropModeController.instance.mainText.enabled = true;
            pelsara_BombDropModeController.instance.textScript.enabled = true;
        }

        Shatter(mainTransform.position, explosionForce);
    }

    /// <summary>
    /// Hides the main target and shows the shattered target, applying the explosion force at the point of impact.
    /// </summary>
    /// <param name="pointOfImpact">The world position at which the explosion force is applied.</param>
    public void Shatter(Vector3 pointOfImpact, float force, float destroyDelay = 10f)
    {
        mainCollider.enabled = false;

        shatterScript.Show_Shattered_Target(force, pointOfImpact, destroyDelay);

        mainAudioSource.Play();
        for (byte i = 0; i < numRenders; ++i)
            renderers[i].enabled = false;
        isVisible = false;

        //take it off the map...
        if (miniMapIconIndex > -1)
        {
            pelsara_MiniMap_Manager.instance.Remove_Item_From_Map(miniMapIconIndex);
            miniMapIconIndex = -1;
        }
    }

    /// <summary>
    /// Resets the shattered target to its startin position and re-enabls the main target at the given position/rotation.
    /// </summary>
    /// <param name="position">The world position at which the target will be set.</param>
    /// <param name="rotation">The world rotation the target will be set to.</param>
    public void Show_Target(Vector3 position, Quaternion rotation)
    {
        isVisible = true;
        mainCollider.enabled = true;
        mainTransform.position = position;
        mainTransform.rotation = rotation;

        for (byte i = 0; i < numRenders; ++i)
            renderers[i].enabled = true;

        //make sure the shattered target stays hidden until it is needed...
        shatterScript.Reset_Target();

        //add it to the map...
        miniMapIconIndex = pelsara_MiniMap_Manager.instance.Add_Item_To_Map(miniMapBlipIndex, mainTransform);
    }

    public void Hide_Target()
    {
        isVisible = false;
        mainCollider.enabled = false;
        for (byte i = 0; i < numRenders; ++i)
            renderers[i].enabled = false;

        //after target has cleared out...
        shatterScript.Reset_Target();

        if (miniMapIconIndex > -1)
        {
            pelsara_MiniMap_Manager.instance.Remove_Item_From_Map(miniMapIconIndex);
            miniMapIconIndex = -1;
        }
    }
}
