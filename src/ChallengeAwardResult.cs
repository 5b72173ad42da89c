/*
 * Shows a panel with the stage score and the sum of current and awarded gold, then hides it three
 * seconds later through Invoke; Update compares elapsed real time against showTime.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChallengeAwardResult : MonoBehaviour
{
    public Text scoreText;

    public Text goldText;

    public Text badgeText;

    public float showTime = 2;

    float _startShowTime = 0;

    bool _isActive = false;

    public void Show()
    {
        PVELevelManager.Instance.PlayGuoguan();
        // Real time since startup is used for the Update check, so Time.timeScale does not affect
        // it.
        _startShowTime = Time.realtimeSinceStartup;
       _isActive = true;

        scoreText.text = ChallengeBattleDataManager.Instance.StageScore.ToString();

        goldText.text = (ChallengeManager.Instance.Gold + ChallengeManager.Instance.AwardGold).ToString();

        gameObject.SetActive(true);
        // Hide is called by name after three seconds.
        Invoke("Hide",3);
    }
 
    void Hide()
    {
        _isActive = false;
        gameObject.SetActive(false);
    }
    void Update()
    {
        if(_isActive == false)
           return;
        
        if(Time.realtimeSinceStartup - _startShowTime > showTime)
        {
        }
    }
}
