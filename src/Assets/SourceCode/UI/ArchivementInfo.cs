/*
 * Holds one achievement: the level and count inherited from ArchivementInfoClass, plus an
 * archivementID that is kept out of JSON. GetMaxCount gives the goal for the current level and
 * feeds the title text, the progress bar, CanReward and DoLevelUp. The jewel reward also grows
 * with the level. IncreaseCount raises the Archivement new-badge alarm only when the count first
 * reaches the goal.
 */
using UnityEngine;
using JsonFx.Json;
using Server20;

// 업적 한 개. 단계(level)마다 목표 횟수와 보상이 커진다.
public class ArchivementInfo : ArchivementInfoClass
{
	[JsonIgnore]
	public eArchivementID archivementID;

	public ArchivementInfo(eArchivementID archivementID)
	{
		this.archivementID = archivementID;
	}

	public void IncreaseCount(int amount)
	{
		// Read before the addition, so the alarm fires only on the step from not rewardable to
		// rewardable and not on every later increase.
		bool couldReward = CanReward();

		count += amount;

		if (!couldReward && CanReward())
		{
			SingletonMono_Destroyable<AlramManager>.Instance.SetShowNew(eAlramType.Archivement);
		}
	}

	public void SetData(ArchivementInfoClass data)
	{
		// Keeps the level at 1 or more so goals and rewards never come out as zero; a stored level
		// of 0 becomes 1.
		level = Mathf.Max(1, data.level);
		count = data.count;
	}

	public string GetTitle()
	{
		switch (archivementID)
		{
		case eArchivementID.ClearStage:
			return string.Format(Locale.Text("스테이지 {0}회 클리어"), GetMaxCount().ToNumberFormat());
		case eArchivementID.ClearBossStage:
			return string.Format(Locale.Text("보스 스테이지 {0}회 클리어"), GetMaxCount().ToNumberFormat());
		case eArchivementID.ClearDungeon:
			return string.Format(Locale.Text("던전 {0}회 클리어"), GetMaxCount().ToNumberFormat());
		case eArchivementID.TeamMember:
			return string.Format(Locale.Text("영웅 {0}명 모집"), GetMaxCount().ToNumberFormat());
		case eArchivementID.ArtifactList:
			return string.Format(Locale.Text("유물 {0}개 구매"), GetMaxCount().ToNumberFormat());
		case eArchivementID.NormalPvPWin:
			return string.Format(Locale.Text("일반 PvP {0}회 승리"), GetMaxCount().ToNumberFormat());
		case eArchivementID.SeasonPvPWin:
			return string.Format(Locale.Text("시즌 PvP {0}회 승리"), GetMaxCount().ToNumberFormat());
		case eArchivementID.BeginnerPvPWin:
			return string.Format(Locale.Text("초급 PvP {0}회 승리"), GetMaxCount().ToNumberFormat());
		case eArchivementID.IntermediatePvPWin:
			return string.Format(Locale.Text("중급 PvP {0}회 승리"), GetMaxCount().ToNumberFormat());
		case eArchivementID.ExpertPvPWin:
			return string.Format(Locale.Text("고급 PvP {0}회 승리"), GetMaxCount().ToNumberFormat());
		}

		// IDs without a case of their own use a generic title with the same goal number.
		return string.Format(Locale.Text("업적 {0}회 달성"), GetMaxCount().ToNumberFormat());
	}

	/// <summary>
	/// The goal grows with the level. At level 3, ClearStage needs 300, ClearBossStage and
	/// TeamMember need 3, ArtifactList needs 6 and every other ID needs 30.
	/// </summary>
	public long GetMaxCount()
	{
		switch (archivementID)
		{
		case eArchivementID.ClearStage:
			return 100L * level;
		case eArchivementID.ClearBossStage:
		case eArchivementID.TeamMember:
			return level;
		case eArchivementID.ArtifactList:
			return 2L * level;
		}

		return 10L * level;
	}

	public long GetCurrentCount()
	{
		return count;
	}

	public float GetProgress()
	{
		// Float division, clamped: a count of 150 against a goal of 300 gives 0.5, and any
		// overshoot stays at 1.
		return Mathf.Clamp((float)count / GetMaxCount(), 0f, 1f);
	}

	public bool CanReward()
	{
		return count >= GetMaxCount();
	}

	/// <summary>
	/// The count is not reset, so it carries over and must reach the larger goal of the next level
	/// before another level-up.
	/// </summary>
	public void DoLevelUp()
	{
		if (!CanReward())
			return;

		level++;
	}

	public eAssetType GetRewardAsset()
	{
		return eAssetType.Jewel;
	}

	public long GetRewardAmount()
	{
		// For example, level 4 pays 40 jewels.
		return 10L * level;
	}

	public UIAtlas GetAtlas()
	{
		return SingletonMono_Destroyable<UIManager>.Instance.uiIcon;
	}

	public string GetIcon()
	{
		return string.Format("archivement_{0}", archivementID.ToString().ToLowerInvariant());
	}
}
