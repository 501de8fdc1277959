/*
 * Holds the player's mailbox. SetData appends mail parsed from server JSON and raises the mail
 * alert, Update prunes expired mail every 300 frames, and GetSortedMailList returns a copy ordered
 * by expiry.
 */
using Server20;
using System;
using System.Collections.Generic;

public class MailData
{
	private static Comparison<MailInfo> vv;

	public List<MailInfo> mailList = new List<MailInfo>();

	public void Update()
	{
		this.UpdateMailList();
	}

	public string ToJson()
	{
		return JsonFx.Json.JsonWriter.Serialize(this.mailList);
	}

	/// <summary>
	/// Appends rather than replaces, so calling it twice with the same data duplicates mail.
	/// </summary>
	public void SetData(string data)
	{
		if (data == string.Empty)
		{
			return;
		}
		Server20.MailInfoClass[] array = JsonFx.Json.JsonReader.Deserialize<Server20.MailInfoClass[]>(data);
		for (int i = 0; i < array.Length; i++)
		{
			this.mailList.Add(new MailInfo
			{
				title = array[i].title,
				assetList = array[i].assetList,
				remainTime = array[i].remainTime
			});
		}
		if (array.Length > 0)
		{
			SingletonMono_Destroyable<AlramManager>.Instance.SetShowNew(eAlramType.Mail);
		}
	}

	private void UpdateMailList()
	{
		// Runs only on frames divisible by 300, so expired mail can linger for up to 299 frames.
		if (UnityEngine.Time.frameCount % 300 != 0)
		{
			return;
		}
		// Walks backwards so removals do not shift the entries still to be checked.
		for (int i = this.mailList.Count - 1; i >= 0; i--)
		{
			MailInfo mailInfo = this.mailList[i];
			if (Util.GetDiffSec(mailInfo.remainTime, Util.Now()) <= 0L)
			{
				this.mailList.Remove(mailInfo);
			}
		}
	}

	public List<MailInfo> GetSortedMailList()
	{
		List<MailInfo> list = new List<MailInfo>();
		list.AddRange(this.mailList.ToArray());
		// The comparison is reversed, giving the latest expiry first.
		list.Sort((MailInfo a, MailInfo b) => b.remainTime.ToDateTime().CompareTo(a.remainTime.ToDateTime()));
		return list;
	}
}
