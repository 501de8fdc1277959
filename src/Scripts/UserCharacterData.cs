/*
 * Builds the player's character roster in code, giving each unit five skills chosen by its job and
 * stat grades chosen by its job and priceGrade, then serves roster queries, formation resets and
 * save/load. There are two rosters: prologueCharacterList, filled with boosted units only while
 * the prologue is unfinished, and characterList, which is always filled and then sorted by
 * priceGrade. GetCharacterList picks between them from userData on every call, and all queries and
 * ResetPosition read through it. ToJson writes only characterList, and SetData merges saved JSON
 * by unitID onto characters the constructor already built, so construction must come first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using JsonFx.Json;

/// <summary>
/// Holds both rosters and the shared baseStat array. The parameterless constructor leaves userData
/// unset and adds no characters, so GetCharacterList and every method that goes through it depend
/// on the UserData constructor having been used.
/// </summary>
public class UserCharacterData {
	/// <summary>
	/// Full unit catalogue, written by ToJson and restored by SetData. After construction it holds
	/// the units listed in the constructor in ascending priceGrade order. SetData looks entries up
	/// by unitID and takes the first match, so if a unitID appeared twice here only the earlier
	/// copy would receive saved data.
	/// </summary>
	public List<UserCharacterInfo> characterList = new List<UserCharacterInfo>();
	/// <summary>
	/// Separate instances used only while the prologue is unfinished. Units that also appear in
	/// characterList, such as Sentry, GrandKnight or Vanquisher, are built by their own new calls
	/// here. This list is neither written by ToJson nor restored by SetData.
	/// </summary>
	public List<UserCharacterInfo> prologueCharacterList = new List<UserCharacterInfo>();
	/// <summary>
	/// Fourteen slots indexed by casting Server20.eBaseStat values. The constructor writes eight of
	/// them and the rest keep the float default of 0. The same array object is handed to every
	/// character's SetDefaultStat, so it has to be filled before any character is built, which is
	/// why those writes come first in the constructor.
	/// </summary>
	public float[] baseStat = new float[14];

	//캐릭터정보주면서 만들어야 스킬에 쓰는 기본 스텟까지 만들수있음
	public UserCharacterData() { }

	//userdata에서 따로 만들면안됨 준비된게 너무 늦어짐
	//기본 스텟을 정하고 캐릭정보를 만들기때문에 이걸 캐릭터정보에 먼저 준비해야됨
	private UserData userData;
	/// <summary>
	/// Steps run in a fixed order: userData is stored, baseStat is filled, the prologue roster is
	/// built if the prologue is unfinished, the main catalogue is built, and only then is the
	/// catalogue sorted by priceGrade.
	/// </summary>
	public UserCharacterData(UserData userData) {
		// Stored before any character is built. GetCharacterList reads it on every later call, and
		// each UserCharacterInfo below is also given this same UserData.
		this.userData = userData;

		// These become the defaults every character receives through SetDefaultStat(baseStat): 15
		// for AttackSpeed, 50 for MoveSpeed, and 10 for both CriticalRate and
		// SpecialSkillCoolTime. The four zero writes after them match the array's default and only
		// make those entries explicit.
		baseStat[(int)Server20.eBaseStat.AttackSpeed] = 15F;
		// All characters are built after these writes, so each SetDefaultStat call sees these
		// values. A write placed after the character blocks would come too late for those calls.
		baseStat[(int)Server20.eBaseStat.MoveSpeed] = 50F;
		baseStat[(int)Server20.eBaseStat.CriticalRate] = 10F;
		baseStat[(int)Server20.eBaseStat.SpecialSkillCoolTime] = 10F;
		baseStat[(int)Server20.eBaseStat.IncreaseDefaultAttack] = 0F;
		baseStat[(int)Server20.eBaseStat.IncreaseSkillDamage] = 0F;
		baseStat[(int)Server20.eBaseStat.DecreasseSkillCoolTime] = 0F;
		baseStat[(int)Server20.eBaseStat.RegenHP] = 0F;
		
		// Reused for every unit below. Each block assigns a fresh instance before filling it, so
		// no two list entries share an object.
		UserCharacterInfo newCharacter = null;
		
				
		//튜토리얼 캐릭터들
		if(userData.IsFinishedShowPrologue() == false) {
			// Every unit block follows the same steps: create with userData, set unitID,
			// purchased, priceGrade and position, run SetSkill, then SetDefaultStat, then add to a
			// list. priceGrade must be assigned before SetDefaultStat, because that method picks
			// its grade row from it.
			newCharacter = new UserCharacterInfo(userData);
			newCharacter.unitID = Server20.eUnitID.Sentry;
			newCharacter.purchased = false;
			newCharacter.priceGrade = 5;
			newCharacter.allPosition = Server20.eUnitPosition.A;
			SetSkill(newCharacter);
			SetDefaultStat(newCharacter);
			// Units are added in build order, so list order and position letters both run from A
			// to I, filling the prologue All formation from the start.
			prologueCharacterList.Add(newCharacter);

			// GrandKnight sets no priceGrade here, so SetDefaultStat picks its grade row from
			// whatever value UserCharacterInfo starts with. The loop below sets priceGrade to 5,
			// but SetDefaultStat is not called again after it.
			newCharacter = new UserCharacterInfo(userData);
			newCharacter.unitID = Server20.eUnitID.GrandKnight;
			// Only GrandKnight and Xslayer start purchased in the prologue roster. The boost loop
			// below leaves purchased alone, so the other seven stay unpurchased while still
			// holding positions.
			newCharacter.purchased = true;
			newCharacter.allPosition = Server20.eUnitPosition.B;
			SetSkill(newCharacter);
			SetDefaultStat(newCharacter);
			prologueCharacterList.Add(newCharacter);

			newCharacter = new UserCharacterInfo(userData);
			newCharacter.unitID = Server20.eUnitID.Vanquisher;
			newCharacter.purchased = false;
			newCharacter.priceGrade = 4;
			newCharacter.allPosition = Server20.eUnitPosition.C;
			SetSkill(newCharacter);
			SetDefaultStat(newCharacter);
			prologueCharacterList.Add(newCharacter);

			// Xslayer's grade and reinforceLevel are set here, but the loop below overwrites
			// grade, priceGrade and reinforceLevel for every prologue unit, so those values do not
			// survive it; its unitID, purchased flag and position do.
			newCharacter = new UserCharacterInfo(userData);
			newCharacter.unitID = Server20.eUnitID.Xslayer;
			newCharacter.purchased = true;
			newCharacter.priceGrade = 5;
			newCharacter.grade = 5;
			newCharacter.allPosition = Server20.eUnitPosition.D;
			newCharacter.reinforceLevel = 10000;
			SetSkill(newCharacter);
			SetDefaultStat(newCharacter);
			prologueCharacterList.Add(newCharacter);

			newCharacter = new UserCharacterInfo(userData);
			newCharacter.unitID = Server20.eUnitID.Darkwizard;
			newCharacter.purchased = false;
			newCharacter.priceGrade = 4;
			newCharacter.allPosition = Server20.eUnitPosition.E;
			SetSkill(newCharacter);
			SetDefaultStat(newCharacter);
			prologueCharacterList.Add(newCharacter);
			
			newCharacter = new UserCharacterInfo(userData);
			newCharacter.unitID = Server20.eUnitID.Shaman;
			newCharacter.purchased = false;
			newCharacter.priceGrade = 4;
			newCharacter.allPosition = Server20.eUnitPosition.F;
			SetSkill(newCharacter);
			SetDefaultStat(newCharacter);
			prologueCharacterList.Add(newCharacter);

			newCharacter = new UserCharacterInfo(userData);
			newCharacter.unitID = Server20.eUnitID.Wisp;
			newCharacter.purchased = false;
			newCharacter.priceGrade = 2;
			newCharacter.allPosition = Server20.eUnitPosition.G;
			SetSkill(newCharacter);
			SetDefaultStat(newCharacter);
			prologueCharacterList.Add(newCharacter);
			
			newCharacter = new UserCharacterInfo(userData);
			newCharacter.unitID = Server20.eUnitID.Icefairy;
			newCharacter.purchased = false;
			newCharacter.priceGrade = 5;
			newCharacter.allPosition = Server20.eUnitPosition.H;
			SetSkill(newCharacter);
			SetDefaultStat(newCharacter);
			prologueCharacterList.Add(newCharacter);

			newCharacter = new UserCharacterInfo(userData);
			newCharacter.unitID = Server20.eUnitID.Mysticdeadshot;
			newCharacter.purchased = false;
			newCharacter.priceGrade = 5;
			newCharacter.allPosition = Server20.eUnitPosition.I;
			SetSkill(newCharacter);
			SetDefaultStat(newCharacter);
			prologueCharacterList.Add(newCharacter);
			

			//들어간 캐릭들에 템,레벨 강제로 올림
			for(int i = 0; i < prologueCharacterList.Count; i++) {
				// character refers to the stored list entry, so the writes below change the
				// prologue units themselves.
				UserCharacterInfo character = prologueCharacterList[i];
				character.priceGrade = 5;
				character.grade = 5;
				character.reinforceLevel = 8900000;
				character.level = 8900000;
				// GetAllSkillList is called again for the loop test and for each element access,
				// so the loop relies on it returning the same skills in the same order on each
				// call.
				for(int j = 0; j < character.GetAllSkillList().Count; j++) {
					Server20.SkillDataClass skill = character.GetAllSkillList()[j];
					skill.level = 205;
				}
			}
		}
		
		// The main catalogue is built in every case, so during the prologue both rosters exist at
		// once. Only GrandKnight, Necromancer, Windlasher and Marksman start purchased, with All
		// positions B, D, E and F. Every unit after them starts unpurchased with position None.
		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.GrandKnight;
		newCharacter.purchased = true;
		newCharacter.priceGrade = 1;
		newCharacter.allPosition = Server20.eUnitPosition.B;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		// The four purchased starters all take priceGrade 1, so after the final sort they fall in
		// the first group together with the other grade 1 units.
		characterList.Add(newCharacter);
			
		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Necromancer;
		newCharacter.purchased = true;
		newCharacter.priceGrade = 1;
		newCharacter.allPosition = Server20.eUnitPosition.D;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);
		
		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Windlasher;
		newCharacter.purchased = true;
		newCharacter.priceGrade = 1;
		newCharacter.allPosition = Server20.eUnitPosition.E;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);
		
		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Marksman;
		newCharacter.purchased = true;
		newCharacter.priceGrade = 1;
		newCharacter.allPosition = Server20.eUnitPosition.F;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);
		
		// Master is the first unpurchased unit. It still has priceGrade 1, so SetDefaultStat gives
		// it its job's base row, and the sort keeps it in the grade 1 group.
		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Master;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 1;
		// Position None keeps this unit out of GetAllocatedCharacterList for All, and being
		// unpurchased keeps it out of the purchased queries. It is still returned by
		// GetUnPurchasedCharacterList and in the second block of GetAllCharacterList.
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Whitemage;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 1;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Druid;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 1;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Lord;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 1;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Champion;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 1;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		// From here on, priceGrade varies between 1 and 5 from unit to unit. It drives both the
		// grade row that SetDefaultStat applies now and the unit's place after the sort at the end
		// of the constructor.
		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Bowrider;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 2;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		// Hknight takes priceGrade 3, so SetDefaultStat applies the grade 3 row of whatever job
		// Util.GetUnitJob reports for it.
		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Hknight;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 3;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Spearmanx;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 1;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Archmagef;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 1;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		// NightBlade takes priceGrade 4 while its neighbours take 1 to 3, so the final sort moves
		// it well away from them.
		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.NightBlade;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 4;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Enchantress;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 3;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Redmage;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 1;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.OrcAssassin;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 1;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		// Shaman is also in the prologue roster, where it was built with priceGrade 4. This copy
		// has priceGrade 1, so its grade row from SetDefaultStat can differ from the prologue
		// copy's, and only this copy is saved and restored.
		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Shaman;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 1;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Whitecleric;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 1;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		// Masterofdarkness is one of the priceGrade 5 units, so it gets its job's top row and ends
		// up in the last group after the sort.
		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Masterofdarkness;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 5;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Ranger;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 2;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Elfranger;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 2;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Horseman;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 2;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Fencer;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 1;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Masterbowman;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 2;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Heavycamelrider;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 3;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Scribe;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 3;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Seeress;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 2;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Hunteress;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 4;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Greatmagef;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 2;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		// Sentry is built here with priceGrade 5 and no position, separate from the prologue
		// Sentry that holds position A.
		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Sentry;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 5;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Shyde;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 2;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Blackknight;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 4;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Goldenwarrior;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 3;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Fanatic;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 3;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Fireslicer1;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 3;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		// Xslayer is unpurchased here with position None, unlike the purchased, positioned
		// prologue copy, and it keeps the grade and reinforceLevel that UserCharacterInfo starts
		// with.
		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Xslayer;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 5;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Slicer;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 2;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Mountedbowman;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 3;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Strongbowbow;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 2;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Darkwizard;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 4;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Prophetess;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 4;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Enlightenedarchmage;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 2;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);
		
		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Msorcerer;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 4;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Tempestmage;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 1;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Menchantress;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 2;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Xadept;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 2;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Celestial;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 5;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Rogueknightfemale;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 3;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Blizzard;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 4;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Acolyte;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 3;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Cotinga;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 3;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Assassinbow;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 4;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Icefairy;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 5;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Woodlandenchanter;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 4;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Efraim;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 4;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Adeptn;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 3;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Elvengs;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 3;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Archnecromancer;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 5;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Elvishbladedancer;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 5;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Mysticdeadshot;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 5;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Zealot;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 2;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		// Vanquisher and Wisp take priceGrade 3 here, while their prologue copies were built with
		// 4 and 2, so each copy gets a different grade row from SetDefaultStat.
		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Vanquisher;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 3;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Wisp;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 3;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		newCharacter = new UserCharacterInfo(userData);
		newCharacter.unitID = Server20.eUnitID.Humanqueen;
		newCharacter.purchased = false;
		newCharacter.priceGrade = 4;
		newCharacter.allPosition = Server20.eUnitPosition.None;
		SetSkill(newCharacter);
		SetDefaultStat(newCharacter);
		characterList.Add(newCharacter);

		// Orders the catalogue by ascending priceGrade, so grade 1 units come first and grade 5
		// units last. List.Sort is not stable, so units that share a priceGrade may not keep the
		// order in which they were added. Methods below that do not sort their results return
		// units in this order after the prologue.
		characterList.Sort((UserCharacterInfo a, UserCharacterInfo b) => { return a.priceGrade.CompareTo(b.priceGrade); });
	}


	/// <summary>
	/// Appends exactly five skills chosen by the unit's job and then fills the two shorter lists
	/// from them. A job not listed in the switch adds nothing, and GetRange(0,4) then throws
	/// ArgumentException because the list has fewer than four items.
	/// </summary>
	private void SetSkill(UserCharacterInfo character) {
		switch(Util.GetUnitJob(character.unitID)) {
		case Server20.eUnitJob.Assassin:
			// The third argument is the skill's index. Reading Count before each Add gives 0, 1,
			// 2, 3 and 4 on an empty list; if the character already had skills, the numbering
			// continues from them.
			character.skillDataList.Add(new SkillData(character, Server20.eSkillID.LastHit, character.skillDataList.Count));
			character.skillDataList.Add(new SkillData(character, Server20.eSkillID.HPSteel, character.skillDataList.Count));
			character.skillDataList.Add(new SkillData(character, Server20.eSkillID.Slaughter, character.skillDataList.Count));
			character.skillDataList.Add(new SkillData(character, Server20.eSkillID.Smoke, character.skillDataList.Count));
			character.skillDataList.Add(new SkillData(character, Server20.eSkillID.PoisonCloud, character.skillDataList.Count));
			break;
		// WarriorDelaer and Knight share Blow, HeroSmash, GroundRockHit and EarthQuake in the same
		// slots and differ only at index 3, where they have RageOfBlood and FireHorse.
		case Server20.eUnitJob.WarriorDelaer:
			character.skillDataList.Add(new SkillData(character, Server20.eSkillID.Blow, character.skillDataList.Count));
			character.skillDataList.Add(new SkillData(character, Server20.eSkillID.HeroSmash, character.skillDataList.Count));
			character.skillDataList.Add(new SkillData(character, Server20.eSkillID.GroundRockHit,character.skillDataList.Count));
			character.skillDataList.Add(new SkillData(character, Server20.eSkillID.RageOfBlood,character.skillDataList.Count));
			character.skillDataList.Add(new SkillData(character, Server20.eSkillID.EarthQuake, character.skillDataList.Count));
			break;
		// WarriorTanker also starts with Blow, but it has Gigantic at index 2 and GroundRockHit at
		// index 3. Code that reads skills by index therefore sees different skills there for
		// tankers than for the other melee jobs.
		case Server20.eUnitJob.WarriorTanker:
			character.skillDataList.Add(new SkillData(character, Server20.eSkillID.Blow, character.skillDataList.Count));
			character.skillDataList.Add(new SkillData(character, Server20.eSkillID.ShieldHit, character.skillDataList.Count));
			character.skillDataList.Add(new SkillData(character, Server20.eSkillID.Gigantic, character.skillDataList.Count));
			character.skillDataList.Add(new SkillData(character, Server20.eSkillID.GroundRockHit,character.skillDataList.Count));
			character.skillDataList.Add(new SkillData(character, Server20.eSkillID.SpikyAura, character.skillDataList.Count));
			break;
		case Server20.eUnitJob.Knight:
			character.skillDataList.Add(new SkillData(character, Server20.eSkillID.Blow, character.skillDataList.Count));
			character.skillDataList.Add(new SkillData(character, Server20.eSkillID.HeroSmash, character.skillDataList.Count));
			character.skillDataList.Add(new SkillData(character, Server20.eSkillID.GroundRockHit,character.skillDataList.Count));
			character.skillDataList.Add(new SkillData(character, Server20.eSkillID.FireHorse, character.skillDataList.Count));
			character.skillDataList.Add(new SkillData(character, Server20.eSkillID.EarthQuake, character.skillDataList.Count));
			break;
		case Server20.eUnitJob.Range:
			character.skillDataList.Add(new SkillData(character, Server20.eSkillID.MagicArrow, character.skillDataList.Count));
			character.skillDataList.Add(new SkillData(character, Server20.eSkillID.MultiShot, character.skillDataList.Count));
			character.skillDataList.Add(new SkillData(character, Server20.eSkillID.AttackSpeedBuff, character.skillDataList.Count));
			character.skillDataList.Add(new SkillData(character, Server20.eSkillID.RapidShot, character.skillDataList.Count));
			character.skillDataList.Add(new SkillData(character, Server20.eSkillID.ArrowRain, character.skillDataList.Count));
			break;
		case Server20.eUnitJob.Mage:
			character.skillDataList.Add(new SkillData(character, Server20.eSkillID.IceExplosion, character.skillDataList.Count));
			character.skillDataList.Add(new SkillData(character, Server20.eSkillID.ElectricExplosion, character.skillDataList.Count));
			character.skillDataList.Add(new SkillData(character, Server20.eSkillID.BigFireBall, character.skillDataList.Count));
			character.skillDataList.Add(new SkillData(character, Server20.eSkillID.LightningBolt, character.skillDataList.Count));
			character.skillDataList.Add(new SkillData(character, Server20.eSkillID.Meteo, character.skillDataList.Count));
			break;
		case Server20.eUnitJob.DarkMage:
			character.skillDataList.Add(new SkillData(character, Server20.eSkillID.DarknessArrow, character.skillDataList.Count));
			character.skillDataList.Add(new SkillData(character, Server20.eSkillID.Blind, character.skillDataList.Count));
			character.skillDataList.Add(new SkillData(character, Server20.eSkillID.DeathExplosion, character.skillDataList.Count));
			character.skillDataList.Add(new SkillData(character, Server20.eSkillID.BlackHole, character.skillDataList.Count));
			character.skillDataList.Add(new SkillData(character, Server20.eSkillID.SkullMissile, character.skillDataList.Count));
			break;
		case Server20.eUnitJob.Healer:
			character.skillDataList.Add(new SkillData(character, Server20.eSkillID.MinorHeal, character.skillDataList.Count));
			character.skillDataList.Add(new SkillData(character, Server20.eSkillID.HolyDefense, character.skillDataList.Count));
			character.skillDataList.Add(new SkillData(character, Server20.eSkillID.LightExplosion, character.skillDataList.Count));
			character.skillDataList.Add(new SkillData(character, Server20.eSkillID.Blessing, character.skillDataList.Count));
			character.skillDataList.Add(new SkillData(character, Server20.eSkillID.GodShield, character.skillDataList.Count));
			break;
		case Server20.eUnitJob.Buffer:
			character.skillDataList.Add(new SkillData(character, Server20.eSkillID.Sleep, character.skillDataList.Count));
			character.skillDataList.Add(new SkillData(character, Server20.eSkillID.Clean, character.skillDataList.Count));
			character.skillDataList.Add(new SkillData(character, Server20.eSkillID.WaterHorse, character.skillDataList.Count));
			character.skillDataList.Add(new SkillData(character, Server20.eSkillID.BloodLust, character.skillDataList.Count));
			character.skillDataList.Add(new SkillData(character, Server20.eSkillID.DotHeal, character.skillDataList.Count));
			break;
		}

		// skillDataList1 gets the first four skills and skillDataList2 the first three. For a
		// Mage, list 1 holds IceExplosion, ElectricExplosion, BigFireBall and LightningBolt, list
		// 2 drops LightningBolt, and Meteo, the fifth skill, is only in skillDataList. GetRange
		// builds new lists, so adding or removing skills in one list does not change the others.
		character.skillDataList1.AddRange(character.skillDataList.GetRange(0,4));
		character.skillDataList2.AddRange(character.skillDataList.GetRange(0,3));
	}

	/// <summary>
	/// Writes eight stat grades from the job's base row and then, for priceGrade 2 to 5, overwrites
	/// some or all of them with that grade's row. The final grades are passed into the character
	/// together with baseStat. The bool result is always false, and the constructor does not use
	/// it.
	/// </summary>
	private bool SetDefaultStat(UserCharacterInfo character) {
		switch(Util.GetUnitJob(character.unitID)) {
		case Server20.eUnitJob.Assassin:
			// Example, Assassin with priceGrade 3: the base row is overwritten to Att 5, Def 4,
			// Dex 3, Int 3, AttackRange 3, SpecialSkillRange 2 and CriticalRate 2, while Luck,
			// which no Assassin grade case writes, stays at the base 5.
			character.baseStatGrade[(int)Server20.eCharacterStat.Att] = 4;
			character.baseStatGrade[(int)Server20.eCharacterStat.Def] = 2;
			character.baseStatGrade[(int)Server20.eCharacterStat.Dex] = 1;
			character.baseStatGrade[(int)Server20.eCharacterStat.Int] = 1;
			character.baseStatGrade[(int)Server20.eCharacterStat.AttackRange] = 1;
			character.baseStatGrade[(int)Server20.eCharacterStat.SpecialSkillRange] = 1;
			character.baseStatGrade[(int)Server20.eCharacterStat.CriticalRate] = 1;
			character.baseStatGrade[(int)Server20.eCharacterStat.Luck] = 5;
			// A priceGrade outside 2 to 5, including 1, matches no case and leaves the base row in
			// place. The same holds for every job below.
			switch(character.priceGrade) {
			// Grade 2 raises Def and every stat from Dex down to CriticalRate by one over the base
			// row, leaving Att at 4.
			case 2:
				character.baseStatGrade[(int)Server20.eCharacterStat.Att] = 4;
				character.baseStatGrade[(int)Server20.eCharacterStat.Def] = 3;
				character.baseStatGrade[(int)Server20.eCharacterStat.Dex] = 2;
				character.baseStatGrade[(int)Server20.eCharacterStat.Int] = 2;
				character.baseStatGrade[(int)Server20.eCharacterStat.AttackRange] = 2;
				character.baseStatGrade[(int)Server20.eCharacterStat.SpecialSkillRange] = 2; 
				character.baseStatGrade[(int)Server20.eCharacterStat.CriticalRate] = 2;
				break;
			case 3:
				character.baseStatGrade[(int)Server20.eCharacterStat.Att] = 5;
				character.baseStatGrade[(int)Server20.eCharacterStat.Def] = 4;
				character.baseStatGrade[(int)Server20.eCharacterStat.Dex] = 3;
				character.baseStatGrade[(int)Server20.eCharacterStat.Int] = 3;
				character.baseStatGrade[(int)Server20.eCharacterStat.AttackRange] = 3;
				character.baseStatGrade[(int)Server20.eCharacterStat.SpecialSkillRange] = 2; 
				character.baseStatGrade[(int)Server20.eCharacterStat.CriticalRate] = 2;
				break;
			case 4:
				character.baseStatGrade[(int)Server20.eCharacterStat.Att] = 5;
				character.baseStatGrade[(int)Server20.eCharacterStat.Def] = 4;
				character.baseStatGrade[(int)Server20.eCharacterStat.Dex] = 4;
				character.baseStatGrade[(int)Server20.eCharacterStat.Int] = 3;
				character.baseStatGrade[(int)Server20.eCharacterStat.AttackRange] = 3;
				character.baseStatGrade[(int)Server20.eCharacterStat.SpecialSkillRange] = 3; 
				character.baseStatGrade[(int)Server20.eCharacterStat.CriticalRate] = 2;
				break;
			// Grade 5 is the Assassin's top row: Att and Def 5; Dex, Int and AttackRange 4;
			// SpecialSkillRange 3; CriticalRate 2; and Luck 5 from the base row.
			case 5:
				character.baseStatGrade[(int)Server20.eCharacterStat.Att] = 5;
				character.baseStatGrade[(int)Server20.eCharacterStat.Def] = 5;
				character.baseStatGrade[(int)Server20.eCharacterStat.Dex] = 4;
				character.baseStatGrade[(int)Server20.eCharacterStat.Int] = 4;
				character.baseStatGrade[(int)Server20.eCharacterStat.AttackRange] = 4;
				character.baseStatGrade[(int)Server20.eCharacterStat.SpecialSkillRange] = 3; 
				character.baseStatGrade[(int)Server20.eCharacterStat.CriticalRate] = 2;
				break;
			}
			
			break;

		// No WarriorDelaer grade case writes Luck, so it stays 5 at every priceGrade. At
		// priceGrade 5, Att, Def and Dex reach 5 while Int stays at 4.
		case Server20.eUnitJob.WarriorDelaer:
			character.baseStatGrade[(int)Server20.eCharacterStat.Att] = 3;
			character.baseStatGrade[(int)Server20.eCharacterStat.Def] = 3;
			character.baseStatGrade[(int)Server20.eCharacterStat.Dex] = 3;
			character.baseStatGrade[(int)Server20.eCharacterStat.Int] = 2;
			character.baseStatGrade[(int)Server20.eCharacterStat.AttackRange] = 1;
			character.baseStatGrade[(int)Server20.eCharacterStat.SpecialSkillRange] = 1;
			character.baseStatGrade[(int)Server20.eCharacterStat.CriticalRate] = 1;
			character.baseStatGrade[(int)Server20.eCharacterStat.Luck] = 5;
			switch(character.priceGrade) {
			case 2:
				character.baseStatGrade[(int)Server20.eCharacterStat.Att] =3;
				character.baseStatGrade[(int)Server20.eCharacterStat.Def] =3;
				character.baseStatGrade[(int)Server20.eCharacterStat.Dex] =4;
				character.baseStatGrade[(int)Server20.eCharacterStat.Int] =3;
				character.baseStatGrade[(int)Server20.eCharacterStat.AttackRange] =2;
				character.baseStatGrade[(int)Server20.eCharacterStat.SpecialSkillRange] = 2;
				character.baseStatGrade[(int)Server20.eCharacterStat.CriticalRate] = 2;
				break;
			case 3:
				character.baseStatGrade[(int)Server20.eCharacterStat.Att] =4;
				character.baseStatGrade[(int)Server20.eCharacterStat.Def] =3;
				character.baseStatGrade[(int)Server20.eCharacterStat.Dex] =4;
				character.baseStatGrade[(int)Server20.eCharacterStat.Int] =4;
				character.baseStatGrade[(int)Server20.eCharacterStat.AttackRange] =3;
				character.baseStatGrade[(int)Server20.eCharacterStat.SpecialSkillRange] = 2;
				character.baseStatGrade[(int)Server20.eCharacterStat.CriticalRate] = 2;
				break;
			case 4:
				character.baseStatGrade[(int)Server20.eCharacterStat.Att] =5;
				character.baseStatGrade[(int)Server20.eCharacterStat.Def] =4;
				character.baseStatGrade[(int)Server20.eCharacterStat.Dex] =4;
				character.baseStatGrade[(int)Server20.eCharacterStat.Int] =4;
				character.baseStatGrade[(int)Server20.eCharacterStat.AttackRange] =3;
				character.baseStatGrade[(int)Server20.eCharacterStat.SpecialSkillRange] = 2;
				character.baseStatGrade[(int)Server20.eCharacterStat.CriticalRate] = 3;
				break;
			case 5:
				character.baseStatGrade[(int)Server20.eCharacterStat.Att] =5;
				character.baseStatGrade[(int)Server20.eCharacterStat.Def] =5;
				character.baseStatGrade[(int)Server20.eCharacterStat.Dex] =5;
				character.baseStatGrade[(int)Server20.eCharacterStat.Int] =4;
				character.baseStatGrade[(int)Server20.eCharacterStat.AttackRange] =4;
				character.baseStatGrade[(int)Server20.eCharacterStat.SpecialSkillRange] = 3;
				character.baseStatGrade[(int)Server20.eCharacterStat.CriticalRate] = 3;
				break;
			}
			break;

		// Grade cases for tankers leave Def, Dex and CriticalRate alone, so those stay 5 at every
		// priceGrade. Example, priceGrade 4: Att 3, Def 5, Dex 5, Int 4, AttackRange 2,
		// SpecialSkillRange 3, CriticalRate 5, Luck 2. Case 2 writes AttackRange 1 and Luck 1, the
		// same values as the base row.
		case Server20.eUnitJob.WarriorTanker:
			character.baseStatGrade[(int)Server20.eCharacterStat.Att] = 1;
			character.baseStatGrade[(int)Server20.eCharacterStat.Def] = 5;
			character.baseStatGrade[(int)Server20.eCharacterStat.Dex] = 5;
			character.baseStatGrade[(int)Server20.eCharacterStat.Int] = 2;
			character.baseStatGrade[(int)Server20.eCharacterStat.AttackRange] = 1;
			character.baseStatGrade[(int)Server20.eCharacterStat.SpecialSkillRange] = 1;
			character.baseStatGrade[(int)Server20.eCharacterStat.CriticalRate] = 5;
			character.baseStatGrade[(int)Server20.eCharacterStat.Luck] = 1;
			switch(character.priceGrade) {
			case 2:
				character.baseStatGrade[(int)Server20.eCharacterStat.Att] =2;
				character.baseStatGrade[(int)Server20.eCharacterStat.Int] =3;
				character.baseStatGrade[(int)Server20.eCharacterStat.AttackRange] =1;
				character.baseStatGrade[(int)Server20.eCharacterStat.SpecialSkillRange] = 2;
				character.baseStatGrade[(int)Server20.eCharacterStat.Luck] =1;
				break;
			case 3:
				character.baseStatGrade[(int)Server20.eCharacterStat.Att] =2;
				character.baseStatGrade[(int)Server20.eCharacterStat.Int] =4;
				character.baseStatGrade[(int)Server20.eCharacterStat.AttackRange] =1;
				character.baseStatGrade[(int)Server20.eCharacterStat.SpecialSkillRange] = 2;
				character.baseStatGrade[(int)Server20.eCharacterStat.Luck] =2;
				break;
			case 4:
				character.baseStatGrade[(int)Server20.eCharacterStat.Att] =3;
				character.baseStatGrade[(int)Server20.eCharacterStat.Int] =4;
				character.baseStatGrade[(int)Server20.eCharacterStat.AttackRange] =2;
				character.baseStatGrade[(int)Server20.eCharacterStat.SpecialSkillRange] = 3;
				character.baseStatGrade[(int)Server20.eCharacterStat.Luck] =2;
				break;
			case 5:
				character.baseStatGrade[(int)Server20.eCharacterStat.Att] =4;
				character.baseStatGrade[(int)Server20.eCharacterStat.Int] =5;
				character.baseStatGrade[(int)Server20.eCharacterStat.AttackRange] =3;
				character.baseStatGrade[(int)Server20.eCharacterStat.SpecialSkillRange] = 4;
				character.baseStatGrade[(int)Server20.eCharacterStat.Luck] =3;
				break;
			}
			break;

		// No Knight grade case writes Luck, so every Knight keeps Luck 5. CriticalRate climbs from
		// 1 in the base row to 2, 4, 4 and 5 across priceGrade 2 to 5.
		case Server20.eUnitJob.Knight:
			character.baseStatGrade[(int)Server20.eCharacterStat.Att] = 3;
			character.baseStatGrade[(int)Server20.eCharacterStat.Def] = 3;
			character.baseStatGrade[(int)Server20.eCharacterStat.Dex] = 4;
			character.baseStatGrade[(int)Server20.eCharacterStat.Int] = 1;
			character.baseStatGrade[(int)Server20.eCharacterStat.AttackRange] = 1;
			character.baseStatGrade[(int)Server20.eCharacterStat.SpecialSkillRange] = 1;
			character.baseStatGrade[(int)Server20.eCharacterStat.CriticalRate] = 1;
			character.baseStatGrade[(int)Server20.eCharacterStat.Luck] = 5;
			switch(character.priceGrade) {
			case 2:
				character.baseStatGrade[(int)Server20.eCharacterStat.Att] =3;
				character.baseStatGrade[(int)Server20.eCharacterStat.Def] =4;
				character.baseStatGrade[(int)Server20.eCharacterStat.Dex] =4;
				character.baseStatGrade[(int)Server20.eCharacterStat.Int] =2;
				character.baseStatGrade[(int)Server20.eCharacterStat.AttackRange] =1;
				character.baseStatGrade[(int)Server20.eCharacterStat.SpecialSkillRange] = 2;
				character.baseStatGrade[(int)Server20.eCharacterStat.CriticalRate] = 2;
				break;
			case 3:
				character.baseStatGrade[(int)Server20.eCharacterStat.Att] =4;
				character.baseStatGrade[(int)Server20.eCharacterStat.Def] =4;
				character.baseStatGrade[(int)Server20.eCharacterStat.Dex] =4;
				character.baseStatGrade[(int)Server20.eCharacterStat.Int] =3;
				character.baseStatGrade[(int)Server20.eCharacterStat.AttackRange] =2;
				character.baseStatGrade[(int)Server20.eCharacterStat.SpecialSkillRange] = 3;
				character.baseStatGrade[(int)Server20.eCharacterStat.CriticalRate] = 4;
				break;
			case 4:
				character.baseStatGrade[(int)Server20.eCharacterStat.Att] =5;
				character.baseStatGrade[(int)Server20.eCharacterStat.Def] =4;
				character.baseStatGrade[(int)Server20.eCharacterStat.Dex] =4;
				character.baseStatGrade[(int)Server20.eCharacterStat.Int] =4;
				character.baseStatGrade[(int)Server20.eCharacterStat.AttackRange] =3;
				character.baseStatGrade[(int)Server20.eCharacterStat.SpecialSkillRange] = 3;
				character.baseStatGrade[(int)Server20.eCharacterStat.CriticalRate] = 4;
				break;
			case 5:
				character.baseStatGrade[(int)Server20.eCharacterStat.Att] =5;
				character.baseStatGrade[(int)Server20.eCharacterStat.Def] =4;
				character.baseStatGrade[(int)Server20.eCharacterStat.Dex] =5;
				character.baseStatGrade[(int)Server20.eCharacterStat.Int] =4;
				character.baseStatGrade[(int)Server20.eCharacterStat.AttackRange] =3;
				character.baseStatGrade[(int)Server20.eCharacterStat.SpecialSkillRange] = 4;
				character.baseStatGrade[(int)Server20.eCharacterStat.CriticalRate] = 5;
				break;
			}
			break;


		// No Range grade case writes AttackRange, so ranged units keep AttackRange 5 at every
		// priceGrade. Luck rises 1, 2, 3, 4 and 5 across priceGrade 1 to 5.
		case Server20.eUnitJob.Range:
			character.baseStatGrade[(int)Server20.eCharacterStat.Att] = 4;
			character.baseStatGrade[(int)Server20.eCharacterStat.Def] = 2;
			character.baseStatGrade[(int)Server20.eCharacterStat.Dex] = 1;
			character.baseStatGrade[(int)Server20.eCharacterStat.Int] = 1;
			character.baseStatGrade[(int)Server20.eCharacterStat.AttackRange] = 5;
			character.baseStatGrade[(int)Server20.eCharacterStat.SpecialSkillRange] = 1;
			character.baseStatGrade[(int)Server20.eCharacterStat.CriticalRate] = 1;
			character.baseStatGrade[(int)Server20.eCharacterStat.Luck] = 1;
			switch(character.priceGrade) {
			case 2:
				character.baseStatGrade[(int)Server20.eCharacterStat.Att] = 4;
				character.baseStatGrade[(int)Server20.eCharacterStat.Def] = 3;
				character.baseStatGrade[(int)Server20.eCharacterStat.Dex] = 2;
				character.baseStatGrade[(int)Server20.eCharacterStat.Int] = 2;
				character.baseStatGrade[(int)Server20.eCharacterStat.SpecialSkillRange] = 1;
				character.baseStatGrade[(int)Server20.eCharacterStat.CriticalRate] = 1;
				character.baseStatGrade[(int)Server20.eCharacterStat.Luck] = 2;
				break;
			case 3:
				character.baseStatGrade[(int)Server20.eCharacterStat.Att] = 5;
				character.baseStatGrade[(int)Server20.eCharacterStat.Def] = 3;
				character.baseStatGrade[(int)Server20.eCharacterStat.Dex] = 3;
				character.baseStatGrade[(int)Server20.eCharacterStat.Int] = 2;
				character.baseStatGrade[(int)Server20.eCharacterStat.SpecialSkillRange] = 2;
				character.baseStatGrade[(int)Server20.eCharacterStat.CriticalRate] = 2;
				character.baseStatGrade[(int)Server20.eCharacterStat.Luck] = 3;
				break;
			case 4:
				character.baseStatGrade[(int)Server20.eCharacterStat.Att] = 5;
				character.baseStatGrade[(int)Server20.eCharacterStat.Def] = 4;
				character.baseStatGrade[(int)Server20.eCharacterStat.Dex] = 3;
				character.baseStatGrade[(int)Server20.eCharacterStat.Int] = 3;
				character.baseStatGrade[(int)Server20.eCharacterStat.SpecialSkillRange] = 2;
				character.baseStatGrade[(int)Server20.eCharacterStat.CriticalRate] = 2;
				character.baseStatGrade[(int)Server20.eCharacterStat.Luck] = 4;
				break;
			case 5:
				character.baseStatGrade[(int)Server20.eCharacterStat.Att] = 5;
				character.baseStatGrade[(int)Server20.eCharacterStat.Def] = 4;
				character.baseStatGrade[(int)Server20.eCharacterStat.Dex] = 4;
				character.baseStatGrade[(int)Server20.eCharacterStat.Int] = 3;
				character.baseStatGrade[(int)Server20.eCharacterStat.SpecialSkillRange] = 3;
				character.baseStatGrade[(int)Server20.eCharacterStat.CriticalRate] = 3;
				character.baseStatGrade[(int)Server20.eCharacterStat.Luck] = 5;
				break;
			}
			break;

		// Att and SpecialSkillRange are written only in the base row, so every Mage keeps Att 5
		// and SpecialSkillRange 5. The grade cases raise the other stats; for example, priceGrade
		// 5 gives Def 4, Dex 4, Int 5, AttackRange 3, CriticalRate 2 and Luck 5.
		case Server20.eUnitJob.Mage:
			character.baseStatGrade[(int)Server20.eCharacterStat.Att] = 5;
			character.baseStatGrade[(int)Server20.eCharacterStat.Def] = 1;
			character.baseStatGrade[(int)Server20.eCharacterStat.Dex] = 1;
			character.baseStatGrade[(int)Server20.eCharacterStat.Int] = 4;
			character.baseStatGrade[(int)Server20.eCharacterStat.AttackRange] = 1;
			character.baseStatGrade[(int)Server20.eCharacterStat.SpecialSkillRange] = 5;
			character.baseStatGrade[(int)Server20.eCharacterStat.CriticalRate] = 1;
			character.baseStatGrade[(int)Server20.eCharacterStat.Luck] = 1;
			switch(character.priceGrade) {
			case 2:
				character.baseStatGrade[(int)Server20.eCharacterStat.Def] = 2;
				character.baseStatGrade[(int)Server20.eCharacterStat.Dex] = 2;
				character.baseStatGrade[(int)Server20.eCharacterStat.Int] = 4;
				character.baseStatGrade[(int)Server20.eCharacterStat.AttackRange] = 1;
				character.baseStatGrade[(int)Server20.eCharacterStat.CriticalRate] = 1;
				character.baseStatGrade[(int)Server20.eCharacterStat.Luck] = 2;
				break;
			case 3:
				character.baseStatGrade[(int)Server20.eCharacterStat.Def] = 2;
				character.baseStatGrade[(int)Server20.eCharacterStat.Dex] = 3;
				character.baseStatGrade[(int)Server20.eCharacterStat.Int] = 4;
				character.baseStatGrade[(int)Server20.eCharacterStat.AttackRange] = 2;
				character.baseStatGrade[(int)Server20.eCharacterStat.CriticalRate] = 2;
				character.baseStatGrade[(int)Server20.eCharacterStat.Luck] = 3;
				break;
			case 4:
				character.baseStatGrade[(int)Server20.eCharacterStat.Def] = 3;
				character.baseStatGrade[(int)Server20.eCharacterStat.Dex] = 3;
				character.baseStatGrade[(int)Server20.eCharacterStat.Int] = 5;
				character.baseStatGrade[(int)Server20.eCharacterStat.AttackRange] = 3;
				character.baseStatGrade[(int)Server20.eCharacterStat.CriticalRate] = 2;
				character.baseStatGrade[(int)Server20.eCharacterStat.Luck] = 3;
				break;
			case 5:
				character.baseStatGrade[(int)Server20.eCharacterStat.Def] = 4;
				character.baseStatGrade[(int)Server20.eCharacterStat.Dex] = 4;
				character.baseStatGrade[(int)Server20.eCharacterStat.Int] = 5;
				character.baseStatGrade[(int)Server20.eCharacterStat.AttackRange] = 3;
				character.baseStatGrade[(int)Server20.eCharacterStat.CriticalRate] = 2;
				character.baseStatGrade[(int)Server20.eCharacterStat.Luck] = 5;
				break;
			}
			break;


		// No DarkMage grade case writes Int or SpecialSkillRange, so both stay 5. At priceGrade 5
		// the row is Att 5, Def 4, Dex 3, AttackRange 4, CriticalRate 4 and Luck 5.
		case Server20.eUnitJob.DarkMage:
			character.baseStatGrade[(int)Server20.eCharacterStat.Att] = 4;
			character.baseStatGrade[(int)Server20.eCharacterStat.Def] = 1;
			character.baseStatGrade[(int)Server20.eCharacterStat.Dex] = 1;
			character.baseStatGrade[(int)Server20.eCharacterStat.Int] = 5;
			character.baseStatGrade[(int)Server20.eCharacterStat.AttackRange] = 1;
			character.baseStatGrade[(int)Server20.eCharacterStat.SpecialSkillRange] = 5;
			character.baseStatGrade[(int)Server20.eCharacterStat.CriticalRate] = 1;
			character.baseStatGrade[(int)Server20.eCharacterStat.Luck] = 1;
			switch(character.priceGrade) {
			case 2:
				character.baseStatGrade[(int)Server20.eCharacterStat.Att] = 4;
				character.baseStatGrade[(int)Server20.eCharacterStat.Def] = 2;
				character.baseStatGrade[(int)Server20.eCharacterStat.Dex] = 2;
				character.baseStatGrade[(int)Server20.eCharacterStat.AttackRange] = 1;
				character.baseStatGrade[(int)Server20.eCharacterStat.CriticalRate] = 1;
				character.baseStatGrade[(int)Server20.eCharacterStat.Luck] = 2;
				break;
			case 3:
				character.baseStatGrade[(int)Server20.eCharacterStat.Att] = 5;
				character.baseStatGrade[(int)Server20.eCharacterStat.Def] = 3;
				character.baseStatGrade[(int)Server20.eCharacterStat.Dex] = 2;
				character.baseStatGrade[(int)Server20.eCharacterStat.AttackRange] = 2;
				character.baseStatGrade[(int)Server20.eCharacterStat.CriticalRate] = 1;
				character.baseStatGrade[(int)Server20.eCharacterStat.Luck] = 3;
				break;
			case 4:
				character.baseStatGrade[(int)Server20.eCharacterStat.Att] = 5;
				character.baseStatGrade[(int)Server20.eCharacterStat.Def] = 3;
				character.baseStatGrade[(int)Server20.eCharacterStat.Dex] = 3;
				character.baseStatGrade[(int)Server20.eCharacterStat.AttackRange] = 3;
				character.baseStatGrade[(int)Server20.eCharacterStat.CriticalRate] = 2;
				character.baseStatGrade[(int)Server20.eCharacterStat.Luck] = 4;
				break;
			case 5:
				character.baseStatGrade[(int)Server20.eCharacterStat.Att] = 5;
				character.baseStatGrade[(int)Server20.eCharacterStat.Def] = 4;
				character.baseStatGrade[(int)Server20.eCharacterStat.Dex] = 3;
				character.baseStatGrade[(int)Server20.eCharacterStat.AttackRange] = 4;
				character.baseStatGrade[(int)Server20.eCharacterStat.CriticalRate] = 4;
				character.baseStatGrade[(int)Server20.eCharacterStat.Luck] = 5;
				break;
			}
			break;

		// Healer and Buffer share one case, so both jobs get identical grade rows. Unlike most
		// jobs, every grade case here writes all eight stats, and SpecialSkillRange is 5 in every
		// row.
		case Server20.eUnitJob.Healer:
		case Server20.eUnitJob.Buffer:
			character.baseStatGrade[(int)Server20.eCharacterStat.Att] = 3;
			character.baseStatGrade[(int)Server20.eCharacterStat.Def] = 2;
			character.baseStatGrade[(int)Server20.eCharacterStat.Dex] = 2;
			character.baseStatGrade[(int)Server20.eCharacterStat.Int] = 4;
			character.baseStatGrade[(int)Server20.eCharacterStat.AttackRange] = 1;
			character.baseStatGrade[(int)Server20.eCharacterStat.SpecialSkillRange] = 5;
			character.baseStatGrade[(int)Server20.eCharacterStat.CriticalRate] = 1;
			character.baseStatGrade[(int)Server20.eCharacterStat.Luck] = 1;
			switch(character.priceGrade) {
			case 2:
				character.baseStatGrade[(int)Server20.eCharacterStat.Att] = 3;
				character.baseStatGrade[(int)Server20.eCharacterStat.Def] = 2;
				character.baseStatGrade[(int)Server20.eCharacterStat.Dex] = 3;
				character.baseStatGrade[(int)Server20.eCharacterStat.Int] = 5;
				character.baseStatGrade[(int)Server20.eCharacterStat.AttackRange] = 1;
				character.baseStatGrade[(int)Server20.eCharacterStat.SpecialSkillRange] = 5;
				character.baseStatGrade[(int)Server20.eCharacterStat.CriticalRate] = 1;
				character.baseStatGrade[(int)Server20.eCharacterStat.Luck] = 2;
				break;
			case 3:
				character.baseStatGrade[(int)Server20.eCharacterStat.Att] = 4;
				character.baseStatGrade[(int)Server20.eCharacterStat.Def] = 3;
				character.baseStatGrade[(int)Server20.eCharacterStat.Dex] = 3;
				character.baseStatGrade[(int)Server20.eCharacterStat.Int] = 5;
				character.baseStatGrade[(int)Server20.eCharacterStat.AttackRange] = 2;
				character.baseStatGrade[(int)Server20.eCharacterStat.SpecialSkillRange] = 5;
				character.baseStatGrade[(int)Server20.eCharacterStat.CriticalRate] = 2;
				character.baseStatGrade[(int)Server20.eCharacterStat.Luck] = 2;
				break;
			case 4:
				character.baseStatGrade[(int)Server20.eCharacterStat.Att] = 5;
				character.baseStatGrade[(int)Server20.eCharacterStat.Def] = 4;
				character.baseStatGrade[(int)Server20.eCharacterStat.Dex] = 3;
				character.baseStatGrade[(int)Server20.eCharacterStat.Int] = 5;
				character.baseStatGrade[(int)Server20.eCharacterStat.AttackRange] = 3;
				character.baseStatGrade[(int)Server20.eCharacterStat.SpecialSkillRange] = 5;
				character.baseStatGrade[(int)Server20.eCharacterStat.CriticalRate] = 2;
				character.baseStatGrade[(int)Server20.eCharacterStat.Luck] = 3;
				break;
			case 5:
				character.baseStatGrade[(int)Server20.eCharacterStat.Att] = 5;
				character.baseStatGrade[(int)Server20.eCharacterStat.Def] = 4;
				character.baseStatGrade[(int)Server20.eCharacterStat.Dex] = 5;
				character.baseStatGrade[(int)Server20.eCharacterStat.Int] = 5;
				character.baseStatGrade[(int)Server20.eCharacterStat.AttackRange] = 3;
				character.baseStatGrade[(int)Server20.eCharacterStat.SpecialSkillRange] = 5;
				character.baseStatGrade[(int)Server20.eCharacterStat.CriticalRate] = 3;
				character.baseStatGrade[(int)Server20.eCharacterStat.Luck] = 3;
				break;
 			}
			break;
		}
		// Runs after the job switch, so the character sees its final grades. A job that matches no
		// case reaches this call with whatever grades the character held beforehand. The same
		// baseStat array from the constructor is passed every time.
		character.SetDefaultStat(baseStat);
		return false;
	}

	/// <summary>
	/// Returns units that hold a position in the given formation, sorted by GetPositionValue for
	/// that formation. For example, with Stage a unit whose stagePosition is None is skipped even
	/// if its allPosition is set. Any formationType other than All, Stage or PvP matches neither
	/// switch, so every unit passes through, still in roster order.
	/// </summary>
	public List<UserCharacterInfo> GetAllocatedCharacterList(eFormationType formationType = eFormationType.All) {
		List<UserCharacterInfo> list = new List<UserCharacterInfo>();
		// GetCharacterList is re-read on each loop test and access, so during the prologue this
		// walks prologueCharacterList and afterwards characterList.
		for(int i = 0; i < GetCharacterList().Count; i++) {
			UserCharacterInfo character = GetCharacterList()[i];
			// Each formation keeps its own position field, so a unit can be placed in one
			// formation and be absent from another. continue skips the Add for a unit whose
			// position is None.
			switch(formationType) {
			case eFormationType.All:
				if(character.allPosition == Server20.eUnitPosition.None) continue;
				break;
			case eFormationType.Stage:
				if(character.stagePosition == Server20.eUnitPosition.None) continue;
				break;
			case eFormationType.PvP:
				if(character.pvpPosition == Server20.eUnitPosition.None) continue;
				break;
			}
			list.Add(character);
		}

		switch(formationType) {
		case eFormationType.All:
		case eFormationType.Stage:
		case eFormationType.PvP:
			// The lambda captures formationType, so the formation used for filtering also chooses
			// the sort key.
			list.Sort((UserCharacterInfo a, UserCharacterInfo b) => { return a.GetPositionValue(formationType).CompareTo(b.GetPositionValue(formationType)); });
			break;
		}

		return list;
	}

	/// <summary>
	/// Returns purchased units first, sorted by GetPositionValue under All, followed by unpurchased
	/// units in roster order, which after the prologue is the ascending priceGrade order from
	/// construction. The two passes use opposite purchased tests, so each unit appears exactly
	/// once.
	/// </summary>
	public List<UserCharacterInfo> GetAllCharacterList() {
		List<UserCharacterInfo> list = new List<UserCharacterInfo>();
		for(int i = 0; i < GetCharacterList().Count; i++) {
			UserCharacterInfo character = GetCharacterList()[i];
			if(character.purchased == false) continue;
			list.Add(character);
		}
		// The sort runs before the second pass, so only the purchased block is reordered and the
		// appended unpurchased units keep roster order.
		list.Sort((UserCharacterInfo a, UserCharacterInfo b) => { return a.GetPositionValue(eFormationType.All).CompareTo(b.GetPositionValue(eFormationType.All)); });

		for(int i = 0; i < GetCharacterList().Count; i++) {
			UserCharacterInfo character = GetCharacterList()[i];
			if(character.purchased == true) continue;
			list.Add(character);
		}
		
		return list;
	}

	/// <summary>
	/// Uses the same two-block layout as the overload above, restricted to units whose GetJob
	/// equals unitJob. A job with no units gives an empty list.
	/// </summary>
	public List<UserCharacterInfo> GetAllCharacterList(Server20.eUnitJob unitJob) {
		List<UserCharacterInfo> list = new List<UserCharacterInfo>();
		for(int i = 0; i < GetCharacterList().Count; i++) {
			UserCharacterInfo character = GetCharacterList()[i];
			if(character.GetJob() != unitJob) continue;
			if(character.purchased == false) continue;
			list.Add(character);
		}
		list.Sort((UserCharacterInfo a, UserCharacterInfo b) => { return a.GetPositionValue(eFormationType.All).CompareTo(b.GetPositionValue(eFormationType.All)); });

		for(int i = 0; i < GetCharacterList().Count; i++) {
			UserCharacterInfo character = GetCharacterList()[i];
			if(character.GetJob() != unitJob) continue;
			if(character.purchased == true) continue;
			list.Add(character);
		}
		
		return list;
	}


	/// <summary>
	/// Purchased units only. With sort false they stay in roster order; with sort true they are
	/// ordered by GetPositionValue under All.
	/// </summary>
	public List<UserCharacterInfo> GetPurchasedCharacterList(bool sort) {
		List<UserCharacterInfo> list = new List<UserCharacterInfo>();
		for(int i = 0; i < GetCharacterList().Count; i++) {
			UserCharacterInfo character = GetCharacterList()[i];
			if(character.purchased == false) continue;
			list.Add(character);
		}
		if(sort == true) {
			list.Sort((UserCharacterInfo a, UserCharacterInfo b) => { return a.GetPositionValue(eFormationType.All).CompareTo(b.GetPositionValue(eFormationType.All)); });
		}
		
		return list;
	}
	/// <summary>
	/// Orders by GetPositionValue under All, giving the same result as
	/// GetPurchasedCharacterList(true). Neither grade nor priceGrade is read here.
	/// </summary>
	public List<UserCharacterInfo> GetPurchasedCharacterListOrderByGrade() {
		List<UserCharacterInfo> list = new List<UserCharacterInfo>();
		for(int i = 0; i < GetCharacterList().Count; i++) {
			UserCharacterInfo character = GetCharacterList()[i];
			if(character.purchased == false) continue;
			list.Add(character);
		}
		list.Sort((UserCharacterInfo a, UserCharacterInfo b) => { return a.GetPositionValue(eFormationType.All).CompareTo(b.GetPositionValue(eFormationType.All)); });
		return list;
	}

	/// <summary>
	/// Unpurchased units in roster order, without sorting. Together with the purchased list, this
	/// covers the whole current roster.
	/// </summary>
	public List<UserCharacterInfo> GetUnPurchasedCharacterList() {
		List<UserCharacterInfo> list = new List<UserCharacterInfo>();
		for(int i = 0; i < GetCharacterList().Count; i++) {
			UserCharacterInfo character = GetCharacterList()[i];
			if(character.purchased == true) continue;
			list.Add(character);
		}
		return list;
	}

	/// <summary>
	/// Returns purchased units that hold no position in any of the listed formations. Example: with
	/// Stage and PvP listed, a unit with pvpPosition C is dropped, while one placed only in the All
	/// formation is kept. A null or empty array excludes nothing, so every purchased unit is
	/// returned in roster order.
	/// </summary>
	public List<UserCharacterInfo> GetExcludeCharacterList(eFormationType[] excludeFormationType) {
		List<UserCharacterInfo> list = new List<UserCharacterInfo>();
		for(int i = 0; i < GetCharacterList().Count; i++) {
			UserCharacterInfo character = GetCharacterList()[i];
			if(character.purchased == false) continue;
			// Reset to false for each unit, so one unit's result never carries over to the next.
			bool check = false;
			if(excludeFormationType != null) {
				for(int j = 0; j < excludeFormationType.Length; j++) {
					switch(excludeFormationType[j]) {
					case eFormationType.All:
						// Each formation checks its own position field, and any value other than
						// None counts as placed.
						if(character.allPosition != Server20.eUnitPosition.None) check = true;
						break;
					case eFormationType.Stage:
						if(character.stagePosition != Server20.eUnitPosition.None) check = true;
						break;
					case eFormationType.PvP:
						if(character.pvpPosition != Server20.eUnitPosition.None) check = true;
						break;
					}
					// One match is enough to exclude the unit, so the scan of the remaining
					// formations stops here. A formation listed twice only repeats the same test.
					if(check) break;
				}
			}
			if(!check) list.Add(character);
		}
		
		return list;
	}

	/// <summary>
	/// Clears one formation's position on every unit of the current roster and leaves the other
	/// formations untouched. During the prologue only prologue units are cleared, so characterList
	/// positions stay as they are. A value outside the three named formations changes nothing.
	/// </summary>
	public void ResetPosition(eFormationType formationType) {
		switch(formationType) {
		case eFormationType.All:
			for(int i = 0; i < GetCharacterList().Count; i++) {
				// GetCharacterList is re-evaluated on each pass, so the reset applies to whichever
				// roster is current at call time.
				GetCharacterList()[i].allPosition = Server20.eUnitPosition.None;
			}
			break;
		case eFormationType.Stage:
			for(int i = 0; i < GetCharacterList().Count; i++) {
				GetCharacterList()[i].stagePosition = Server20.eUnitPosition.None;
			}
			break;
		case eFormationType.PvP:
			for(int i = 0; i < GetCharacterList().Count; i++) {
				GetCharacterList()[i].pvpPosition = Server20.eUnitPosition.None;
			}
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Chooses the roster from userData on every call instead of caching it, so callers see the
	/// switch from the prologue roster to the main roster as soon as IsFinishedShowPrologue returns
	/// true. userData must be set, which only the UserData constructor does.
	/// </summary>
	public List<UserCharacterInfo> GetCharacterList() {
		if (userData.IsFinishedShowPrologue() == false) {
			return prologueCharacterList;
		}
		
		return characterList;
	}

	//--------------------------------------------------------------------------------
	public string ToJson() {
		// Builds a JSON array by hand, serializing each characterList entry with JsonWriter and
		// joining the entries with commas; prologue units are never written. An empty list yields
		// []. With three units, the comma test adds commas after indexes 0 and 1 only.
		string json = "[";
		for(int i = 0; i < characterList.Count; i++) {
			UserCharacterInfo characterInfo = characterList[i];

			//장착한 아이템이 i1 이 바뀌면서 다시 초기화가 되버림
			for(int j = 0; j < characterInfo.characterItemList.Length; j++) {
				// Each non-null equipped item gets SetSaveData before its character is serialized,
				// so whatever that call prepares is in place when JsonWriter reads the character.
				// Empty slots are skipped.
				ItemInfo itemInfo = (ItemInfo)characterInfo.characterItemList[j];
				if(itemInfo == null) continue;
				itemInfo.SetSaveData();
				characterInfo.characterItemList[j].i1 = itemInfo.i1;
			}
			json += JsonWriter.Serialize(characterList[i]);

			if(i < characterList.Count - 1) json += ",";
		}
		json += "]";
		return json;
	}

	/// <summary>
	/// Merges a saved array onto the catalogue built by the constructor instead of replacing it, so
	/// unit order, priceGrade, stat grades and the skill lists all stay as built. Only
	/// characterList is updated, so during the prologue the loaded data is not what
	/// GetCharacterList returns.
	/// </summary>
	public void SetData(string data) {
		// Only the exact empty string stops here; any other input goes straight to JsonReader.
		if(data == string.Empty) return;
		
		// This local shadows the field, so the field is reached through this.characterList below.
		UserCharacterInfo[] characterList = JsonReader.Deserialize<UserCharacterInfo[]>(data);
		foreach(UserCharacterInfo newCharacterInfo in characterList) {
			// A null entry in the saved array is skipped, and the rest of the array is still
			// loaded.
			if(newCharacterInfo == null) continue;

			//유닛은 각각의 순서가 고정으로 만들어짐
			UserCharacterInfo characterInfo = null;
			// Linear search by unitID where the first match wins. A saved unit whose unitID is not
			// in the catalogue leaves characterInfo null and is dropped by the check below.
			for(int i = 0; i < this.characterList.Count; i++) {
				if(this.characterList[i].unitID == newCharacterInfo.unitID) {
					characterInfo = this.characterList[i];
					break;
				}
			}
			if(characterInfo == null) continue;

			// Only these fields are copied from the saved unit; priceGrade, stat grades and skill
			// lists keep the values set in the constructor.
			characterInfo.purchased = newCharacterInfo.purchased;
			characterInfo.grade = newCharacterInfo.grade;
			characterInfo.level = newCharacterInfo.level;
			characterInfo.reinforceLevel = newCharacterInfo.reinforceLevel;
			characterInfo.levelPower = newCharacterInfo.levelPower;
			characterInfo.allPosition = newCharacterInfo.allPosition;
			characterInfo.stagePosition = newCharacterInfo.stagePosition;
			characterInfo.pvpPosition = newCharacterInfo.pvpPosition;
			// The saved item array replaces the constructed one as a whole rather than being
			// merged slot by slot.
			characterInfo.characterItemList = newCharacterInfo.characterItemList;

			// Runs after the item array is assigned, so SetEquipmentItemData works on the loaded
			// items.
			characterInfo.SetEquipmentItemData();
			// Each non-null loaded item's equippedCharacter is pointed at the catalogue character,
			// not at the deserialized one that is discarded after this loop iteration.
			for(int i = 0; i < characterInfo.characterItemList.Length; i++) {
				ItemInfo itemInfo = (ItemInfo)characterInfo.characterItemList[i];
				if(itemInfo == null) continue;
				itemInfo.equippedCharacter = characterInfo;
			}
			
			// Skill levels are merged by skillID. A saved skill the unit does not have is ignored,
			// and a skill missing from the save keeps its constructed level. Example: a saved Blow
			// entry applied to a Knight changes only Blow, leaving HeroSmash and the rest as
			// built.
			for(int i = 0; i < newCharacterInfo.skillDataList.Count; i++) {
				Server20.SkillDataClass newSkillData = newCharacterInfo.skillDataList[i];
				
				for(int j = 0; j < characterInfo.skillDataList.Count; j++) {
					Server20.SkillDataClass skillData = characterInfo.skillDataList[j];
					// break stops at the first skill with a matching ID, so if a skill list held
					// an ID twice, only the first copy would receive the saved level.
					if(skillData.skillID == newSkillData.skillID) {
						skillData.level = newSkillData.level;
						break;
					}
				}
			}
		}
	}
}
