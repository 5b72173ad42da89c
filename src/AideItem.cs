/*
 * Fills a store entry from a purchase record's name, price and id with its limit marker hidden,
 * and shows a success alert after a purchase.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;

public class AideItem : StoreItem 
{
    public override void Init(SqlDataBase sdb)
    {
        PurchaseItem item = sdb as PurchaseItem;

        _name.text = item.name;
        _currencyCount.text = item.price.ToString();
        _limitObject.SetActive(false);
        _itemID = item.id;
    }

    public override void OnBuyDone(LitJson.JsonData jd)
    {
        HudManager.Instance.PopSimpleAlertView("Buy " + _name.text + " success!", false);
    }
}
