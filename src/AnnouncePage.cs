/*
 * Builds a two-tab popup from announcement records. Entries with type 1 go under the notice root
 * and all others under the event root, each as a clone of the item prefab. Selecting an entry, by
 * switching tab or through the UI_ANNOUNCE_CLICK event, copies its title and content into one
 * shared pair of detail labels and highlights it. It also stores its gotype, which decides whether
 * the go button shows and where OnClick navigates. The list searched is chosen by whether
 * _rectform is active, so tab handlers toggle the roots before selecting. The detail text is
 * resized in LateUpdate a few frames after each selection.
 */
using System.Collections.Generic;
using Ixvovik;
using UnityEngine;
using UnityEngine.UI;

// 公告页面, 包括活动公告和通知
public class AnnouncePage : PopPageBase
{
    public GameObject _announceItem;
    public Label _details;
    public Label _detailsTitle;
    public Text _detailFrame;
    public Transform _rootAnnounce;
    public Transform _rootEvent;
    public RectTransform _rectform;
    public RectTransform _rectformEvent;
    public Button _goButton;
    public OverrideButton _announceButton;
    public OverrideButton _eventButton;
    public ScrollRect _scrollRect;

    private List<Announcement> _announces;
    private List<AnnounceItem> _aItems = new List<AnnounceItem>();
    private List<AnnounceItem> _eItems = new List<AnnounceItem>();
    /// <summary>
    /// gotype of the last selected entry: 0 hides the go button, and 1 to 3 choose the OnClick
    /// destination.
    /// </summary>
    private int buttonType;
    private AnnounceItem _currAnnounce;
    private AnnounceItem _currEvent;
    private bool _needUpdateAnnounce = false;
    private bool _needUpdateEvent = false;
    public bool isClickEvent = false;

    /// <summary>
    /// Frames to wait before LateUpdate may resize the detail text; each selection resets it to 5
    /// so the new content has been laid out first.
    /// </summary>
    private int _frameCount = 2 ;

    public override void Init(params object[] options)
    {
        base.Init(options);
        // The handler is removed again in OnDestroy.
        EventDispatcher.RegEvent(UIEventKeyDef.UI_ANNOUNCE_CLICK, OnClickDetail);
        RefreshUI();
    }

