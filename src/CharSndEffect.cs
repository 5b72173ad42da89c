/*
 * Plays character sound effects through five AudioSources that Awake adds to the same GameObject,
 * so Awake must run before any Play or Stop method. Each method writes to a fixed source. Source 0
 * carries announcements, weapon and item sounds. Source 1 carries kill confirmations, footsteps
 * and crouch, source 2 heartbeat and tip sounds, and source 4 the looping beam-gun sounds. A
 * source holds one clip at a time, so setting a new clip and calling Play cuts off whatever that
 * source was playing. OnDestroy unloads the assigned clips through Resources.UnloadAsset.
 */
using UnityEngine;

public class CharSndEffect : MonoBehaviour
{
	/// <summary>
	/// Shared by every instance, and each Awake sets it back to true. While it is false, every Play
	/// and Stop method does nothing, so a loop started earlier keeps running.
	/// </summary>
	public static bool BeEnabled{get;set;}
	[Tooltip("连击")]
	public AudioClip[] _comboKill;
	[Tooltip("爆头")]
	public AudioClip[] _headKill;

	[Tooltip("胜利走")]
	public AudioClip _winGo;

	[Tooltip("胜利动作")]
	public AudioClip _winYes;

	[Tooltip("进入掩体")]
	public AudioClip _enterCrounch;

	/// <summary>
	/// Compared against Random.value in 0..1, so 0.9 plays a random announcement on about nine of
	/// ten combo or headshot calls.
	/// </summary>
	public float _commboChance = 0.9f;

	[Tooltip("走动")]
	public AudioClip _footSteps;
	public AudioClip _heartbeat;

	[Tooltip("普通杀死一个怪物")]
	public AudioClip _killOne;

	[Tooltip("爆头杀死一个怪物")]
	public AudioClip _headkillOne;

	[Tooltip("换上火箭炮")]
	public AudioClip _equipRpg;

	[Tooltip("发射火箭炮")]
	public AudioClip _launchRpg;
	public AudioClip _launchGrenade;

	[Tooltip("使用道具")]
	public AudioClip _useMedickit;

	[Tooltip("集火")]
	public AudioClip _focusAttack;

	[Tooltip("发射电系射线枪")]
	public AudioClip _launchLightningElectric;

	[Tooltip("发射冰系射线枪")]
	public AudioClip _launchIceElectric;

	[Tooltip("发射火系射线枪")]
	public AudioClip _launchFireElectric;

	/// <summary>
	/// Filled only in Awake; until then every entry is null.
	/// </summary>
	private AudioSource[] _audioSource = new AudioSource[5];

	void Awake()
	{
		BeEnabled = true;
		for (int i=0;i<_audioSource.Length;i++) {
			_audioSource[i] = gameObject.AddComponent<AudioSource>();
		}	
	}


	void OnDestroy()
	{
		for(int i=0;i<_comboKill.Length;i++)
		{
			Resources.UnloadAsset(_comboKill[i]);
		}

		for (int i=0;i<_headKill.Length;i++)
		{
			Resources.UnloadAsset(_headKill[i]);
		}

		if(_winGo != null)
		{
			Resources.UnloadAsset(_winGo);
		}

		if(_winYes != null)
		{
			Resources.UnloadAsset(_winYes);
		}

		if(_equipRpg != null)
		{
			Resources.UnloadAsset(_equipRpg);
		}

		if(_launchRpg != null)
		{
			Resources.UnloadAsset(_launchRpg);
		}				

		if(_launchGrenade != null)
		{
			Resources.UnloadAsset(_launchGrenade);
		}

		if(_useMedickit != null)
		{
			Resources.UnloadAsset(_useMedickit);
		}

		if(_focusAttack != null)
		{
			Resources.UnloadAsset(_focusAttack);
		}

		if(_launchLightningElectric != null)
		{
			Resources.UnloadAsset(_launchLightningElectric);
		}

		if(_launchIceElectric != null)
		{
			Resources.UnloadAsset(_launchIceElectric);
		}

		if(_launchFireElectric != null)
		{
			Resources.UnloadAsset(_launchFireElectric);
		}
	}

	/// <summary>
	/// The comboIndex argument is overwritten with a random index before use, so the caller's value
	/// has no effect. An empty _comboKill array returns early, which also skips _killOne.
	/// </summary>
	public void PlayCombo(int comboIndex)
	{
		if (_comboKill.Length == 0) 
		{
			return;	
		}
		if (BeEnabled && _commboChance > Random.value) 
		{
			comboIndex = Random.Range(0, _comboKill.Length);
			_audioSource[0].clip = _comboKill[comboIndex];
			_audioSource[1].loop = false;
			_audioSource[0].Play();
		}
		if(BeEnabled && _killOne != null)
		{
			_audioSource[1].clip = _killOne;
			_audioSource[1].loop = false;
			_audioSource[1].Play();		
		}
	}

	/// <summary>
	/// An empty _headKill array returns early, so _headkillOne does not play either.
	/// </summary>
	public void PlayHeadShot()
	{
		if (_headKill.Length == 0) 
		{
			return;		
		}

		if (BeEnabled && _commboChance > Random.value) 
		{
			int comboIndex = Random.Range(0, _headKill.Length);
			_audioSource[0].clip = _headKill[comboIndex];
			_audioSource[1].loop = false;
			_audioSource[0].Play();
		}
		if(BeEnabled && _headkillOne != null)
		{
			_audioSource[1].clip = _headkillOne;
			_audioSource[1].loop = false;
			_audioSource[1].Play();		
		}
	}

