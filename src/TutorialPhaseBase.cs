/*
 * Shared machinery for tutorial steps. Start keeps the manager and its audio source. Update counts
 * down two timers with Time.deltaTime: one stops and unloads a voice clip once its length has
 * elapsed, and one fires a single callback set by TimeoutFunction. The Create helpers load UI
 * prefabs from Resources, parent them under a given object and cache the component, and Close
 * hides or destroys them. Screen-position helpers turn a RectTransform into the points where the
 * arrow and pop tip are placed, and the input hooks do nothing here, leaving derived phases to
 * override them.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialPhaseBase : LevelEventListener {

	public delegate void VoidDelegate();
	/// <summary>
	/// Only one delayed callback can be pending: a later TimeoutFunction call replaces both the
	/// callback and the remaining time of an earlier one.
	/// </summary>
	protected VoidDelegate _onDelayCallback;
	protected bool _isDelay;
	protected float _delayCallbackTime;

	protected TutorialManager _manager;
	

	protected TutorialDialog _dialog;
	protected TutorialTalkDialog _Tdialog;
	protected TutorialTopTips _topTips;
	protected TutorialMaskPanel _maskPanel;
	protected TutorialUIArrow _arrow;
	protected TutorialPopTip _popTips;
	// The phases read the mask, dialog and arrow under these names too (vz, _arrow_Up and _helpdialog are
	// the mask, wa and _fingerTrace the arrow).
	protected TutorialMaskPanel vz { get { return _maskPanel; } set { _maskPanel = value; } }
	protected TutorialDialog vy { get { return _dialog; } set { _dialog = value; } }
	protected TutorialUIArrow wa { get { return _arrow; } set { _arrow = value; } }
	protected TutorialMaskPanel _arrow_Up { get { return _maskPanel; } set { _maskPanel = value; } }
	protected TutorialMaskPanel _helpdialog { get { return _maskPanel; } set { _maskPanel = value; } }
	protected TutorialUIArrow _fingerTrace { get { return _arrow; } set { _arrow = value; } }
	protected static Object Instantiate(Object original) { return Object.Instantiate(original); }
	protected static void Destroy(Object obj) { Object.Destroy(obj); }

	private AudioSource _audioSource;
	/// <summary>
	/// Name of the last requested voice line; it is recorded before the audio source and the load
	/// are checked, so a name that did not play is also skipped on later unforced requests.
	/// </summary>
	private string _currentPlayAudioClipName;
	private float _playAudioClipDelayTime;
	private bool _onPlayAudioClip;
	private PlayVoiceEvent _startAudioClipEventParam;
	private PlayVoiceEvent _stopAudioClipEventParam;
	private AudioClip _currentPlayingAudioClip;

	private Transform _highlightWidget;

	//================virtual func=======================================
	public virtual void Start (GameObject prefab, TutorialManager manager){
		// Derived phases must call this before PlayAudioClip, because the audio source used there
		// is taken from the manager here.
		_manager = manager;
		_audioSource = manager.tutorialAudioSource;
	}
	/// <summary>
	/// Top tips, arrow and pop tip are destroyed, but the mask panel is only hidden and the two
	/// dialogs are left alone.
	/// </summary>
	public virtual void Close(){
		if(_topTips != null){
			_topTips.CloseTips ();
			GameObject.Destroy (_topTips.gameObject);
		}
		
		if(_maskPanel != null)
		{
			_maskPanel.Hide();
		}

		if(_arrow != null)
		{
			_arrow.Hide();
			GameObject.Destroy(_arrow.gameObject);
		}

		if(_popTips != null)
		{
			_popTips.Hide();
			GameObject.Destroy(_popTips.gameObject);
		}
	}

	public virtual void Update(){
		// When the clip's length has elapsed, volume goes to 0.7, the clip is released with
		// Resources.UnloadAsset and the manager's tutorial source is stopped.
		if (_onPlayAudioClip) {
			_playAudioClipDelayTime -= Time.deltaTime;
			if(_playAudioClipDelayTime <= 0f){
				_playAudioClipDelayTime = 0f;
				_onPlayAudioClip = false;
				if(_audioSource)
				{
					_audioSource.volume = 0.7f;
				}
				
				if( _currentPlayingAudioClip ){
					Resources.UnloadAsset(_currentPlayingAudioClip);
					_currentPlayingAudioClip = null;
				}
				_manager.tutorialAudioSource.Stop();
			}
		}

		if(!_isDelay)
			return;
		
		// With a 1.5 s timeout at about 60 frames per second (deltaTime near 0.0167), the callback
		// fires on roughly the 90th Update after TimeoutFunction.
		_delayCallbackTime -= Time.deltaTime;
		if(_delayCallbackTime<=0f){
			_isDelay = false;
			_delayCallbackTime = 0f;
			if(_onDelayCallback!=null)
			{
				// The slot is cleared before the call so the callback may call TimeoutFunction to
				// chain the next step; clearing after the call would drop that new callback.
				VoidDelegate fun = _onDelayCallback;
				_onDelayCallback = null;
				fun();
			}
		}

	}
	public virtual void OnDestroy(){
		_audioSource = null;
	}

	public virtual void OnSwitchWeaponEnd(HWeapon weapon){
	}
	
	public virtual void OnStartFire(HWeapon weapon){
	}

	public virtual void OnLockWarning(){
	}
	
	public virtual bool FireUnlock(){
		return false;
	}

	//for tutorial
	public virtual void OnSubSwitch() {
	}
	
	public virtual void OnMoveRight() {
	}
	
	public virtual void OnMoveLeft() {
	}
	
	public virtual void OnOpenSniperAiming() {
	}
	
	public virtual void OnStandUp() {
	}
	
	public virtual void OnCrouchDown() {
	}

	public virtual void OnReload() {
	}
	public virtual void OnChangePage() {
	}



	//======================================
	//检查是否需要出现教程气泡
	public static bool NeedShowTT(TutorialPhase tp)
	{
		// For Weapon_Upgrade it clears Booter._isUnderMask when the primary weapon's star count is
		// above 2 and still returns true; for Sniper_Usage it returns false only while no
		// PVEUIManager instance exists; other phases return true.
		if(tp == TutorialPhase.Weapon_Upgrade)
		{
			WeaponData primaryWeapon = UserRoleManager.Instance.userRoleInfo.GetPrimaryWeapon();
			int star = primaryWeapon.Star;
			if(star > 2)
				Booter._isUnderMask = false;
		}
		else if(tp == TutorialPhase.Player_Upgrade)
		{
			int[] equips = UserRoleManager.Instance.userRoleInfo.srvData.equips;
			int part = equips[0];
			if(part > 1)
			{
			}
		}
		else if(tp == TutorialPhase.Sniper_Usage)
		{
			if(PVEUIManager.Instance == null)
				return false;
			
		}
		return true;
	}

	/// <summary>
	/// Returns the cached dialog if one exists; otherwise parent must not be null, since
	/// AddUIWidget then returns null and GetComponent is called on that result.
	/// </summary>
	protected GameObject CreateTutorialDialog(GameObject parent, bool isAssister = true){
		if(_dialog != null)
			return _dialog.gameObject;
		GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Widgets/TutorialDialog");
		GameObject go = AddUIWidget(parent, prefab, Vector3.zero,Quaternion.identity,Vector3.one);
		_dialog = go.GetComponent<TutorialDialog>();
		return go;
		
	}
	protected GameObject CreateTutorialTalkDialog(GameObject parent, bool isAssister = true){
		if(_Tdialog != null)
			return _Tdialog.gameObject;
		GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Widgets/TutorialTalkDialog");
		GameObject go = AddUIWidget(parent, prefab, Vector3.zero,Quaternion.identity,Vector3.one);
		_Tdialog = go.GetComponent<TutorialTalkDialog>();
		return go;
		
	}

	protected void CreateTopTips(){
		if(_topTips!=null)
			return;
		if(PVEUIManager.Instance == null)
			return;

		GameObject prefab = Resources.Load<GameObject>("Prefabs/Tutorial/toptips");
		GameObject go = AddUIWidget(PVEUIManager.Instance.gameObject, prefab, Vector3.zero,Quaternion.identity,Vector3.one);

		_topTips = go.GetComponent<TutorialTopTips>();
	}
	
	protected GameObject CreateMaskPanel(GameObject parent)
	{
		if(_maskPanel!=null)
			return _maskPanel.gameObject;
		
		GameObject prefab = Resources.Load<GameObject>("Prefabs/Tutorial/maskPanel_1");
		GameObject go = AddUIWidget(parent, prefab, Vector3.zero,Quaternion.identity,Vector3.one);

		_maskPanel = go.GetComponent<TutorialMaskPanel>();

		return go;
	}
	
	protected GameObject CreateArrow(GameObject parent)
	{
		if(_arrow!=null)
			return _arrow.gameObject;
		
		GameObject prefab = Resources.Load<GameObject>("Prefabs/Tutorial/tutorialArrow");
		GameObject go = AddUIWidget(parent, prefab, Vector3.zero,Quaternion.identity,Vector3.one);
		
		_arrow = go.GetComponent<TutorialUIArrow>();

		return go;
	}

	protected void CreatePopTip(GameObject parent)
	{
		if(_popTips!=null)
			return;

		GameObject prefab = Resources.Load<GameObject>("Prefabs/Tutorial/popTips");
		GameObject go = AddUIWidget(parent, prefab, Vector3.zero, Quaternion.identity, Vector3.one);

		_popTips = go.GetComponent<TutorialPopTip>();
	}


	/// <summary>
	/// Returns null when the prefab failed to load or target is null. SetParent with
	/// worldPositionStays false keeps the given position, rotation and scale as local values, so
	/// the zero, identity and one passed by the Create helpers put the widget at the parent's
	/// origin.
	/// </summary>
	private GameObject AddUIWidget(GameObject target, GameObject prefab, Vector3 position, Quaternion rotation, Vector3 scale)
	{
		if(prefab == null || target == null) return null;

		GameObject go = (GameObject)GameObject.Instantiate(prefab, position, rotation);
		go.transform.localScale = scale;
		go.transform.SetParent( target.transform, false );
		return go;
	}

	protected void TimeoutFunction(float time, VoidDelegate func)
	{
		_isDelay = true;
		_delayCallbackTime = time;
		_onDelayCallback = func;
	}

	/// <summary>
	/// Treats sizeDelta as a size in screen pixels and subtracts pivot times size from the pivot's
	/// screen point to get the bottom-left corner. Example: pivot (0.5, 0.5), size (200, 80) and
	/// pivot on screen at (600, 300) give (500, 260); from that the center helper returns (600,
	/// 300), the left helper (500, 300) and the right helper (700, 300).
	/// </summary>
	protected static Vector3 GetTransformScreenOrigin(Camera uiCamera, Transform objectTransform, RectTransform rectTransform)
	{
		Vector3 worldPos = uiCamera.WorldToScreenPoint (objectTransform.position);
		return new Vector3 ( worldPos.x - rectTransform.pivot.x * rectTransform.sizeDelta.x, worldPos.y - rectTransform.pivot.y*rectTransform.sizeDelta.y, worldPos.z);
	}
	protected static Vector3 GetTransformScreenCenter(Camera uiCamera, Transform objectTransform, RectTransform rectTransform)
	{
		Vector3 worldPos = GetTransformScreenOrigin(uiCamera, objectTransform, rectTransform);

		Vector3 worldPos2 =uiCamera.WorldToScreenPoint (objectTransform.position);
		
		return new Vector3(worldPos.x + rectTransform.sizeDelta.x/2f, worldPos.y + rectTransform.sizeDelta.y/2f, worldPos2.z);
	}

	/// <summary>
	/// Averaging the four world corners gives the rect's world-space center whatever its pivot.
	/// </summary>
	protected Vector3 GetRectformWorldCenter(Camera uiCamera, Transform objectTransform, RectTransform rectTransform)
	{
		Vector3[] array = new Vector3[4];
		rectTransform.GetWorldCorners (array);
		
		Vector3 ret = (array [0] + array [1] + array [2] + array [3]) / 4f;

		return ret;
	}

	protected Vector3 GetRectformScreenCenter2(Camera uiCamera, Transform objectTransform, RectTransform rectTransform)
	{
		Vector3[] array = new Vector3[4];
		rectTransform.GetWorldCorners (array);
		
		Vector3 ret = (array [0] + array [1] + array [2] + array [3]) / 4f;
		
		ret = uiCamera.WorldToScreenPoint(objectTransform.position);
		
		return ret;
	}

	protected Vector3 GetTransformScreentLeft(Camera uiCamera, Transform objectTransform, RectTransform rectTransform)
	{
		Vector3 worldPos = GetTransformScreenOrigin(uiCamera, objectTransform, rectTransform);
		
		Vector3 worldPos2 = uiCamera.WorldToScreenPoint(objectTransform.position);
		
		return new Vector3(worldPos.x, worldPos.y+rectTransform.sizeDelta.y/2f, worldPos2.z);
	}
	protected Vector3 GetTransformScreentRight(Camera uiCamera, Transform objectTransform, RectTransform rectTransform)
	{
		Vector3 worldPos = GetTransformScreenOrigin(uiCamera, objectTransform, rectTransform);
		
		Vector3 worldPos2 = uiCamera.WorldToScreenPoint(objectTransform.position);
		
		return new Vector3(worldPos.x + rectTransform.sizeDelta.x, worldPos.y+rectTransform.sizeDelta.y/2f, worldPos2.z);
	}

	/// <summary>
	/// Both ShowArraw variants place the arrow at the target's world-space rect center with the
	/// given rotation and need _arrow to exist already.
	/// </summary>
	protected void ShowArrawOnGameObject(Camera uiCamera, GameObject target, float rotation = 0f)
	{	
		Vector3 targetPos = GetRectformWorldCenter(uiCamera, target.transform, target.GetComponent<RectTransform>());
		_arrow.Show(targetPos, rotation);
	}

	protected void ShowArrawOnGameObject1(Camera uiCamera, GameObject target, float rotation = 0f)
	{	
		Vector3 targetPos = GetRectformWorldCenter(uiCamera, target.transform, target.GetComponent<RectTransform>());
		_arrow.Show(targetPos, rotation);
	}
	
	/// <summary>
	/// Creates the arrow under uiRoot on first use, then hands the target object itself to the
	/// arrow rather than a computed position.
	/// </summary>
	protected void ShowArrowOnGameObject(GameObject uiRoot, GameObject parent, float rotation = 0f){
		if(null == _arrow)
		{
			CreateArrow(uiRoot);
		}
		_arrow.Show(parent, rotation);
	}

	/// <summary>
	/// Needs _arrow and _popTips created beforehand. The arrow sits on the button's center turned
	/// 180 degrees, and the tip, with a Left pivot, is anchored 10 px right of and 47 px above the
	/// button's right-middle screen point.
	/// </summary>
	protected void ShowBackButtonHint(Button backButton){
		RectTransform r = backButton.GetComponent<RectTransform>();
		Vector3 targetPos = GetTransformScreentRight(Camera.main, backButton.transform, r);
		
		ShowArrawOnGameObject1(Camera.main, backButton.gameObject, 180);
		
		targetPos.y +=47;
		targetPos.x += 10;
		_popTips.Show(Camera.main, Ixvovik.Localization.Instance.GetText("guide031"), TutorialPopTip.Pivot.Left, targetPos, 310f, 140f);
	}

	/// <summary>
	/// Stops the source, then plays with PlayOneShot; the clip length seeds the countdown in
	/// Update, which later stops the source and unloads this clip.
	/// </summary>
	protected void PlayAudioClip(AudioClip ac)
	{
		if(ac == null)
			return;
		_audioSource.Stop();
		_audioSource.pitch = 1.0f;
		_audioSource.PlayOneShot(ac, 1.0f);
		_onPlayAudioClip = true;
		_playAudioClipDelayTime = ac.length;

		_currentPlayingAudioClip = ac;
	}

	/// <summary>
	/// Repeats of the last name are ignored unless isForce is set; the clip is loaded from
	/// Resources under Audio/Tutorial, and a missing clip makes the inner overload return without
	/// playing.
	/// </summary>
	protected void PlayAudioClip(string audioName, bool isForce = false)
	{	if(string.IsNullOrEmpty(audioName))
			return;
		
		if(_currentPlayAudioClipName == audioName && !isForce){
				return;
		}
		_currentPlayAudioClipName = audioName;

		if(_audioSource == null)
		{
			Debug.LogError("the tutorial audio source is null");
			return;
		}
		AudioClip ac = Resources.Load("Audio/Tutorial/"+audioName, typeof(AudioClip)) as AudioClip;
		PlayAudioClip(ac);
	}

	/// <summary>
	/// price_type 1 is checked against gold and 2 against diamond; any other type counts as
	/// affordable. Example: price_type 2, price 50 and 30 diamonds give false.
	/// </summary>
	protected bool CheckCouldBuy(PropCellWidget goods){
		Ixvovik.PurchaseItem p = goods.GoodsInfo;
		if( p.price_type == 1 && UserRoleManager.Instance.userRoleInfo.srvData.gold < p.price ){
			return false;
		}
		else if (p.price_type == 2 && UserRoleManager.Instance.userRoleInfo.srvData.diamond < p.price ){
			return false;
		}
		
		return true;
	}

}
