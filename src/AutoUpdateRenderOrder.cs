/*
 * Sets a sorting order of the nearest ancestor Canvas's order plus an offset, on its own Canvas,
 * added if missing, or on all child particle renderers.
 */
using UnityEngine;

//自动更新父节点和子节点中所有粒子的RenderOrder
public class AutoUpdateRenderOrder : MonoBehaviour {
	
	public bool updateChildParticle = false;
	public int olderRelativeRoot=0;
	private Canvas can;
	void Awake(){
		
	}
	void OnEnable(){
		if(!updateChildParticle){
			can = GetComponent<Canvas>();
			if(can == null)
			{
				can = gameObject.AddComponent<Canvas>();
			}
		}

	
	}
	
	void Start(){
		if(can != null)
		{
			can.overrideSorting = true;
		}
		
		// Searching from the parent skips this object's own Canvas.
		Canvas root = (can != null ? transform.parent : transform).GetComponentInParent<Canvas>();//此处要取得父窗口上的Canvas组件(请自己加上判空判断,此处默认存在UIRoot)
		// Root order 10, offset 2 gives 12.
		int renderOrder =  root.sortingOrder + olderRelativeRoot;
		if(updateChildParticle)
		{
			
			ParticleSystemRenderer[] ps = transform.GetComponentsInChildren<ParticleSystemRenderer>();
			foreach (ParticleSystemRenderer p in ps)
			{

					p.sortingOrder = renderOrder;
			}
		}else
		{
			can.sortingOrder = renderOrder;
		}
		
	}
	



}
