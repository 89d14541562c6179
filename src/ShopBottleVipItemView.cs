/*
 * Displays a single VIP bottle model on the UI layer and tints it black or white at random on each
 * Init. The view deactivates itself in Start, so it stays hidden until something activates it
 * again. CreateModel rebuilds the model only when none exists or the type changes, destroying the
 * previous model and its material first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ShopBottleVipItemView : MonoBehaviour
{
    [SerializeField] private Image      borderImage;
    [SerializeField] private Image      vipIconImage;
    [SerializeField] private Transform  modelRoot;
    [SerializeField] private BottlesSettings bottlesSettings;
    private EBottleType     bottleType;
    private GameObject      modelObj;
    private Material        modelMat;

    void Start ()
    {
        this.gameObject.SetActive(false);
    }

    void Update ()
    {

    }

    public void Init(EBottleType bottleType)
    {
        // The comparison sees the previous bottleType, since the field is only updated after this
        // check.
        if (modelObj == null || this.bottleType != bottleType)
        {
            CreateModel(bottleType);
        }

        this.bottleType = bottleType;

        // Range(0, 100) yields 0 to 99 and only 51 to 99 pass, so 49 of every 100 draws turn the
        // model black.
        if(UnityEngine.Random.Range(0, 100) > 50)
        {
            SetIsBlockedBottle(true);
        }
        else
        {
            SetIsBlockedBottle(false);
        }
    }


    public void OnBtnClick()
    {    
    }

    private void CreateModel(EBottleType bottleType)
    {
        // clear bef
        if (modelObj != null)
        {
            Destroy(modelObj);
            modelObj = null;
            Destroy(modelMat);
            modelMat = null;
        }

        BottleData bottleData = bottlesSettings.GetBottleData(bottleType);
        if (bottleData == null)
            return;
            
        modelObj = Instantiate(bottleData.bottlePrefab, modelRoot, false);
        modelObj.transform.SetParent(modelRoot);
        modelObj.transform.localPosition = Vector3.zero;

        // Renderer.material gives a per-object copy, which the next rebuild destroys along with
        // the model.
        modelMat = modelObj.GetComponent<Renderer>().material;

        SetLayerRecursively(modelObj, LayerMask.NameToLayer("UI"));
    }

    private void SetLayerRecursively(GameObject go, int layerNumber)
    {
        if (go == null) return;

        go.layer = layerNumber;

        // Includes the root and inactive children, so hidden parts of the prefab also end up on
        // the UI layer.
        foreach (Transform trans in go.GetComponentsInChildren<Transform>(true))
        {
            trans.gameObject.layer = layerNumber;
        }
    }

    private void SetIsBlockedBottle(bool isBlocked)
    {
        // No bottle data means no model, so there is nothing to colour.
        if (modelMat == null)
            return;

        if(isBlocked)
        {
            modelMat.color = Color.black;
        }
        else
        {
            modelMat.color = Color.white;
        }
    }
}
