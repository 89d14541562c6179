using System.Collections.Generic;

/// <summary>
/// One shop page: a group type and its bottles.
/// </summary>
public class DynamicBuyGroupListData {
	public EBottleGroupType bottleGroupType;
	public List<BottleData> BottleDataList;

	/// <summary>
	/// The page view last bound to this data; set by DynamicBuyGroupListView.UpdateByData.
	/// </summary>
	public DynamicBuyGroupListView View { get; set; }

	public void Refresh(EBottleType bottleType) {
		// A recycled view may have been bound to another page since.
		if (View != null && View.BuyGroupListData == this) {
			View.RefreshBottle(bottleType);
		}
	}
}
