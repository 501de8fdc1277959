using UnityEngine;
using JsonFx.Json;
using Server20;

// 월드맵 NPC 자리 한 개. 저장되는 값은 WorldMapNPCInfoClass 이다.
public class WorldMapNPCInfo : WorldMapNPCInfoClass
{
	[JsonIgnore]
	public eNPCSpotID spotID = eNPCSpotID.None;
	[JsonIgnore]
	public ePosDirection direction = ePosDirection.Center;
	[JsonIgnore]
	public Vector3 pos = Vector3.zero;

	public WorldMapNPCInfo(int spotIndex, eNPCSpotID spotID, eNPCID allocatedNPC, ePosDirection direction)
	{
		this.spotIndex = spotIndex;
		this.spotID = spotID;
		this.allocatedNPC = allocatedNPC;
		this.direction = direction;
	}

	// 배치된 NPC 가 없는 자리
	public bool IsEmpty()
	{
		return !System.Enum.IsDefined(typeof(eNPCID), allocatedNPC);
	}

	// 애니메이션 이름 앞부분 (예: AlchemistIdle)
	public string GetUnitAniName()
	{
		return allocatedNPC.ToString();
	}
}
