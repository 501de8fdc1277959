public enum eWorkerState
{
    None = 0,
    Empty,
    Working,
}
