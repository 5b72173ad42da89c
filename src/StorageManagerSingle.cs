/*
 * Wraps writes to the player_weapon and player_team tables behind a singleton that is created
 * lazily. Each method builds parallel lists: columns to set with their values, and filter columns
 * with their values. It passes these lists and a table name to
 * DataStoreSinge.Instance.executeUpdate.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 保存管理单例类
/// </summary> 
public class StorageManagerSingle  
{ 

    public StorageManagerSingle()
    {

    }

    private static StorageManagerSingle _instance = null;
    /// <summary>
    /// Created on first access and reused after that.
    /// </summary>
    public static StorageManagerSingle Instance {
        get {
            if (_instance == null)
            {
                _instance = new StorageManagerSingle();
            }
            return _instance;
        }
    } 

/// <summary>
/// Sets equiped to 0 on the player_weapon row whose id equals UnEquiped.
/// </summary>
public  void UnEquip(int UnEquiped)
{ 

       List<string> cname = new List<string>();
       List<string> types = new List<string>();
       List<string> values = new List<string>();
       List<string> clo = new List<string>();
       List<string> val = new List<string>();

       cname.Add("equiped");   
       clo.Add("id");  
       values.Add("0");  
       val.Add(UnEquiped.ToString());  
       types.Add("INTEGER"); 
       string tablename = "player_weapon";  

       DataStoreSinge.Instance.executeUpdate(cname, types, values,clo,val, tablename);   
}

/// <summary>
/// Fills slots 1 to 6 of the current player's player_team row with fixed ids, one update per slot,
/// and mirrors the same ids into srvData.slots.
/// </summary>
public void ChangePlayerTeam()
{ 
    // player_id=? 
       List<string> types = new List<string>();

       List<string> clo = new List<string>();
       List<string> val = new List<string>();
       clo.Add("player_id");    
       val.Add(UserRoleManager.Instance.userRoleInfo.srvData.id.ToString());    
       types.Add("INTEGER");  
       string tablename = "player_team";  

       int tips = 1227;
       for (int i = 0; i < 6; i++)
       {
           List<string> cname = new List<string>();   
           List<string> values2 = new List<string>();   
           cname.Add("slot" + (i + 1));  
           // This is string concatenation, so i=0 gives "1227" and i=5 gives "1232", matching the
           // tips values written to slots below.
           values2.Add("12" +( i + 27));
           DataStoreSinge.Instance.executeUpdate(cname, types, values2, clo, val, tablename);  

           UserRoleManager.Instance.userRoleInfo.srvData.slots[i] = tips++;

       } 
    
}

/// <summary>
/// Writes 0 into each of the current player's six slots, one update per slot; srvData.slots in
/// memory is not changed.
/// </summary>
public void DeletePlayerTeam()
{  
    // player_id=? 
    List<string> types = new List<string>();

    List<string> clo = new List<string>();
    List<string> val = new List<string>();
    clo.Add("player_id");    
    val.Add(UserRoleManager.Instance.userRoleInfo.srvData.id.ToString());    
    types.Add("INTEGER");  
    string tablename = "player_team";  

    // 清空玩家阵线
    for (int i = 0; i < 6; i++)
    { 
        List<string> cname = new List<string>();  
        List<string> values2 = new List<string>();   
        cname.Add("slot" + (i + 1));  
        values2.Add("0");
        DataStoreSinge.Instance.executeUpdate(cname, types, values2, clo, val, tablename);  


    }
   
}

}