	/// <summary>
	/// Loops on source 1 until StopFootStep. A kill or crouch sound on source 1 replaces the clip
	/// and ends the loop.
	/// </summary>
	public void PlayFootStep()
	{
		if (BeEnabled && _footSteps != null) {
			_audioSource[1].clip = _footSteps;
			_audioSource[1].loop = true;
			_audioSource[1].Play();

		}
	}

	public void StopFootStep()
	{
		if (BeEnabled) {
			_audioSource[1].clip = null;
			_audioSource[1].Stop();
		}
	}

	/// <summary>
	/// PlayTipSound uses PlayOneShot on this same source, which plays over the heartbeat loop
	/// instead of replacing it.
	/// </summary>
	public void PlayHeartBeat()
	{
		if (BeEnabled && _heartbeat != null) 
		{
			_audioSource[2].clip = _heartbeat;		
			_audioSource[2].loop = true;
			_audioSource[2].Play();
		}

	}

	public void StopHeartBeat()
	{
		if (BeEnabled) {
			_audioSource[2].Stop();	
			_audioSource[2].clip = null;
		}

	}

	public void PlayWinYes()
	{
		if (BeEnabled && _winYes != null) {
			_audioSource[0].clip = _winYes;
			_audioSource[0].loop = false;
			_audioSource[0].Play();		
		}

	}

	public void PlayWinGo()
	{
		if (BeEnabled && _winGo != null) {
			_audioSource[0].clip = _winGo;
			_audioSource[0].loop = false;
			_audioSource[0].Play();		
		}
	}


	public void PlayLaunchRgp()
	{
		// Uses UnityEngine.Object's bool conversion, which is false for a null or destroyed clip.
		if (BeEnabled && _launchRpg) {
			_audioSource[0].clip = _launchRpg;	
			_audioSource[0].loop = false;
			_audioSource[0].Play();		
		}

	}

	public void PlayUseMedic()
	{
		if (BeEnabled && _useMedickit) {
			_audioSource[0].clip = _useMedickit;	
			_audioSource[0].loop = false;
			_audioSource[0].Play();		
		}
	}

	/// <summary>
	/// skill_attribute 1 picks fire, 2 ice and 3 lightning, looping on source 4. If no branch
	/// matches, the clip already on the source is played.
	/// </summary>
	public void PlayLaunchElectric(int skill_attribute)
	{
		if (BeEnabled) 
		{
			if(_launchFireElectric && skill_attribute ==1 )
			{
				_audioSource[4].clip = _launchFireElectric;	
				_audioSource[4].volume = 1f;
			}
			else if(_launchIceElectric && skill_attribute ==2 )
			{
				_audioSource[4].clip = _launchIceElectric;	
				_audioSource[4].volume = 1f;			
			}
			else if(_launchLightningElectric && skill_attribute ==3 )
			{
				_audioSource[4].clip = _launchLightningElectric;	
				_audioSource[4].volume = 1f;
			}
			_audioSource[4].loop = true;
			_audioSource[4].Play();		
		}
	}

	/// <summary>
	/// Source 4 is stopped whatever value is passed; the branches only choose which clip is left
	/// assigned.
	/// </summary>
	public void StopPlayLaunchElectric(int skill_attribute)
	{
		if (BeEnabled) 
		{
			if(_launchFireElectric && skill_attribute ==1 )
			{
				_audioSource[4].clip = _launchFireElectric;
			}
			else if(_launchIceElectric && skill_attribute ==2 )
			{
				_audioSource[4].clip = _launchIceElectric;			
			}
			else if(_launchLightningElectric && skill_attribute ==3 )
			{
				_audioSource[4].clip = _launchLightningElectric;		
			}	

			_audioSource[4].loop = false;
			_audioSource[4].Stop();		
		}

	}

	public void PlayLaunchGrenade()
	{
		if (BeEnabled && _launchGrenade) {
			_audioSource[0].clip = _launchGrenade;	
			_audioSource[0].loop = false;
			_audioSource[0].Play();		
		}
	}

	public void PlayEquipRgp()
	{
		if (BeEnabled && _equipRpg) {
			_audioSource[0].clip = _equipRpg;	
			_audioSource[0].loop = false;
			_audioSource[0].Play();		
		}
	}

	/// <summary>
	/// Shares source 1 with footsteps, so it ends a running footstep loop.
	/// </summary>
	public void PlayEnterCrounch()
	{
		if (BeEnabled && _enterCrounch != null ) {
			_audioSource[1].clip = _enterCrounch;
			_audioSource[1].loop = false;
			_audioSource[1].Play();		
		}

	}	

	public void PlayFocusAttack()
	{
		if (BeEnabled && _focusAttack != null ) {
			_audioSource[0].clip = _focusAttack;
			_audioSource[0].loop = false;
			_audioSource[0].Play();		
		}

	}

	public void PlayTipSound(AudioClip ac)
	{
		if (BeEnabled) {
			// Volume scale 1 plays the clip at the source's own volume.
			_audioSource[2].PlayOneShot(ac ,1);
		}
	}
}
