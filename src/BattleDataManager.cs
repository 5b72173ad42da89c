/*
 * Accumulates battle statistics into an assigned BattleData, which must be set through ClientData
 * before any other member runs, since every method reads _data. Shot handlers add damage to a
 * per-source total and to TotalDamage. Kill handlers advance the running combo and headshot
 * streak, which live only in this manager, and RefreshCombo then copies any new highs into the
 * stored maxima. ResetTempData clears the running combo but leaves the headshot streak.
 */
using UnityEngine;

public class BattleDataManager
{
    private int _currentHeadshotCombo;
    private int _currentCombo;

    private BattleData _data;

    public int CurrentHeadshotCombo
    {
        get
        {
            return _currentHeadshotCombo;
        }
    }

    public int CurrentCombo
    {
        get
        {
            return _currentCombo; 
        }
    }

    public BattleData ClientData
    {
        get 
        {
            return _data;
        }
        set
        {           
            _data = value;
        }
    }

    public int MaxCombo
    {
        get
        {
            return _data.UserMaxCombo;
        }
    }

    public int HeadShot
    {
        get
        {
            return _data.UserHeadshot;
        }
    }

    public int KillCount
    {
        get
        {
            return _data.UserKillCount;
        }
    }

    public int UserDamage
    {
        get
        {
            // Gun plus skill damage only; lansquenet and friend damage count toward TotalDamage
            // but not here.
            return _data.UserGunDamage + _data.UserSkillDamage;
        }
    }

    public int TotalDamage
    {
        get
        {
            return _data.TotalDamage;
        }
    }

    public void OnPlayerShot(int damage)
    {
        _data.UserGunDamage += damage;
        _data.TotalDamage += damage;
    }

    public void ClearAll()
    {
        // Marks no friend with -1 and empties the lansquenet table; friendDamage and all counters
        // keep their values.
        _data.friendId = -1;
        _data.lansDamages.Clear();
    }

    public void AddLansquenet(int id)
    {
        // Registers the id with zero damage; a duplicate id keeps the damage it has already
        // accumulated.
        if (!_data.lansDamages.ContainsKey(id))
        {
            _data.lansDamages.Add(id, 0);
        }
    }

    public void AddFriend(int friendId)
    {
        _data.friendId = friendId;
    }

    public void OnLansquenetShot(int lansquenetId, int damage, bool isFriend)
    {
        // Every hit counts toward TotalDamage, but per-source damage is kept only for the friend
        // or for an id registered through AddLansquenet, so an unregistered id adds to the total
        // alone.
        _data.TotalDamage += damage;
        if (isFriend)
        {
            _data.friendDamage += damage;
        }
        else if (_data.lansDamages.ContainsKey(lansquenetId))
        {
            _data.lansDamages[lansquenetId] += damage;
        }
    }

    /// <summary>
    /// Maxima only rise; a running streak smaller than the stored best never lowers it.
    /// </summary>
    void RefreshCombo()
    {
        if (_data.UserMaxCombo < _currentCombo)
        {
            _data.UserMaxCombo = _currentCombo;
        }

        if (_data.UserMaxHeadshotCombo < _currentHeadshotCombo)
        {
            _data.UserMaxHeadshotCombo = _currentHeadshotCombo;
        }
    }

    /// <summary>
    /// The maxima are refreshed once the headshot streak has grown, so after headshots 1, 2, 3
    /// the stored best is 3.
    /// </summary>
    public void OnPlayerCombo(bool isHeadshot)
    {
        _currentCombo++;
        _data.UserKillCount++;
        if (isHeadshot)
        {
            _currentHeadshotCombo++;
            _data.UserHeadshot++;
        }
        else
        {
            // A body kill still extends the overall combo but restarts the headshot streak from
            // zero.
            _currentHeadshotCombo = 0;
        }
        RefreshCombo();
    }

    /// <summary>
    /// Counts this kill as the first of a new streak, then records the maxima; the old streaks
    /// were recorded by their own kills.
    /// </summary>
    public void ResetCombo(bool isHeadshot)
    {
        _data.UserKillCount++;
        _currentCombo = 1;
        _currentHeadshotCombo = isHeadshot ? 1 : 0;
        if (isHeadshot)
        {
            _data.UserHeadshot++;
        }
        RefreshCombo();
    }

    public void OnUseSkill()
    {
        _data.UserUseSkillCount++;
    }

    public void ResetTempData()
    {
        // Only the overall combo restarts; the headshot streak carries over to the next kill.
        _currentCombo = 0;
    }
}
