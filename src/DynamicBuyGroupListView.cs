using System;
using EnhancedUI.EnhancedScroller;
using UnityEngine;

/// <summary>
/// One shop page cell: nine bottle slots showing a DynamicBuyGroupListData.
/// </summary>
public class DynamicBuyGroupListView : EnhancedScrollerCellView {
	[SerializeField] private ShopBottleItemView[] items;

	public DynamicBuyGroupListData BuyGroupListData;
	public Action<BottleData> onBottleClick;

	public void UpdateByData(DynamicBuyGroupListData data) {
		BuyGroupListData = data;
		data.View = this;
		for (int i = 0; i < items.Length; i++) {
			bool used = i < data.BottleDataList.Count;
			items[i].gameObject.SetActive(used);
			if (used) {
				items[i].Init(data.BottleDataList[i]);
				items[i].onClick = OnItemClick;
			}
		}
	}

	public void RefreshBottle(EBottleType bottleType) {
		for (int i = 0; i < BuyGroupListData.BottleDataList.Count; i++) {
			if (items[i].BottleData.bottleType == bottleType) {
				items[i].UpdateView(false);
			}
		}
	}

	// onBottleClick is set after UpdateByData, so it is read at click time.
	private void OnItemClick(BottleData bottleData) {
		if (onBottleClick != null) {
			onBottleClick(bottleData);
		}
	}
}
