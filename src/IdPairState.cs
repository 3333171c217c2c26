using System;

/// <summary>
/// A mission id and the state it is moved to.
/// </summary>
[Serializable]
public class IdPairState
{
    public int id;
    public Mission.State toState;
}
