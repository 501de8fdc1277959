// order: BattleLog tab index (0 attack log, 1 defence log)
public enum eBattleLogType
{
    Attack = 0,
    Defence = 1,
}
