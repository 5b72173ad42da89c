/*
 * Base for cutscene cameras that sit on a GameObject with their own Camera and Animator.
 * Subclasses override StartShow and EndShow, calling HideMainCamera to switch to the show camera
 * and ShowMainCamera to switch back.
 */
using UnityEngine;

public class PlayerShow : MonoBehaviour {

    private static PlayerShow _instance = null;
    public Camera _mainCamera;
    protected Camera _showCamera;
    protected Camera _uiCamera;
    protected Animator _animator;
    public static PlayerShow Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<PlayerShow>();
            }
            return _instance;
        }
    }
    private Camera UICamera {
        get {
            // Searched for only on first use, then kept for later calls.
            if (_uiCamera == null)
            {
                _uiCamera = GameObject.Find("UI_Camera").GetComponent<Camera>();
            }
            return _uiCamera;
        }
    }

	// Use this for initialization
    protected virtual void Awake()
    {
        // Subclasses that override Awake must call this base version, or both camera helpers will
        // hit null fields.
        _showCamera = GetComponent<Camera>();
        _animator = GetComponent<Animator>();
    }
    public virtual void StartShow()
    {

    }
    public virtual void EndShow()
    {

    }
    protected virtual void HideMainCamera()
    {
        _showCamera.enabled = true;
        _animator.enabled = true;
        _mainCamera.enabled = false;
    }
    protected virtual void ShowMainCamera()
    {
        _mainCamera.enabled = true;
        _showCamera.enabled = false;
        _animator.enabled = false;
    }
}
