/*
 * Defines the fixed list of 11 quests and drives them. Update and ResetQuest forward to every
 * QuestInfo, ToJson saves the whole list, and SetData restores only each quest's progress fields
 * by position. Titles come from Locale.Text with Korean keys, so Locale must be initialized first.
 */
using Server20;
using System.Collections.Generic;

public class QuestData
{
	public List<QuestInfo> questList = new List<QuestInfo>();

	public QuestData()
	{
		// Grades follow list position: GetGrade reads the count before each Add, so the first
		// quest gets 1, the third sees a count of 2 and gets 3, and the last gets 11.
		this.questList.Add(new QuestInfo
		{
			title = Locale.Text("낚시 바늘 손질"),
			grade = this.GetGrade(),
			timeFactor = 1,
			atlas = eAtlasType.SpellIcon2,
			icon = "s_062"
		});
		this.questList.Add(new QuestInfo
		{
			title = Locale.Text("얼음 자르기"),
			grade = this.GetGrade(),
			timeFactor = 5,
			atlas = eAtlasType.SpellIcon2,
			icon = "sk_n06"
		});
		this.questList.Add(new QuestInfo
		{
			title = Locale.Text("덫 설치하기"),
			grade = this.GetGrade(),
			timeFactor = 10,
			atlas = eAtlasType.SpellIcon2,
			icon = "s_031"
		});
		this.questList.Add(new QuestInfo
		{
			title = Locale.Text("무기 손질"),
			grade = this.GetGrade(),
			timeFactor = 30,
			atlas = eAtlasType.SpellIcon2,
			icon = "s_004"
		});
		this.questList.Add(new QuestInfo
		{
			title = Locale.Text("벌 쫓아내기"),
			grade = this.GetGrade(),
			timeFactor = 60,
			atlas = eAtlasType.SpellIcon2,
			icon = "J_02"
		});
		this.questList.Add(new QuestInfo
		{
			title = Locale.Text("멀록 처치"),
			grade = this.GetGrade(),
			timeFactor = 120,
			atlas = eAtlasType.SpellIcon2,
			icon = "ff_03"
		});
		this.questList.Add(new QuestInfo
		{
			title = Locale.Text("전투 훈련하기"),
			grade = this.GetGrade(),
			timeFactor = 180,
			atlas = eAtlasType.SpellIcon2,
			icon = "rmn09"
		});
		this.questList.Add(new QuestInfo
		{
			title = Locale.Text("활 쏘기 연습"),
			grade = this.GetGrade(),
			timeFactor = 240,
			atlas = eAtlasType.SpellIcon2,
			icon = "s_143"
		});
		this.questList.Add(new QuestInfo
		{
			title = Locale.Text("늑대 사냥"),
			grade = this.GetGrade(),
			timeFactor = 500,
			atlas = eAtlasType.SpellIcon2,
			icon = "s_058"
		});
		// timeFactor does not rise with grade: this grade-10 quest uses 3, after the grade-9
		// quest's 500.
		this.questList.Add(new QuestInfo
		{
			title = Locale.Text("과일 심기"),
			grade = this.GetGrade(),
			timeFactor = 3,
			atlas = eAtlasType.SpellIcon2,
			icon = "sk_f_10"
		});
		this.questList.Add(new QuestInfo
		{
			title = Locale.Text("열쇠 만들기"),
			grade = this.GetGrade(),
			timeFactor = 10,
			atlas = eAtlasType.SpellIcon2,
			icon = "s_142"
		});
	}

	/// <summary>
	/// Only meaningful while the constructor is adding quests; afterwards it would return 12.
	/// </summary>
	private int GetGrade()
	{
		return this.questList.Count + 1;
	}

	public void Update()
	{
		for (int i = 0; i < this.questList.Count; i++)
		{
			QuestInfo questInfo = this.questList[i];
			questInfo.Update();
		}
	}

	public void ResetQuest()
	{
		for (int i = 0; i < this.questList.Count; i++)
		{
			QuestInfo questInfo = this.questList[i];
			questInfo.Reset();
		}
	}

	public string ToJson()
	{
		return JsonFx.Json.JsonWriter.Serialize(this.questList);
	}

	/// <summary>
	/// Title, grade, timeFactor and icon stay as built in the constructor; only level, isOpen,
	/// sumTime and isAuto come from the save. Entry i maps to quest i, so more than 11 saved
	/// entries would index past the list, while fewer leave the remaining quests unchanged.
	/// </summary>
	public void SetData(string data)
	{
		if (data == string.Empty)
		{
			return;
		}
		QuestInfo[] array = JsonFx.Json.JsonReader.Deserialize<QuestInfo[]>(data);
		for (int i = 0; i < array.Length; i++)
		{
			this.questList[i].level = array[i].level;
			this.questList[i].isOpen = array[i].isOpen;
			this.questList[i].sumTime = array[i].sumTime;
			this.questList[i].isAuto = array[i].isAuto;
		}
	}
}
