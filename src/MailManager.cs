using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's mails as the mail page lists them. The registration reward comes as a system mail
/// of subtype 1; the focus-fire tutorial leads the player to it while it is unclaimed.
/// </summary>
public class MailManager : MonoBehaviour
{
	const int RegisterRewardStype = 1;

	public List<MailInfoData> mails = new List<MailInfoData>();

	public static MailManager Instance
	{
		get
		{
			return GameRoot.Instance != null ? GameRoot.Instance.mailManager : null;
		}
	}

	public void Init()
	{
		mails.Clear();
	}

	/// <summary>
	/// Drops the mails of the player who logged out.
	/// </summary>
	public void Clear()
	{
		mails.Clear();
	}

	public bool HasRegisterRewardMail
	{
		get
		{
			return mails.Exists(m => m.type == (int)MailType.system && m.stype == RegisterRewardStype);
		}
	}
}
