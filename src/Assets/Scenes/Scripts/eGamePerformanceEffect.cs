// value: GamePerformance option index 0 (low) turns the effects off
public enum eGamePerformanceEffect
{
    Off = 0,
}
