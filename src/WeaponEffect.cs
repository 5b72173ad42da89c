using UnityEngine;

/// <summary>
/// A gun's look and sound, set on the weapon in the inspector: shot, reload and shell sounds, the
/// fire effect while firing, the muzzle flash, bullet trails and the marks where bullets land.
/// </summary>
[System.Serializable]
public class WeaponEffect
{
	public AudioClip shootSound;
	public AudioClip reloadSound;
	public AudioClip bulletShellSound;
	public float bulletShellSoundDelay = 0.5f;
	public GameObject[] bulletFlys;
	public GameObject fireEffect;
	public MuzzleFlashAnimate muzzleFlash;
	public GameObject hitBunkerEffect;
	public GameObject hitPawnEffect;
	public float hitEffectLife = 1f;

	private AudioSource _audio;
	private float _flashTime = 0.05f;

	/// <summary>
	/// A flash lasts at most half the time between two shots at fireRate.
	/// </summary>
	public void Init(HWeapon weapon, AudioSource audio, float fireRate)
	{
		_audio = audio;
		_flashTime = fireRate > 0 ? Mathf.Min(0.05f, 0.5f / fireRate) : 0.05f;
	}

	public void PlayShootSound()
	{
		PlayOneShot(shootSound, 1f);
	}

	public void PlayReloadSound()
	{
		PlayOneShot(reloadSound, 1f);
	}

	public void PlayBulletShellSound()
	{
		PlayOneShot(bulletShellSound, 1f);
	}

	public void PlayOneShot(AudioClip clip, float volume)
	{
		if (_audio != null && clip != null)
		{
			_audio.PlayOneShot(clip, volume);
		}
	}

	public void OnFireEffect(bool on)
	{
		if (fireEffect != null && fireEffect.activeSelf != on)
		{
			fireEffect.SetActive(on);
		}
	}

	public void PlayMuzzleFlash()
	{
		if (muzzleFlash != null)
		{
			muzzleFlash.Play(_flashTime);
		}
	}

	/// <summary>
	/// A bullet hole on cover (layer 9), blood on pawns (layers 8, 14, 16), facing out of the surface.
	/// </summary>
	public void PlayEffectWhenHit(RaycastHit hit)
	{
		if (hit.collider == null)
		{
			return;
		}
		int layer = hit.collider.gameObject.layer;
		GameObject prefab = layer == 9 ? hitBunkerEffect : (layer == 8 || layer == 14 || layer == 16) ? hitPawnEffect : null;
		if (prefab == null)
		{
			return;
		}
		Quaternion facing = hit.normal == Vector3.zero ? Quaternion.identity : Quaternion.LookRotation(hit.normal);
		GameObject effect = PoolUtils.Spawn(prefab, hit.point, facing, EPoolType.Effect);
		PoolUtils.Despawn(effect, hitEffectLife, EPoolType.Effect);
	}

	/// <summary>
	/// The weapon is going: stops its fire effect and sounds.
	/// </summary>
	public void OnDestroy()
	{
		OnFireEffect(false);
		if (_audio != null)
		{
			_audio.Stop();
		}
		_audio = null;
	}
}
