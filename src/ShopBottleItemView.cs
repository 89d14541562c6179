/*
 * Draws one shop bottle: a 3D model of the bottle prefab placed under modelRoot on the UI layer,
 * tinted white when usable and black when locked, with a border when it is the current bottle and,
 * for ad-unlocked bottles, a remaining-ads counter. Init binds the data and decides whether the
 * model must be rebuilt, then UpdateView refreshes the state; clicks hand the bound BottleData to
 * onClick.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ShopBottleItemView : MonoBehaviour, IPointerClickHandler
{
	[SerializeField] private Image      bgImage;
	[SerializeField] private Image      borderImage;
	[SerializeField] private Image      instaIconImage;
	[SerializeField] private Image      vipIconImage;
	[SerializeField] private GameObject adsCountRoot;
	[SerializeField] private Text       adsCountText;
	[SerializeField] private Transform  modelRoot;
	[SerializeField] private BottlesSettings bottlesSettings;

	public Action<BottleData> onClick;

	private BottleData      bottleData;
	private GameObject      modelObj;
	private Material        modelMat;
	public BottleData BottleData {
		get { return bottleData; }
	}

	private void Start()
	{
		// Start and Update read bottleData without a null check, so Init has to run before this
		// object's first frame.
		if (this.bottleData.groupType == EBottleGroupType.ForAds)
		{
			BottleStateData bsd = GameData.Instance.GetBottleStateData(this.bottleData.bottleType);
			// Remaining ads are the unlock threshold minus the ads already shown; if the threshold
			// is 3 and one ad was shown, the text reads x2.
			adsCountText.text = string.Format("x{0}", (Constants.SHP_ADS_COUNT_FOR_UNLOCK - bsd.adsShowed));
		}
	}

	private void Update()
	{
		// Re-reads the counter every frame so it follows ads watched while the shop is open.
		if (this.bottleData.groupType == EBottleGroupType.ForAds)
		{
			BottleStateData bsd = GameData.Instance.GetBottleStateData(this.bottleData.bottleType);
			adsCountText.text = string.Format("x{0}", (Constants.SHP_ADS_COUNT_FOR_UNLOCK - bsd.adsShowed));
		}

	}

	public void Init(BottleData bottleData)
	{
		bool needCreateModel = false;

		// modelObj is tested first, so on the first Init the still-null bottleData is never read;
		// a model only exists after bottleData has been set.
		if (modelObj == null || this.bottleData.bottleType != bottleData.bottleType)
		{
			needCreateModel = true;
		}

		this.bottleData = bottleData;

		UpdateView(needCreateModel);
	}

	public void UpdateView(bool createModel)
	{            
		if(bottleData == null)
			return;

		if (createModel)
		{
			CreateModel(bottleData.bottleType);
		}

		bool isUnlocked = GameData.Instance.IsBottleUnlocked(bottleData.bottleType);

		if (bottleData.groupType == EBottleGroupType.ForAds)
		{
			adsCountRoot.SetActive(!isUnlocked);
			BottleStateData bsd = GameData.Instance.GetBottleStateData(this.bottleData.bottleType);
			adsCountText.text = string.Format("x{0}", (Constants.SHP_ADS_COUNT_FOR_UNLOCK - bsd.adsShowed));
		}

		borderImage.gameObject.SetActive(bottleData.bottleType == GameData.Instance.CurrentBottle);

		instaIconImage.gameObject.SetActive(false);

		SetIsUnlocked(isUnlocked);
	}

	private void CreateModel(EBottleType bottleType)
	{
		// clear bef
		if (modelObj != null)
		{
			GameObject.Destroy(modelObj);
			modelObj = null;
			// Renderer.material handed back a per-object copy, so that copy is destroyed together
			// with the model.
			GameObject.Destroy(modelMat);
			modelMat = null;
		}

		BottleData bottleData = bottlesSettings.GetBottleData(bottleType);
		if (bottleData == null)
			return;
			
		modelObj = GameObject.Instantiate(bottleData.bottlePrefab, modelRoot, false);
		modelObj.transform.SetParent(modelRoot);
		modelObj.transform.localPosition = Vector3.zero;

		// for vip is no renderer
		if (bottleType != EBottleType.BottleDefault)
		{
			modelMat = modelObj.GetComponent<Renderer>().material;
		}

		SetLayerRecursively(modelObj, LayerMask.NameToLayer("UI"));
	}

	private void SetLayerRecursively(GameObject go, int layerNumber)
	{
		if (go == null) return;

		go.layer = layerNumber;

		// GetComponentsInChildren includes the root itself and, with true, inactive children too.
		foreach (Transform trans in go.GetComponentsInChildren<Transform>(true))
		{
			trans.gameObject.layer = layerNumber;
		}
	}

	private void SetIsUnlocked(bool isUnlocked)
	{
		if(this.bottleData.bottleType == EBottleType.BottleDefault)
			return;

		// Premium bottles are drawn white whether or not they are unlocked.
		if(isUnlocked || this.bottleData.groupType == EBottleGroupType.Premium)
		{
			modelMat.color = Color.white;
		}
		else
		{
			modelMat.color = Color.black;
		}
	}
	public void OnPointerClick(PointerEventData eventData)
	{
		if (onClick != null)
			onClick(bottleData);
	}
}
