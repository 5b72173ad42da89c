/*
 * Lists mercenaries in a table, filtered by weapon type through a row of select buttons. Init sets
 * the starting filter and the detail data. RefreshData loads every LansquenetInfo row with status
 * 1 as local role info. RefreshUI swaps the button sprites and rebuilds the filtered table, and
 * each click stores the previous filter so only that button and the new one need new sprites.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;
using System.Collections.Generic;

public class DetailAideWidget : WidgetBase {
		public Sprite AllBtnNormal;
		public Sprite AllBtnLight;
		public Sprite OtherBtnNormal;
		public Sprite OtherBtnLight;

		public Button[] SelectBtns;
		public ScrollRect scrollRect;
		public RectTransform content;

		public Text weaponNum;
		public UITableView aideTableView;

		/// <summary>
		/// Starts at All; the enum value also indexes SelectBtns, so the button order must follow
		/// UILansquenetType.
		/// </summary>
		private UILansquenetType _curSelectType = UILansquenetType.All;
		/// <summary>
		/// None means there is no earlier selection, so RefreshUI has no button to reset.
		/// </summary>
		private UILansquenetType _preSelectType = UILansquenetType.None;

		private DetailInfoData _detailData;

		private List<LansquenetRoleInfo> _lansList = new List<LansquenetRoleInfo>();
		private List<LansquenetRoleInfo> _curTypeLansList = new List<LansquenetRoleInfo>();

		void OnEnable()
		{
				// Each time the panel is enabled, scrolling is stopped and the content is moved
				// back to its origin.
				if (content != null) {
						scrollRect.StopMovement ();
						content.anchoredPosition = Vector2.zero;
				}
		}

		public override void Init(params object[] options){
				// options[0] arrives as a boxed int and is unboxed before the enum cast.
				_curSelectType = (UILansquenetType)(int)options [0];
				_detailData = (DetailInfoData)options [1];

				RefreshData();
				RefreshUI();
		}
		
		public void WeaponTypeSelectBtnClicked(int type)
		{
				// Only types 0 to 4 are accepted.
				Assert.Be ((type >= 0 && type <= 4), "[StorageWeaponWidget] Select UILansquenetType Error: type = " + type);
				Debug.Log ("UILansquenetType = " + type);
				_preSelectType = _curSelectType;
				_curSelectType = (UILansquenetType)type;

				EventDispatcher.SendEvent(UIEventKeyDef.UI_SP_SubPageSubIndexSelected, _curSelectType);

				RefreshUI ();
		}

		private void RefreshData()
		{
				// Clearing first makes repeated calls rebuild the list instead of appending to it.
				_lansList.Clear ();

				List<LansquenetInfo> list = DAO<LansquenetInfo>.GetInfosWithSqlPrepare ("select * from LansquenetInfo where status=1");
				for (int i = 0; i < list.Count; i++) {
						LansquenetRoleInfo info = StorageManager.Instance.GetLocalLansquenetData (list [i].id);
						_lansList.Add (info);
				}
		}

		private void RefreshAideTableView()
		{	
				_curTypeLansList.Clear();

				if (_curSelectType == UILansquenetType.All) {
						_curTypeLansList.AddRange (_lansList);
				} else {
						for (int i = 0; i < _lansList.Count; i++) {
								// Keeps entries whose weapon_type equals the selected enum value,
								// e.g. type 2 keeps entries with weapon_type 2.
								if (_curSelectType == (UILansquenetType)_lansList [i].lansBaseInfo.weapon_type) {
										_curTypeLansList.Add (_lansList [i]);
								}
						}
				}
			
				aideTableView.CellTotalOfTable = () => {
					return _curTypeLansList.Count;
				};

				aideTableView.CellRefreshWithIndex = (cell, tag) => {
					DetailLansItemWidget tempCell = (DetailLansItemWidget)cell;
					tempCell.Refresh(_detailData, _curTypeLansList[tag]);
				};
			
				aideTableView.Reload();
		}

		private void RefreshUI()
		{			
            if (_preSelectType != UILansquenetType.None)
            {
                if (_preSelectType == UILansquenetType.All)
                {
                    SelectBtns [(int)_preSelectType].image.overrideSprite = AllBtnNormal;
                }
                else
                {
                    SelectBtns [(int)_preSelectType].image.overrideSprite = OtherBtnNormal;
                }
            }
				
            if (_curSelectType == UILansquenetType.All)
			{
				SelectBtns [(int)_curSelectType].image.overrideSprite = AllBtnLight;
			}
			else 
			{
				SelectBtns [(int)_curSelectType].image.overrideSprite = OtherBtnLight;
			}

			RefreshAideTableView ();

			// The count shows all loaded entries, not only the filtered ones, over a fixed 300.
			weaponNum.text = string.Format ("({0}/{1})", _lansList.Count, 300);
		}
}
