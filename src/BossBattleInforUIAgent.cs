/*
 * Manages a boss health panel with a ten-segment break gauge. Init creates the panel once and
 * collects segments named "Break0", "Break1" and so on. UpdateBreakProgress draws a fraction
 * between 0 and 1 across the segments. SetBreakTime starts a break period that, after a two-second
 * coroutine delay, lets Update count a timer down and refill the gauge through ReBreakProgress
 * until the time is used up.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
public class BossBattleInforUIAgent : UIAgent
{
    /// <summary>
    /// Break gauge bar. If ShowProgressBar finds it hidden, it shows it again and redraws the last
    /// stored fraction.
    /// </summary>
    private Ixvovik.ProgressBar _breakProgressBar;
    public GameObject panelbreakPrefab;

    private float _breakprogress;

    private Transform break_ground;
    private Ixvovik.ProgressBar[] breakprogressArray;


    /// <summary>
    /// Elapsed break time, which Update increases while IsBreakTime is set. ReBreakProgress resets
    /// it to 0 when the gauge is full.
    /// </summary>
    private float BossBreakTime;
    private float BossBreakTimeTotal;

    /// <summary>
    /// Remaining seconds shown on the panel, counting down from the value SetBreakTime stores.
    /// </summary>
    private float ShowTimeText;
    private bool IsBreakTime;
    BossPanel bosspanl;

    void Start()
    {

    }

    // Update is called once per frame
    public override void Update()
    {
        if (IsBreakTime)
        {
            ShowTimeText -= Time.deltaTime;
            BossBreakTime += Time.deltaTime;
            // The remaining time is displayed to one decimal place, for example 3.25 as "3.3".
            bosspanl.BreakTimeText.text = ShowTimeText.ToString("0.0");
            ReBreakProgress(BossBreakTime);
        }
    }



    public override void Init(Pawn owner)
    {

        _owner = owner;
        InitBossIndicae();

    }

    private void InitBossIndicae()
    {
        // The panel is built only once. Later Init calls reuse it and only change the owner.
        if (_panelRT == null)
        {
            GameObject p = Instantiate(panelPrefab);

            _name = p.GetComponent<Ixvovik.UserNameAndTitle>();
            _botPanel = p.GetComponent<BotPanel>();
            bosspanl = p.GetComponent<BossPanel>();
            p.transform.SetParent(_canvasTransform, false);
            p.transform.localScale = new Vector3(1, 1, 1);
            _panelRT = p.GetComponent<RectTransform>();
            // First sibling draws beneath the other canvas children.
            _panelRT.SetAsFirstSibling();
            TryToGetProgressBar(p);
            TryTobreakGetProgressBar(p);
            // This override is empty, so the call leaves the new panel visible.
            HidePanel(false);
        }

    }

    public override void HidePanel(bool hideAll = false)
    {
    }

    public override void ShowPanel()
    {
        if (!_owner.IsAlived)
        {
            return;
        }
        if (HideHP)
            return;

        ShowProgressBar();
        if (_botPanel != null)
        {
            _botPanel.ShowPanel();
        }
    }


    protected override  void ShowProgressBar()
    {
        base.ShowProgressBar();

        if (_breakProgressBar != null && !_breakProgressBar.gameObject.activeSelf)
        {
            _breakProgressBar.gameObject.SetActive(true);
            UpdateBreakProgress(_breakprogress);
        }
    }

    public override void UpdateBreakProgress(float p)
    {
        // Only the upper end is clamped.
        if (p > 1f)
        {
            p = 1f;
        }

        _breakprogress = p;
        // Number of whole segments. For example, 0.37 gives 3: segments 0 to 2 full, 4 to 9 empty
        // with their animations on, and segment 3 at 0.7.
        int i = (int)Math.Floor(_breakprogress * 10);

        for (int j = 0; j < i; j++)
        {
            {
                breakprogressArray[j].SetProgress(1);
                breakprogressArray[j]._progressAnimation.gameObject.SetActive(false);
            }
        }
        // At exactly 1, i is 10 and only the loop above runs, filling all ten segments.
        if (i < 10)
        {
            for (int j = 0; j < i + 1; j++)
            {

                // Recolours the filled segments and the partly filled one.
                breakprogressArray[j]._progressTransform.GetComponent<Image>().color = new Color32(225, 216, 208, 255);

            }
            for (int j = 9; j > i - 1; j--)
            {

                breakprogressArray[j].SetProgress(0);
                if (j < 9)
                {
                    // Turns the animation on for each empty segment above i, from i + 1 up to 9.
                    breakprogressArray[j + 1]._progressAnimation.gameObject.SetActive(true);
                }
            }
            if (_breakprogress <= 0)
            {
                breakprogressArray[0]._progressAnimation.gameObject.SetActive(true);
            }
            // The partly filled segment shows the fractional part of the value times ten.
            breakprogressArray[i].SetProgress((float)(_breakprogress * 10 - System.Math.Floor((double)(_breakprogress * 10))));
        }
    }






    protected void TryTobreakGetProgressBar(GameObject go)
    {

        break_ground = go.transform.FindChild("BreakGround");
        // The array is sized by child count, but slots are filled by name. A child without a
        // matching "Break" name leaves its slot null. UpdateBreakProgress indexes slots 0 to 9.
        breakprogressArray = new Ixvovik.ProgressBar[break_ground.childCount];
        for (int i = 0; i < break_ground.childCount; i++)
        {
            if (break_ground.FindChild("Break" + i) != null)
            {
                breakprogressArray[i] = break_ground.FindChild("Break" + i).GetComponent<Ixvovik.ProgressBar>();
                if (breakprogressArray[i] != null)
                {
                    breakprogressArray[i].IsNeedAnimation = true;
                    breakprogressArray[i].SetProgress(1);
                }
            }
        }
    }


    public override void GetBossProperty(int BossStrikeTypeID)
    {
        if (BossStrikeTypeID == 0)
        {
            // Strike type 0 hides the break gauge entirely.
            break_ground.gameObject.SetActive(false);
        }
        _botPanel.SetBossProperty(BossStrikeTypeID);

    }

    public override float BossHPText(float HP)
    {
        // The base class formats the value for the text, and the raw HP is returned unchanged.
        _botPanel.HpText(base.BossHPText(HP));
        return HP;
    }



    public void ReBreakProgress(float recover)
    {
        bosspanl.BreakShieldLight.SetActive(false);
        // Keeps the timer running. When the total is 0 or less, the method returns on every frame
        // without drawing.
        IsBreakTime = true;
        if (BossBreakTimeTotal <= 0)
        {
            return;
        }
        bosspanl.BreakTimeText.gameObject.SetActive(true);
        // Segments to refill. For example, 3 s elapsed of a total of 8 gives 3.75, so segments 0
        // to 2 are full and segment 3 is at 0.75.
        int p = (int)System.Math.Floor(recover / BossBreakTimeTotal * 10);
        if (p < 10)
        {
            for (int j = 0; j < p; j++)
            {
                {
                    // Every step in this branch is gated on whether segment p is active in the
                    // hierarchy, so nothing is redrawn while that segment is hidden.
                    if (breakprogressArray[p].gameObject.activeInHierarchy)
                    {
                        breakprogressArray[j].SetProgress(1);
                    }
                    breakprogressArray[j]._progressAnimation.gameObject.SetActive(false);
                }
            }
            for (int j = 0; j < p + 1; j++)
            {
                if (breakprogressArray[p].gameObject.activeInHierarchy)
                {
                    breakprogressArray[j]._progressTransform.GetComponent<Image>().color = new Color32(225, 216, 208, 255);
                }
            }
            for (int j = 9; j > p - 1; j--)
            {
                if (breakprogressArray[p].gameObject.activeInHierarchy)
                {
                    breakprogressArray[j].SetProgress(0);
                }
            }
            if (breakprogressArray[p].gameObject.activeInHierarchy)
            {
                breakprogressArray[p].SetProgress((float)(recover / BossBreakTimeTotal * 10 - System.Math.Floor((double)(recover / BossBreakTimeTotal * 10))));
            }
        }
        else if (p >= 10)
        {
            // When the gauge is full, the armour object is shown, the timer is hidden and the
            // break period ends.
            bosspanl.Loricae.SetActive(true);
            for (int j = 0; j < 10; j++)
            {

                breakprogressArray[j]._progressTransform.GetComponent<Image>().color = new Color32(225, 216, 208, 255);

            }
            bosspanl.BreakTimeText.gameObject.SetActive(false);
            BossBreakTime = 0;
            IsBreakTime = false;
        }
    }

    public bool SetBreakTime(bool IsBreak, float time)
    {
        bosspanl.BreakShieldLight.SetActive(true);
        bosspanl.Particle.Play();
        StartCoroutine(playAni(IsBreak));
        // The total and the displayed countdown start from the same value. Elapsed time is not
        // reset here.
        ShowTimeText = BossBreakTimeTotal = time;
        return IsBreak;

    }

    IEnumerator playAni(bool IsBreak)
    {
        // The break timer starts only after this two-second delay, which lets the shield light and
        // particle play first.
        yield return new WaitForSeconds(2f);
        IsBreakTime = IsBreak;
        bosspanl.Loricae.SetActive(false);
    }

}
