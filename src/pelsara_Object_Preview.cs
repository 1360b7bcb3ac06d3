using UnityEngine;

// Small copy of the player's plane, shown while the camera is on the pilot, so the plane's attitude can be seen even when it is far away.
// The copy is the plane's static model from pelsara_Plane_Manager; it turns with the flying plane and spins slowly while there is none.
public class pelsara_Object_Preview : MonoBehaviour
{
    public static pelsara_Object_Preview instance;

    public Transform mainTransform;     // the copy is placed under this transform
    public float modelScale = 1f;
    public float rotateSpeed = 30f;     // degrees per second while no plane flies

    private GameObject previewModel;
    private Renderer[] previewRenderers = new Renderer[0];
    private Transform planeTransform;
    private bool previewStatus = false;
    private float visibility = 1f;

    void Awake()
    {
        instance = this;
        if (mainTransform == null) mainTransform = transform;
    }

    void Start()
    {
        // the options can switch the preview off ("view plane out of sight")
        Update_Visibility(pelsara_GlobalVariables.hidePlaneOutOfSiteView ? 0f : 1f);
    }

    void OnDestroy()
    {
        if (instance == this) instance = null;
    }

    void LateUpdate()
    {
        if (previewModel == null) return;

        if (planeTransform != null)
        {
            previewModel.transform.rotation = planeTransform.rotation;
        }
        else
        {
            previewModel.transform.Rotate(Vector3.up * (rotateSpeed * Time.deltaTime), Space.World);
        }
    }

    // Makes the copy of the given plane (the model from the catalogue) and follows the flying plane's rotation.
    public void Set_Preview_Model(byte planeIndex, GameObject model)
    {
        if (previewModel != null) Destroy(previewModel);
        previewModel = null;
        previewRenderers = new Renderer[0];

        planeTransform = model != null ? model.transform : null;

        if (pelsara_Plane_Manager.instance != null && planeIndex < pelsara_Plane_Manager.instance.planes.Length
            && pelsara_Plane_Manager.instance.planes[planeIndex].staticModel != null)
        {
            previewModel = Instantiate(pelsara_Plane_Manager.instance.planes[planeIndex].staticModel, mainTransform);
            previewModel.transform.localPosition = Vector3.zero;
            previewModel.transform.localScale = Vector3.one * modelScale;
            previewModel.SetActive(true);
            previewRenderers = previewModel.GetComponentsInChildren<Renderer>(true);
        }

        Update_Renderers();
    }

    public void Set_Preview_Status(bool isShown)
    {
        previewStatus = isShown;
        Update_Renderers();
    }

    // 0 hides the preview, 1 shows it (when its status allows)
    public void Update_Visibility(float alpha)
    {
        visibility = Mathf.Clamp01(alpha);
        Update_Renderers();
    }

    private void Update_Renderers()
    {
        bool isVisible = previewStatus && visibility > 0f;

        for (int i = 0; i < previewRenderers.Length; i++)
        {
            if (previewRenderers[i] != null) previewRenderers[i].enabled = isVisible;
        }
    }
}
