/*
 * Builds a vertical list of fashion cells from a decoration list. The cell whose id matches the
 * given decoration id is marked selected, and the list can be scrolled to it. Each Refresh
 * destroys the previous cells before creating new ones from the Clothes prefab and sizing the
 * content to fit.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Ixvovik;

public class FashionWidget : WidgetBase {

    public RectTransform content;

    public GridLayoutGroup ContentGrid;

    private int DecorationID;
    private bool isRefresh;

    private List<Decoration> FashionDecolist = new List<Decoration>();

    /// <summary>
    /// Keyed by decoration id, so a duplicate id in the list makes Add throw.
    /// </summary>
    private Dictionary<int, FashionClothes> _FashionDcoDic = new Dictionary<int, FashionClothes>();

    public override void Init(params object[] options)
    {
        this.FashionDecolist = (List<Decoration>)options[0];
        this.DecorationID = (int)options[1];
        this.isRefresh = (bool)options[2];
        Refresh();
    }

    private void Refresh()
    {
        float changeY=0;
        foreach (KeyValuePair<int, FashionClothes> kvp in _FashionDcoDic)
        {
            GameObject.Destroy(kvp.Value.gameObject);
        }
        _FashionDcoDic.Clear();
        // Height is one row pitch per item; with a cell height of 100 and spacing of 10, eight
        // items give 880.
        content.sizeDelta = new Vector2(content.sizeDelta.x, FashionDecolist.Count * (ContentGrid.cellSize.y + ContentGrid.spacing.y ));

        for(int i =0;i < FashionDecolist.Count;i ++)
        {
            GameObject go = Instantiate(Resources.Load("prefabs/UI/NewWidget/Clothes")) as GameObject;
            go.name = go.name + "_" + FashionDecolist[i].id.ToString();
            RectTransform rt = go.GetComponent<RectTransform>();
            rt.SetParent(content,false);
            FashionClothes fc = rt.GetComponent<FashionClothes>();


            if(FashionDecolist[i].id == DecorationID)
            {
                fc.Init(FashionDecolist[i].id,true);
                // This reduces to i times the row pitch plus a fifth of a pitch: at pitch 110 and
                // index 3, it gives 330 + 22 = 352, which is applied as the content offset when
                // isRefresh is set.
                changeY = changeY - i*-(ContentGrid.cellSize.y + ContentGrid.spacing.y) + (ContentGrid.cellSize.y + ContentGrid.spacing.y)*0.2f;
            }
            else
            {
                fc.Init(FashionDecolist[i].id,false);
            }
            _FashionDcoDic.Add(FashionDecolist[i].id,fc);
        }

        if (isRefresh)
        {
            content.anchoredPosition = new Vector2(0, changeY);
        }

    }


	void Start () {
	
	}
	
	void Update () {
	
	}
}
