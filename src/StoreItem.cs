/*
 * Base class for store item tiles that hold name, price and limit widgets. Init is an empty
 * virtual hook, and the virtual buy callbacks pop a success or failure alert built from the text
 * in _name.
 */
using Ixvovik;
using UnityEngine;
using UnityEngine.UI;

public class StoreItem : MonoBehaviour
{
    public Text _limit;
    public Text _name;
    public Image _rankBar;
    public Image _currencyType;
    public Text _currencyCount;
    public GameObject _limitObject;

    protected int _itemID;

    public virtual void Init(SqlDataBase sdb)
    { 
    }

    public void OnclickBuyButton()
    {
    }

    public virtual void OnBuyDone(LitJson.JsonData jd)
    {
        HudManager.Instance.PopSimpleAlertView("Buy " + _name.text + " success!", false);
    }

    public virtual void OnBuyError(LitJson.JsonData jd)
    {
        HudManager.Instance.PopSimpleAlertView("Buy " + _name.text + " fail!Have no Money!", false);
    }
}
