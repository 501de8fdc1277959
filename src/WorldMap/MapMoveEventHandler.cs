/// <summary>
/// Parameterless void callback type for map move events.
/// </summary>
public delegate void MapMoveEventHandler();
