/*
 * Sniper rifle behaviour on top of HWeaponBase. For the local player, OnUpdateWeapon watches the
 * stand state to play scope sounds, sway the camera while scoped and play the close sound after a
 * countdown. For every owner it draws the laser from the muzzle to whatever the aim ray hits.
 * SnipeScopeInfo holds the sway and sound settings and is created with its defaults in
 * InitWeaponData.
 */
using UnityEngine;

[System.Serializable]
public class SnipeScopeInfo
{
    public float waggleRadius = 3;
    public float waggleSpeed = 0.17f;
    public float changeWaggleDirInterval = 1f;

    public float scopeSoundVolume = 1.0f;
    public float closeScopeModifier = 0.5f;
}

public class Weapon_Snipe : HWeaponBase
{
    #region cfg

    [HeaderAttribute("*狙击步枪专有配置")]
    [TooltipAttribute("开镜音效")]
    public AudioClip             openScopeSound;
    [TooltipAttribute("关镜音效")]
    public AudioClip             closeScopeSound;
    [TooltipAttribute("射线")]
    public Laser                 laser;
    /// <summary>
    /// Created with its default values in InitWeaponData, before the base call.
    /// </summary>
    [HideInInspector]
    protected SnipeScopeInfo     scopeInfo;

    private Vector3 botLaserRayAimPoint;
    private float lastChangeWaggleDirTime;
    private Vector2 totalwaggleDelta;
    private Vector2 curWaggleDirection;
    private bool isPlayerStand = false;
    private bool isLastIsAiming = false;
    protected float closeScopeTimer = 1f;

    #endregion

    /// <summary>
    /// Random-walk camera sway. Every changeWaggleDirInterval seconds it picks a new direction:
    /// random while the offset is inside waggleRadius, otherwise pointing back to the centre. The
    /// offset grows by waggleSpeed per second, 0.17 by default, so it can pass the radius by up to
    /// speed times interval before turning.
    /// </summary>
    private void OnUpdateWeaponWhenPlayerHold()
    {
        if (Time.time > lastChangeWaggleDirTime + scopeInfo.changeWaggleDirInterval)
        {
            lastChangeWaggleDirTime = Time.time;
            curWaggleDirection = totalwaggleDelta.magnitude < scopeInfo.waggleRadius ? Random.insideUnitCircle.normalized : totalwaggleDelta.normalized * -1f;
        }

        totalwaggleDelta += curWaggleDirection * Time.deltaTime * scopeInfo.waggleSpeed;
        PVECameraController.Instance.WaggleCamera(totalwaggleDelta.x, totalwaggleDelta.y);
    }

    public override void InitWeaponData(Ixvovik.WeaponInfo info, int level = 0, WeaponData data = null)
    {
        scopeInfo = new SnipeScopeInfo();
        base.InitWeaponData(info, level, data);
    }

    /// <summary>
    /// Remote owners only hide the laser. For the local player, a reload that starts begins the
    /// closeScopeTimer countdown so the close sound follows, and camera punch is cleared.
    /// </summary>
    public override bool Reload()
    {
        var bRet = base.Reload();
        //非本角色射击，只做表现处理；
        if (!this._owner._aiAgent.IsLocalPlayer)
        {
            setLaserRayVisible(false);
            return bRet;
        }

        if (bRet)
        {
            closeScopeTimer = scopeInfo.closeScopeModifier;
            if (this._owner._aiAgent.IsLocalPlayer)
                PVECameraController.Instance.WeaponPunchAngle = Vector3.zero;
        }
        return bRet;
    }

    public override void SetLaserRayAimPoint(Vector3 aimPoint)
    {
        botLaserRayAimPoint = aimPoint;
    }

    public void setLaserRayVisible(bool bVisible)
    {
        if (laser != null)
        {
            laser.gameObject.SetActive(bVisible);
        }
    }

