/*
 * Shows one armor or weapon slot. Init stores the slot index, the click callback and the weapon or
 * role type passed in attach, then sets a default icon. Refresh later swaps in the icon,
 * background tint and owned/needed count of a specific prop. OnClick reports the slot index
 * through the callback, SwitchState toggles the selection highlight, and MaterialCount and
 * NeedCount are set only by Refresh.
 */
using Ixvovik;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class AccoutreWidget : MonoBehaviour
{
    public AccoutreType accoutreType;
    public Image        _selectImg;
    public Text         _txt;
    public Image _bgImg;
    public Image _bg1Img;
    public Image _iconImg;

    int                 _idx;
    Props               _prop;
    AccoutreWidgetClick _delegate;

    int _materialCnt;
    int _needCnt;
    WeaponType _type;

    Ixvovik.RoleType _roletype;

    public Props PropData
    {
        get
        {
            return _prop;
        }
    }

    public int MaterialCount
    {
        get
        {
            return _materialCnt;
        }
    }

    public int NeedCount
    {
        get
        {
            return _needCnt;
        }
    }

    void Awake()
    {
        
    }

	/// <summary>
	/// attach[0] is read as a WeaponType for weapon slots and as a RoleType for armor slots; for
	/// armor it is skipped when attach is null or empty, leaving _roletype at its default.
	/// </summary>
	public void Init(int idx, AccoutreWidgetClick clickCallback, params object[] attach )
    {
        _idx = idx;
        _delegate = clickCallback;

        if(accoutreType == AccoutreType.weapon)
        {
            _type = (WeaponType)attach[0];
        }

        if(accoutreType == AccoutreType.armor && attach != null && attach.Length > 0 )
        {
            _roletype = (RoleType)attach[0];
        }

        InitIcon();
    }

    /// <summary>
    /// Armor icons are named from the zero-based slot index padded to two digits: for Lansquenet
    /// idx 0 gives "equip_06" and idx 9 gives "equip_15", and for other roles idx 0 gives
    /// "equip_01". Weapon icons come from the weapon type and idx + 1.
    /// </summary>
    private void InitIcon()
    {
        if (_iconImg != null)
        {
            if (accoutreType == AccoutreType.armor)
            {
                if (_roletype == RoleType.Lansquenet)
                {
                    _iconImg.overrideSprite = ResUtil.GetPropIconByIconName( string.Format( "equip_{0:00}", _idx + 6 ) );
                }
                else
                {
                    _iconImg.overrideSprite = ResUtil.GetPropIconByIconName( string.Format( "equip_{0:00}", _idx + 1 ) );
                }
            }
            else if (accoutreType == AccoutreType.weapon)
            {
                _iconImg.overrideSprite = ResUtil.GetWeaponWidgetIcon(_type, _idx + 1 );
            }

            _iconImg.SetNativeSize();
        }
    }

    void OnClick()
    {
        if (_delegate != null)
        {
            _delegate(_idx);
        }
    }

    public void SwitchState( bool bSelect )
    {
        if (_selectImg != null)
        {
            if (bSelect)
            {
                _selectImg.gameObject.SetActive( true );
            }
            else
            {
                _selectImg.gameObject.SetActive( false );
            }
        }
    }

    /// <summary>
    /// Does nothing when propId is not found. A needCnt of -1 leaves the count text as it was; any
    /// other value recounts owned material from StorageManager, using 0 when the prop is absent
    /// from materialDict.
    /// </summary>
    public void Refresh(int propId, int needCnt = 0)
    {
        _prop = DAO<Props>.GetById(propId);

        if (_prop != null)
        {
            if (accoutreType == AccoutreType.armor)
            {
                _iconImg.overrideSprite = ResUtil.GetPropIconByIconName( _prop.icon );

            }
            else if (accoutreType == AccoutreType.weapon)
            {
                _iconImg.overrideSprite = ResUtil.GetPropIconByIconName( _prop.icon );
            }

            _iconImg.SetNativeSize();

            if (_bgImg != null)
            {
                _bgImg.color = ResUtil.GetLineColorByPropColor(_prop.color);
            }
            if (_bg1Img != null)
            {
            }

            _needCnt = needCnt;
            if (_needCnt != -1)
            {
                _materialCnt = 0;
                if (StorageManager.Instance.materialDict.ContainsKey(propId))
                {
                    PropInfo propInfo = StorageManager.Instance.materialDict[propId];
                    _materialCnt = propInfo.count;
                }
                RefreshText();
            }
        }
        
    }

    private void RefreshText()
    {
        if (_txt != null)
        {
            _txt.gameObject.SetActive(true);
            _txt.text = string.Format( "{0}/{1}", _materialCnt, _needCnt );

            // e.g. 3 owned of 5 needed shows "3/5" in red, and 5 of 5 uses the fixed custom color.
            // With needCnt 0 the count always reaches the need, so the text is never red.
            if (_materialCnt >= _needCnt)
            {
                _txt.color = new Color( 1, 0.47843137254f, 0.00784313725f, 1 );
            }
            else
            {
                _txt.color = Color.red;
            }
        }
    }
}
