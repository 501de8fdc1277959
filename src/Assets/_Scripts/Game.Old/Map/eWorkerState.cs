// WorldMapNPC: a worker with empty hands starts as None and is idle (IsIDLE) only when Empty, so both are the same
// state; (int) of the state is part of the worker's animation name (0: empty hands, 1: carrying)
public enum eWorkerState
{
    None = 0,
    Empty = None,
    Working,
}