    protected override void OnUpdateWeapon()
    {
        base.OnUpdateWeapon();

        if (_owner._aiAgent._groupId == Ixvovik.GROUP_ID.LocalPlayer)
        {
            AIPlayerBase player = _owner._aiAgent as AIPlayerBase;
            // Acts only when the stand state changes; becoming standing clears the sway and plays
            // the open sound.
            if (isPlayerStand != player.IsStanded())
            {
                isPlayerStand = player.IsStanded();

                if (isPlayerStand)
                {
                    totalwaggleDelta = Vector2.zero;
                    _weaponEffect.PlayOneShot(openScopeSound, scopeInfo.scopeSoundVolume);
                }
            }

            if (isPlayerStand)
            {
                // For 0.4 seconds after aiming starts, the sway is held at zero. Setting
                // lastChangeWaggleDirTime to -1 makes the next hold update pick a direction at
                // once, since with the default 1 s interval any time past 0 qualifies.
                if (Time.time - PVECameraController.Instance.playerAimingTime < 0.4f) 
                {
                    totalwaggleDelta = Vector2.zero;
                    lastChangeWaggleDirTime = -1;
                    curWaggleDirection = Vector2.zero;
                }
                else {
                    OnUpdateWeaponWhenPlayerHold();
                }

                isLastIsAiming = true;
                closeScopeTimer = 0;
            }
            else
            {
                if (isLastIsAiming)
                {
                    isLastIsAiming = false;
                    // Leaving the stand state starts the countdown, 0.5 s by default, after which
                    // the close sound plays once.
                    closeScopeTimer = scopeInfo.closeScopeModifier;
                }
            }

            if (closeScopeTimer > 0)
            {
                closeScopeTimer -= Time.deltaTime;
                // Dropping below zero plays the sound and clamps the timer to 0, so the sound does
                // not repeat.
                if (closeScopeTimer < 0)
                {
                    closeScopeTimer = 0f;
                    _weaponEffect.PlayOneShot(closeScopeSound, scopeInfo.scopeSoundVolume);
                }
            }
        }

        if (laser != null)
        {
            // A dead owner deactivates the laser object, while a reloading one only disables its
            // line renderer.
            if (!_owner.IsAlived)
            {
                setLaserRayVisible(false);
            }
            else if (_isReloading)
            {
                if (laser.IsLineRenderEnable() == true)
                    laser.SetLineRenderEnable(false);
            }
            else
            {
                laser.SetLineRenderEnable(true);

                Vector3 currentAimDir = botLaserRayAimPoint;
                // An aim point within 0.1 of the world origin is treated as unset, and the laser
                // then follows _port.forward.
                currentAimDir = currentAimDir.magnitude <= 0.1 ? _port.forward : currentAimDir - _port.position;

                laser.SetPosition(0, _port.position);

                RaycastHit raycastHit;
                Ray ray = new Ray(_port.position, currentAimDir);
                // The raycast has unlimited distance; on a miss the line ends 50 units along the
                // ray.
                if (Physics.Raycast(ray, out raycastHit))
                    laser.SetPosition(1, raycastHit.point);
                else
                    laser.SetPosition(1, ray.GetPoint(50));
            }
        }
    }

    protected override void OnEquipWeapon()
    {
        base.OnEquipWeapon();
        _isFiring = false;

        setLaserRayVisible(false);
    }

    protected override void OnPutdownWeapon()
    {
        base.OnPutdownWeapon();
        setLaserRayVisible(false);
        _isFiring = false;

        // Putting the weapon down plays the close sound at once for the local player instead of
        // waiting for the countdown.
        if (_owner != null && _owner._aiAgent.IsLocalPlayer)
        {
            if (PVEUIManager.Instance && PVEUIManager.Instance.crosshairMng)
            {
                PVEUIManager.Instance.crosshairMng.HideSniperCrosshair();
            }

            if (_weaponEffect != null)
            {
                _weaponEffect.PlayOneShot(closeScopeSound, scopeInfo.scopeSoundVolume);
            }
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if(openScopeSound != null)
        {
            Resources.UnloadAsset(openScopeSound);
        }

        if (closeScopeSound != null)
        {
            Resources.UnloadAsset(closeScopeSound);
        }
    }
}
