/*
 * Name tag that shows a player name, an optional title and a killer badge that hides itself after
 * a set time. Awake finds the child parts by path and clears them, so SetName and ShowKillerTitle
 * work only after Awake has run.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;

namespace Ixvovik
{
    public class UserNameAndTitle : MonoBehaviour
    {
        private GameObject _titleRoot;
        private Text _name;
        private Text _title;
        private Image _killer;
        private float _timeCount;

    	void Awake()
        {
            _titleRoot = transform.Find("Title").gameObject;

            _title = transform.Find("Title/Text").GetComponent<Text>();
            _title.text = string.Empty;
            _name = transform.Find("Name/Text").GetComponent<Text>();
            _name.text = string.Empty;
            _killer = transform.Find("Killer").GetComponent <Image>();
            _killer.enabled = false;
        }


        public void SetName(string nname, string ntitle)
        {
            _name.text = nname;
            // Only an empty string hides the title; a null title takes the else branch.
            if (ntitle == string.Empty)
            {
                _titleRoot.SetActive(false);
            }
            else
            {
                _titleRoot.SetActive(true);
                _title.text = ntitle;
            }
        }

        public void ShowKillerTitle()
        {
            // While the badge is shown, repeated calls do not restart the timer.
            if(!_killer.enabled)
            {
                _timeCount = PvpManager.TimeToShowKiller;
                _killer.enabled = true;
            }
        }

        void Update()
        {
            // The countdown uses scaled frame time and hides the badge on the frame it reaches
            // zero or below.
            if (_timeCount > 0)
            {
                _timeCount -= Time.deltaTime;
                if (_timeCount <= 0)
                {
                    _killer.enabled = false;
                }
            }
            
        }
    }
}
