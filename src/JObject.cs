/*
 * Turns a GameObject into plain fields and builds a new one from them. PointData.Encode stores
 * local position, y rotation and layer as two-decimal strings. It also keeps a ColliderData when a
 * BoxCollider exists, and an ObjNameData with the name and component type names. PointData.Decode
 * creates the object under an optional parent, applies these values, adds the collider, then adds
 * the listed components. JObject has no members.
 */
using UnityEngine;

public class JObject
{
	public JObject()
	{

	}

}

public class ObjNameData
{
    public string objName;			//GameObject的名字
    public string[] scriptName;		//挂载的Script的名字

    //将一个物件GameObject写成数据;
    public bool Encode(GameObject obj)
    {
        // GameObject 的name;
        objName = obj.name;
        // 挂载的Script的名字
        MonoBehaviour[] srips = obj.GetComponents<MonoBehaviour>();
        int n = srips.Length;
        scriptName = new string[n];
        for (int i = 0; i < n; i++)
        {
            // The full type name, with its namespace, is kept so Type.GetType in Decode finds it.
            scriptName[i] = srips[i].GetType().FullName;
        }
        return true;
    }

    //根据物件数据，构建GameObject;
    public bool Decode(GameObject obj)
    {
        //创建GameObject;
        obj.name = objName;
        //添加Component;
        for (int i = 0; i < scriptName.Length; i++)
        {
            System.Type type = System.Type.GetType(scriptName[i]);
            obj.AddComponent(type);
        }
        return true;
    }
}


//记录碰撞盒信息;
public class ColliderData
{
    public string sx;		//box 缩放比后的 size;
    public string sy;
    public string sz;

    public bool isTrigger;

    //将一个物件GameObject写成数据;
    public bool Encode(GameObject obj)
    {
        //box碰撞体
        BoxCollider boxCollider = obj.GetComponent<BoxCollider>();
        // The stored size is the collider size times local scale, so size (1,2,1) with scale
        // (2,1,3) gives (2.00,2.00,3.00). Decode assigns it to a new collider on an object whose
        // scale is 1.
        Vector3 size = Vector3.Scale(boxCollider.size, obj.transform.localScale);
        sx = string.Format("{0:0.00}", size.x);
        sy = string.Format("{0:0.00}", size.y);
        sz = string.Format("{0:0.00}", size.z);

        isTrigger = boxCollider.isTrigger;


        return true;
    }

    //根据物件数据，构建GameObject;
    public bool Decode(GameObject obj)
    {

        BoxCollider boxCollider = obj.AddComponent<BoxCollider>();
        if (boxCollider)
        {
            boxCollider.size = new Vector3((float)System.Convert.ToDouble(sx), (float)System.Convert.ToDouble(sy), (float)System.Convert.ToDouble(sz));
        }
        boxCollider.isTrigger = isTrigger;

        return true;
    }

}

//一个物件数据;
public class PointData
{
    public ColliderData collData;		//物品碰撞信息
    public ObjNameData objData;			//物品下的脚本信息
    public string px;			//物品的pos.x;
    public string py;			//物品的pos.y;
    public string pz;			//物品的pos.z;
    public string ry;           //物品的方向
    public int layer;			//物品所在的layer;

    //将一个物件GameObject写成数据;
    public bool Encode(GameObject obj)
    {
        //box碰撞体
        BoxCollider boxCollider = obj.GetComponent<BoxCollider>();
       // collData stays null when there is no BoxCollider, and Decode skips the collider when it
       // is null.
       if(boxCollider != null)
        {
            collData = new ColliderData();
            collData.Encode(obj);
        }

        //GameObject的Name 和 挂载的Script的Name;
        objData = new ObjNameData();
        objData.Encode(obj);

        //局部pos
        Vector3 pos = obj.transform.localPosition;
        px = string.Format("{0:0.00}", pos.x);
        py = string.Format("{0:0.00}", pos.y);
        pz = string.Format("{0:0.00}", pos.z);
        
        // Only the y Euler angle is kept; Decode rebuilds the rotation with x and z set to 0.
        ry = string.Format("{0:0.00}", obj.transform.localEulerAngles.y);

        layer = obj.layer;
        return true;
    }

    //根据物件数据，构建GameObject;
    public GameObject Decode(GameObject parent)
    {
        //创建GameObject;
        GameObject obj = new GameObject();
        obj.layer = layer;
        //设置挂载关系
        if (parent != null)
        {
            // The parent is set before the local values so they are taken relative to it.
            obj.transform.parent = parent.transform;
        }
        //设置pos;
        obj.transform.localPosition = new Vector3((float)System.Convert.ToDouble(px), (float)System.Convert.ToDouble(py), (float)System.Convert.ToDouble(pz));
        obj.transform.localRotation = Quaternion.Euler(0, (float)System.Convert.ToDouble(ry), 0);
        // Scale is not stored; it is reset to 1, which matches the collider size already
        // multiplied by scale.
        obj.transform.localScale = new Vector3(1, 1, 1);

        if(collData != null)
        {
            //构建碰撞盒;
            collData.Decode(obj);
        }
       
        //构建物件下的脚本;
        objData.Decode(obj);
        return obj;
    }

}
