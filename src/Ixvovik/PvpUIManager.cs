/*
 * Drives the PvP matching and result overlay. Awake finds the child pages by name, shows only
 * PKRandomPage, and registers the PvpStart, PvpGameOver and PvpTimeOut handlers that OnDestroy
 * removes. PvpStart hides the whole overlay. Game over and timeout reactivate it to show the win
 * page or a pop-up message. The OK and Quit buttons both return to UIScene.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixvovik.Protocol;

namespace Ixvovik
{
    public class PvpUIManager : MonoBehaviour
    {



        GameObject _pkRandomPage;
        GameObject _winPage;
        Text _winPageText;
        GameObject _popPage;
        Text _popTitle;
        // Use this for initialization
        void Awake()
        {
            // Expects the children PKRandomPage, WinPage with a win Text, and PopPage with a title
            // Text; if one is missing, Find returns null and the line throws.
            _pkRandomPage = transform.Find("PKRandomPage").gameObject;
            _winPage = transform.Find("WinPage").gameObject;
            _winPageText = _winPage.transform.Find("win").gameObject.GetComponent<Text>();
            _popPage = transform.Find("PopPage").gameObject;
            _popTitle = _popPage.transform.Find("title").gameObject.GetComponent<Text>();

            // Only the matching page starts visible.
            _pkRandomPage.SetActive(true);
            _winPage.SetActive(false);
            _popPage.SetActive(false);
                                     
            EventDispatcher.RegEvent("PvpStart", OnPvpStart);
            EventDispatcher.RegEvent("PvpGameOver", OnPvpGameOver);
            EventDispatcher.RegEvent("PvpTimeOut", OnTimeOut);
                       
        }

        void Start()
        {
            
           

        }
        void OnDestroy()
        {
            EventDispatcher.UnRegEvent("PvpStart", OnPvpStart);
            EventDispatcher.UnRegEvent("PvpGameOver", OnPvpGameOver);
            EventDispatcher.UnRegEvent("PvpTimeOut", OnTimeOut);
        }
        object[] OnPvpStart(bool needCallBack, object[] options)
        {
            _pkRandomPage.SetActive(false);
            // Deactivating the object does not run OnDestroy, so the handlers stay registered, and
            // later game-over or timeout events can show the overlay again.
            this.gameObject.SetActive(false);
            return null;
        }

        object[] OnTcpConnectClose(bool needCallBack, object[] options)
        {
            PopMsg("You Disconnect!");
            return null;
        }

        object[] OnTimeOut(bool needCallBack, object[] options)
        {
            PopMsg("Match Timeout!");
            return null;
        }

        object[] OnPvpGameOver(bool needCallBack, object[] options)
        {
            this.gameObject.SetActive(true);
            _winPage.SetActive(true);
            // options[0] is the win flag.
            bool IsWin = (bool)options[0];

            if (IsWin)
            {
                _winPageText.text = "You Win!";
            }
            else
            {
                _winPageText.text = "You Lose!";
            }

            return null;
        }

        void PopMsg(string msg)
        {
            // The root is reactivated first because OnPvpStart may have deactivated it, and an
            // active child under an inactive parent stays hidden.
            this.gameObject.SetActive(true);
            _popPage.SetActive(true);
            _popTitle.text = msg;
        }
        void SendRandomReq()
        {
            MatchRandomReq req = new MatchRandomReq();
            req.common = new NTCommon();
            req.common.netId = 0;
            // Without role info, the user ID falls back to a fixed value that depends on whether
            // this runs in the Windows editor.
            if (UserRoleManager.Instance.userRoleInfo == null) {

                if (Application.platform == RuntimePlatform.WindowsEditor) {
                    req.userID = 2;
                }
                else {
                    req.userID = 5;
                }
            }
            else {
                req.userID = UserRoleManager.Instance.userRoleInfo.srvData.id;
            }

            NTCommonData commonData = new NTCommonData();
            commonData._dataID = (ushort)DataMapping.CMatchRandomReq;
            commonData._data = req;
            NetworkManager.Instance.SendCurrentConnectDataToPvp(commonData);
        }

        #region Event Responses
        public void OnClickOK()
        {
            // OK and Quit both load UIScene.
            PageManager.Instance.GoScene("UIScene");
        }

        public void OnClickQuit()
        {
            PageManager.Instance.GoScene("UIScene");
        }


        #endregion
    }
}
