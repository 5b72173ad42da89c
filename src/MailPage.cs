/*
 * Builds one clickable cell per mail from MailManager's list and keeps a mail-to-cell map, so a
 * rebuild can destroy the old cells first. Clicking a mail removes it from the list, hands its
 * attachments to AwardGrant and rebuilds the page from the grant callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;

/// <summary>
/// The player's mails (MailManager.mails), one cell each listing its attachments. Tapping a mail
/// claims its attachments into the player's storage and removes it.
/// </summary>
public class MailPage : PageBase
{
	public RectTransform content;
	public GameObject mailItemPrefab;
	public Label emptyTip;

	private Dictionary<MailInfoData, GameObject> _cells = new Dictionary<MailInfoData, GameObject>();

	public override void Init(params object[] options)
	{
		base.Init(options);
		Refresh();
		EventDispatcher.SendEvent("SystemMailLoadComplete");
	}

	/// <summary>
	/// The cell of the registration reward (a system mail of subtype 1), or null once it is claimed.
	/// </summary>
	public GameObject GetRegisterRewardMail()
	{
		// When several system mails have subtype 1, this returns the first in dictionary order.
		foreach (KeyValuePair<MailInfoData, GameObject> kv in _cells)
		{
			if (kv.Key.type == (int)MailType.system && kv.Key.stype == 1)
			{
				return kv.Value;
			}
		}
		return null;
	}

	private void Refresh()
	{
		foreach (GameObject cell in _cells.Values)
		{
			Destroy(cell);
		}
		_cells.Clear();
		List<MailInfoData> mails = MailManager.Instance.mails;
		foreach (MailInfoData mail in mails)
		{
			GameObject cell = Instantiate(mailItemPrefab) as GameObject;
			cell.transform.SetParent(content, false);
			Label text = cell.GetComponentInChildren<Label>();
			if (text != null)
			{
				text.Text = Describe(mail);
			}
			Button button = cell.GetComponentInChildren<Button>();
			if (button != null)
			{
				// Copies the loop variable so each listener keeps its own mail, whatever way the
				// compiler scopes foreach variables.
				MailInfoData m = mail;
				button.onClick.AddListener(() => OnClickMail(m));
			}
			_cells[mail] = cell;
		}
		emptyTip.gameObject.SetActive(mails.Count == 0);
	}

	private static string Describe(MailInfoData mail)
	{
		List<string> parts = new List<string>();
		if (mail.items != null)
		{
			foreach (MailAttachData item in mail.items)
			{
				Props prop = DAO<Props>.GetById(item.itemid);
				// Falls back to the raw id when no prop is found, so an attachment with itemid 7
				// and num 3 reads "7 X3".
				parts.Add((prop != null ? Localization.Instance.GetText(prop.name) : item.itemid.ToString()) + " X" + item.num);
			}
		}
		return string.Join(", ", parts.ToArray());
	}

	private void OnClickMail(MailInfoData mail)
	{
		EventDispatcher.SendEvent("ClickMailItemWidget");
		List<int[]> items = new List<int[]>();
		if (mail.items != null)
		{
			foreach (MailAttachData item in mail.items)
			{
				items.Add(new int[] { item.itemid, item.num, 0 });
			}
		}
		// The mail is removed before granting, so the Refresh run by the grant callback no longer
		// builds a cell for it.
		MailManager.Instance.mails.Remove(mail);
		AwardGrant.Give(items, data => Refresh());
	}

	public void BackBtnClicked()
	{
		PageManager.Instance.Back();
	}
}
