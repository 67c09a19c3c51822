using System;

/// <summary>
/// A door of a gate tile (GateTile.door).
/// </summary>
[Serializable]
public class Gate
{
}