    private void RefreshUI()
    {
        // A null result is treated as an empty list so the loops below still run.
        _announces = DAO<Announcement>.GetAllInfos("Announcement");
        if(_announces == null)
        {
            _announces = new List<Announcement>();
        }
        // a and b count the items added to each list, so _aItems[a] and _eItems[b] are the items
        // just added.
        int a = 0;
        int b = 0;
        for(int i = 0; i < _announces.Count; i++)
        {
            GameObject geItem = Object.Instantiate<GameObject>(_announceItem);
            if(_announces[i].type == 1)
            {
                _aItems.Add(geItem.GetComponent<AnnounceItem>());
                geItem.transform.SetParent(_rootAnnounce, false);
                _aItems[a].Init(_announces[i]);
                a++;
            }
            else
            {
                _eItems.Add(geItem.GetComponent<AnnounceItem>());
                geItem.transform.SetParent(_rootEvent, false);
                _eItems[b].Init(_announces[i]);
                b++;
            }

        }
        // Each list's content height is 100 units per item, so 3 notices give 300.
        _rectform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 100 * _aItems.Count);
        _rectformEvent.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 100 * _eItems.Count);
        // When there are no type 1 entries, no notice is selected.
        GotoNewAnnouceItem(_aItems.Count > 0 ? _aItems[0] : null);
        // Shows the notice tab by default and selects _currAnnounce again now that the notice root
        // is active.
        OnClickAnnouce();
    }

    private void OnDestroy()
    {
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_ANNOUNCE_CLICK, OnClickDetail);
    }
    /// <summary>
    /// 公告页面中里的button
    /// </summary>
    public void OnClick()
    {
        // The page closes first. The branch uses the gotype kept from the last selection: 3 pops
        // SignPage, 2 and 1 open StorePage with options 1,1 or 1,0, and 0 or any other value only
        // closes.
        this.Close();
        if(this.buttonType == 3)
        {
            PageManager.Instance.PopPage("SignPage");
        }
        else if(this.buttonType == 2)
        {
            PageManager.Instance.GoPage("StorePage",1,1);
        }
        else if(this.buttonType == 1)
        {
            PageManager.Instance.GoPage("StorePage",1,0);
        }
    }

    private object[] OnClickDetail(bool needCallBack, object[] options)
    {
        // The first event option is the clicked AnnounceItem.
        GotoNewAnnouceItem((AnnounceItem)options[0]);
        return null;
    }

    private void GotoNewAnnouceItem(AnnounceItem ai)
    {
        // Null means there is nothing to select, such as an empty list or no earlier selection,
        // and the shown detail stays as it was.
        if(ai == null)
        {
            return;
        }
        _frameCount = 5;

        // The active list decides which item list is searched and which current-selection field is
        // updated.
        if(_rectform.gameObject.activeInHierarchy == true ) 
        {
            _details.Key = ai._aItem.content;
            _detailsTitle.Key = ai._aItem.title;
            for(int i = 0; i < _aItems.Count; i++)
            {
                // Items are matched by their data reference, so the chosen entry is highlighted
                // and every other item in the same list is unhighlighted.
                if(_aItems[i]._aItem == ai._aItem)
                {
                    _currAnnounce = ai;
                    ai.SetHighLight(true);

                    buttonType = _aItems[i]._aItem.gotype;
                }
                else
                {
                    _aItems[i].SetHighLight(false);
                }
            }

            if(buttonType == 0)
            {
                _goButton.gameObject.SetActive(false);
            }
            else
            {
                _goButton.gameObject.SetActive(true);
            }

            // Scrolls the text back to the top and marks it dirty so it rebuilds; the flag set
            // next lets LateUpdate resize it.
            _detailFrame.rectTransform.anchoredPosition = Vector2.zero;
            _detailFrame.SetAllDirty();
            _needUpdateAnnounce = true;
         }
        else 
        {
            _details.Key = ai._aItem.content;
            _detailsTitle.Key = ai._aItem.title;
            for(int i = 0; i < _eItems.Count; i++)
            {
                if(_eItems[i]._aItem == ai._aItem)
                {
                    _currEvent = ai;
                    ai.SetHighLight(true);

                    buttonType = _eItems[i]._aItem.gotype;
                }
                else
                {
                    _eItems[i].SetHighLight(false);
                }
            }

            if(buttonType == 0)
            {
                _goButton.gameObject.SetActive(false);
            }
            else
            {
                _goButton.gameObject.SetActive(true);
            }

            _detailFrame.rectTransform.anchoredPosition = Vector2.zero;
            // Lets LateUpdate resize the text for the event entry.
            _needUpdateEvent = true;
        }

    }

    void LateUpdate ()
    {
        if(base.enabled == true)
        {
            // Counts down once per frame. The resize waits until the count reaches zero, which is
            // the fifth LateUpdate after a selection.
            if(_frameCount > 0)
            {
                --_frameCount;
            }

            if(_needUpdateAnnounce == true || _needUpdateEvent == true)
            {
                if(_frameCount <= 0)
                {
                    _needUpdateAnnounce = false;
                    _needUpdateEvent = false;
                    // Height is (lineCount + 10) × (fontSize + lineSpacing), so 20 lines at font
                    // size 24 with spacing 1 give 30 × 25 = 750.
                    _detailFrame.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,(_detailFrame.cachedTextGenerator.lineCount + 10) * (_detailFrame.fontSize + _detailFrame.lineSpacing));
                    // Points the scroll view at the resized text.
                    _scrollRect.content = _detailFrame.rectTransform;
                }
            }
        
        }
    }

    public void OnBack()
    {
        this.Close();
    }

    public void OnClickAnnouce()
    {
        _announceButton.SetHighLight(true);
        _rectform.gameObject.SetActive(true);
        _eventButton.SetHighLight(false);
        _rectformEvent.gameObject.SetActive(false);

        // Restores the last chosen notice, including its detail text and go button state.
        GotoNewAnnouceItem(_currAnnounce);
    }

    public void OnClickEvent()
    {
        _announceButton.SetHighLight(false);
        _rectform.gameObject.SetActive(false);
        _eventButton.SetHighLight(true);
        _rectformEvent.gameObject.SetActive(true);
        // The first time the event tab opens, it selects the first event, if there is one. After
        // that it goes back to the last selected event.
        if(isClickEvent == false)//首次点击活动，需要设置默认选中的活动
        {
            isClickEvent = true;
            GotoNewAnnouceItem(_eItems.Count > 0 ? _eItems[0] : null);
        }
        else
        {
            GotoNewAnnouceItem(_currEvent);
        }
       
    }

}
