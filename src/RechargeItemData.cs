/*
 * A plain record of one purchasable product's id, title, description and price text.
 */
using UnityEngine;

public class RechargeItemData
{
    public string productId;
    public string title;
    public string description;
    public string price;
}
