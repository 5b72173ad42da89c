/*
 * Places a boss weak-point panel on the UI canvas and keeps it over a chosen point on the boss,
 * projecting that point from the world camera into UI-camera space each frame. ShowLockPanel and
 * HideLockPanel toggle the panel once Start has created it, and Start hides it.
 */
using UnityEngine;
using UnityEngine.UI;
public class BossUIAgent : UIAgent
{
    public GameObject bossWeakPointPanlPrefab;
    public Transform boss_uiPointTransform;
    private RectTransform BOSS_panelRT;
    BossUIPanel bossUP;
    void Start()
    {
        InitHPProgress();
        HideLockPanel();
    }
    void InitHPProgress()
    {
        if (BOSS_panelRT == null)
        {
            GameObject p = Instantiate(bossWeakPointPanlPrefab);
            p.transform.SetParent(_canvasTransform, false);
            p.transform.localScale = new Vector3(1f, 1f, 1f);
            bossUP = p.GetComponent<BossUIPanel>();

            BOSS_panelRT = p.GetComponent<RectTransform>();
            BOSS_panelRT.SetAsFirstSibling();
            bossUpdateWidgetPos();
        }
    }
    public override void Update()
    {
        // In a PVP game, the client player's own UI shows the killer title while PvpManager's
        // timer is positive.
        if (GlobalMiscData.Instance.isPVPGame() && (_owner as ActionController) != null && ((ActionController)_owner)._aiAgent.IsClientPlayer && PvpManager.TimeToShowKiller > 0)
        {
            _name.ShowKillerTitle();
        }
        bossUpdateWidgetPos();
        UpdateWidgetPos();
    }

    public void bossUpdateWidgetPos()
    {
        if (_worldCamera)
        {
            // The point goes to viewport coordinates on the world camera and then back out through
            // the UI camera, so the panel covers the same screen spot.
            Vector3 screenPoint = _worldCamera.WorldToViewportPoint(boss_uiPointTransform.transform.position);
            Vector3 viewportpoint = _uiCamera.ViewportToWorldPoint(screenPoint);
            if (BOSS_panelRT != null)
            {
                // A hidden panel is not moved.
                if (BOSS_panelRT.gameObject.activeSelf)
                    BOSS_panelRT.position = viewportpoint;

            }

        }
    }



    public void HideLockPanel()
    {

        if (bossUP != null)
        {
            bossUP.HidePanel();

        }
    }

    public void ShowLockPanel()
    {
        if (bossUP != null)
        {
            bossUP.ShowPanel();
        }
    }

}
