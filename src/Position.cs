/*
 * Holds the team formation slots and copies the player's slot choices onto the heroes' stored
 * positions. Init gives each PositionItem the position i + 1 and fills it with the allocated hero
 * whose allPosition matches. StartActiveEffect makes every slot pulse for placement and points the
 * mission arrow at the first empty slot. Apply clears every allocated hero's allPosition and then
 * lets each slot write its own, so heroes taken out of slots end up with None. The other methods
 * read the slots to sum battle power, test membership or remove a hero.
 */
using Server20;
using UnityEngine;

using System.Collections.Generic;

public class Position : SingletonMono_Destroyable<Position>
{
    public PositionItem[] positionItem;

    public TeamManagementUI teamUI;

    /// <summary>
    /// The first empty slot found by StartActiveEffect; Init resets it to null.
    /// </summary>
    private PositionItem searchedEmptyPosition;

    public void Init(TeamManagementUI teamUI)
    {
        this.teamUI = teamUI;
        this.searchedEmptyPosition = null;

        List<UserCharacterInfo> list = Singleton<DataManager>.Instance.userData.userCharacterData.GetAllocatedCharacterList(eFormationType.All);

        for (int i = 0; i < positionItem.Length; i++)
        {
            // Slot i maps to the eUnitPosition value i + 1; for example, slot 0 is position 1.
            eUnitPosition position = (eUnitPosition)(i + 1);
            positionItem[i].Init(position);
        }

        for (int i = 0; i < positionItem.Length; i++)
        {
            eUnitPosition position = (eUnitPosition)(i + 1);
            positionItem[i].Init(position);

            // Only the first hero whose position matches is placed in a slot.
            for (int j = 0; j < list.Count; j++)
            {
                UserCharacterInfo hero = list[j];
                if (hero.allPosition == position)
                {
                    positionItem[i].SetHero(hero);
                    break;
                }
            }
        }
    }

    public void StartActiveEffect()
    {
        for (int i = 0; i < positionItem.Length; i++)
        {
            positionItem[i].StartActiveEffect();
        }

        // Only the first empty slot in array order gets the arrow; when no slot is empty, no arrow
        // is shown.
        for (int i = 0; i < positionItem.Length; i++)
        {
            if (positionItem[i].IsEmpty())
            {
                searchedEmptyPosition = positionItem[i];
                searchedEmptyPosition.ShowQuestArrow();
                break;
            }
        }
    }

    public void StopActiveEffect()
    {
        for (int i = 0; i < positionItem.Length; i++)
        {
            positionItem[i].StopActiveEffect();
        }
    }

    public void Apply()
    {
        List<UserCharacterInfo> list = Singleton<DataManager>.Instance.userData.userCharacterData.GetAllocatedCharacterList(eFormationType.All);
        for (int i = 0; i < list.Count; i++)
        {
            UserCharacterInfo hero = list[i];
            // Positions must be cleared first; otherwise a hero no longer in any slot would keep
            // its old position.
            hero.allPosition = eUnitPosition.None;
        }

        for (int i = 0; i < positionItem.Length; i++)
        {
            positionItem[i].Apply();
        }
    }

    public bool CanApply()
    {
        // Returns true as soon as a filled slot passes the position test, and false when every
        // slot is empty.
        for (int i = 0; i < positionItem.Length; i++)
        {
            if (positionItem[i].IsEmpty())
            {
                continue;
            }
            
            if (positionItem[i].GetPosition() != 0)
            {
                return true;
            }
        }

        return false;
    }

    public void SetEmptyPosition(UserCharacterInfo hero)
    {
        // Empties every slot holding this hero, so placing the hero elsewhere never leaves it in
        // two slots.
        for (int i = 0; i < positionItem.Length; i++)
        {
            if (positionItem[i].GetHero() == hero)
            {
                positionItem[i].SetHero(null);
            }
        }
    }

    public long GetBattlePower()
    {
        long battlePower = 0;

        for (int i = 0; i < positionItem.Length; i++)
        {
            // Empty slots add nothing, so a formation with no heroes gives 0.
            UserCharacterInfo hero = positionItem[i].GetHero();
            if (hero == null)
            {
                continue;
            }

            battlePower += hero.GetTotalBattlePower();
        }

        return battlePower;
    }

    public bool IsHeroInPosition(UserCharacterInfo hero)
    {
        for (int i = 0; i < positionItem.Length; i++)
        {
            // Compares by reference. Because empty slots return null, passing null gives true
            // whenever any slot is empty.
            if (positionItem[i].GetHero() == hero)
            {
                return true;
            }
        }

        return false;
    }
}
