/*
 * Fills a store entry from a PurchaseItem: the weapon rank and type come from the WeaponInfo found
 * by the item's item1_id, the name and price come from the item itself, and the limit object is
 * hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;

public class WeaponItemStore : StoreItem {
	public Text _firePowerInfo;
	public Text _weaponRank;
	public Image _typeIcon;
	public Text _typeName;
	public int _curRankLevel;
	public int _maxRankLevel;

	public override void Init (SqlDataBase sdb)
	{
		PurchaseItem item = sdb as PurchaseItem;
		WeaponInfo weaponInfo = DAO<WeaponInfo>.GetById (item.item1_id);

		_weaponRank.text = weaponInfo.appraise;
		_name.text = item.name;
		_currencyCount.text = item.price.ToString();
		_typeName.text = weaponInfo.type_desc;
		_limitObject.SetActive (false);
		_itemID = item.id;
	}
}
