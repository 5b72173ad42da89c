/*
 * Plays a bot's sound effects through one AudioSource that is created in Awake, so Awake must run
 * before any Play or Stop method is called. Most methods pick a clip, or one at random from an
 * array, and play it with PlayOneShot at volumeScale. The charge path also stores its clip on the
 * source, so StopPlayCharge can tell whether the charge sound is what it would stop.
 */
using UnityEngine;

public class BotSndEffect : MonoBehaviour {
    [Tooltip("������Ч")]
    public AudioClip[] deadClips;
    [Tooltip("������Ч")]
    public AudioClip bornClip;
    [Tooltip("��ʱ��Ч")]
    public AudioClip beepClip;
    [Tooltip("������Ч1")]
    public AudioClip helpClip1;
    [Tooltip("������Ч2")]
    public AudioClip helpClip2;
    [Tooltip("������Ч")]
    public AudioClip _step;
    [Tooltip("������Ч")]
    public AudioClip[] _appear;
    [Tooltip("������Ч")]
    public AudioClip[] _hurt;
    [Tooltip("������Ч")]
    public AudioClip[] _attack;
    [Tooltip("��������Ч")]
    public AudioClip[] _hit;
    public AudioClip _charge;
    public AudioClip botCreazyClip;
    public bool _be2DSound;
    /// <summary>
    /// Passed as the PlayOneShot volume scale in every one-shot call.
    /// </summary>
    public float volumeScale = 1.0f;

    /// <summary>
    /// Holds a single AudioSource, and every method uses element 0.
    /// </summary>
    private AudioSource[] sources = new AudioSource[1];
    private void Awake()
    {
        for (int i = 0; i < sources.Length; i++)
        {
            sources[i] = gameObject.AddComponent<AudioSource>();

            // Makes the sound fully 3D, fading linearly from 1 to 50 units away.
            sources[i].spatialBlend = 1f;
            sources[i].minDistance = 1f;
            sources[i].maxDistance = 50f;

            // Read in Awake, so it has to be set beforehand, for example in the Inspector. With a
            // 499 to 500 range and no doppler, the sound stays at full volume out to 499 units, so
            // it acts like a flat 2D sound.
            if (_be2DSound)
            {
                sources[i].minDistance = 499;
                sources[i].maxDistance = 500;
                sources[i].dopplerLevel = 0;
            }

            sources[i].rolloffMode = AudioRolloffMode.Linear;
        }
    }

    // 出场
    public void PlayAppear()
    {
        if (_appear.Length == 0) {
            return;
        }  
        // The int overload of Random.Range excludes the upper bound, so with 4 clips it picks an
        // index from 0 to 3.
        int index = Random.Range(0, _appear.Length);
        sources[0].clip = _appear[index];
        sources[0].loop = false;
        sources[0].Play();
        // Layers the step clip as a one-shot over the appear clip, which plays as the source's
        // main clip.
        sources[0].PlayOneShot(_step, volumeScale);
    }

    // 受伤
    public void PlayHurt()
    {
        if (_hurt.Length == 0) {
            return;
        }
        int index = Random.Range(0, _hurt.Length);
        sources[0].PlayOneShot(_hurt[index], volumeScale);
    }

    // 被击中
    public void PlayHit()
    {
        if (_hit.Length == 0) {
            return;
        }
        int index = Random.Range(0, _hit.Length);
        sources[0].PlayOneShot(_hit[index], volumeScale);
    }

    /// <summary>
    /// 攻击
    /// </summary>
    /// <param name="idx">-1则随机选择音效, 否则按索引选择</param>
    public void PlayAttack(int idx = -1)
    {
        if (_attack.Length == 0) {
            return;
        }
        // Any other value, including other negatives, is clamped into range. With 3 clips, idx 7
        // becomes 2 and idx -5 becomes 0.
        if (idx == -1)
        {
            idx = Random.Range(0, _attack.Length);
        }
        else
        {
            idx = Mathf.Clamp(idx, 0, _attack.Length - 1);
        }
        sources[0].PlayOneShot(_attack[idx], volumeScale);
    }

    // 死亡音效
    public void PlayDeadSound()
    {
        if(deadClips.Length == 0)
        {
            return ;
        }

        int index = Random.Range(0, deadClips.Length);
        sources[0].PlayOneShot(deadClips[index], volumeScale);
    }

    //蓄力
    public void PlayCharge()
    {
        if(_charge == null)
        {
            return;
        }
        // Storing the clip on the source is what lets StopPlayCharge match it later.
        sources[0].clip = _charge;
        sources[0].PlayOneShot(_charge, volumeScale);
    }

    //停止播放蓄力音效
    public void StopPlayCharge()
    {
        if (_charge == null)
        {
            return;
        }
        // Stops the source only while its main clip is still the charge clip. Clearing it
        // afterwards means a repeated stop call does nothing.
        if (sources[0].clip == _charge)
        {
            sources[0].Stop();
            sources[0].clip = null;
        }
    }

    //出生音效
    public void PlaySpawnSound()
    {
        if (bornClip == null)
        {
            return;
        }
        sources[0].PlayOneShot(bornClip, volumeScale);
    }

    //步伐音效
    public void PlayStep()
    {
        if (_step == null)
        {
            return;
        }

        sources[0].PlayOneShot(_step, volumeScale);
    }

    // 停止步伐音效
    public void StopStep()
    {
        if (_step == null)
        {
            return;
        }
        if (sources[0].clip == _step)
        {
            sources[0].Stop();
            sources[0].clip = null;
        }
    }

    // 滴滴音效
    public void PlayBeepSound()
    {
        if(beepClip == null)
        {
            return ;
        }

        sources[0].PlayOneShot(beepClip, volumeScale);
    }

    // 停止滴滴音效
    public void StopBeepSound()
    {
        // Stops the shared source without checking which clip is playing.
        sources[0].Stop();
    }

    // 求救音效1
    public void PlayHelp1Sound()
    {
        if(helpClip1 == null)
        {
            return ;
        }

        sources[0].PlayOneShot(helpClip1, volumeScale);
    }

    // 求救音效2
    public void playHelp2Sound()
    {
        if(helpClip2 == null)
        {
            return ;
        }

        sources[0].PlayOneShot(helpClip2, volumeScale);
    }

    //狂暴音效
    public void playCreazySound(ulong delay = 0)
    {
        if (botCreazyClip == null)
        {
            return;
        }
        sources[0].PlayOneShot(botCreazyClip, volumeScale);
    }
}
