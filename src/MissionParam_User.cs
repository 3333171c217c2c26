/*
 * Payload types passed to Mission.HandleParam. STFloors drives the floor check in Mission_S_29_2,
 * and PokemonTrans drives the handover check in Mission_S_28_2.
 */
using UnityEngine;

public class FindNpcSetStep : MissionParam
{

    public int step;
}

public class PokemonTrans : MissionParam
{
    public PokemonData pokemon;
}

public class GetPokemonNum : MissionParam
{
    public int count;
    public bool isfinished;
}

public class STFloors : MissionParam
{
    public int currentfloor;
}
[System.Serializable]
public class ModifyTargetInPanel
{
    public Mission.State trigger;
    public int other;
}
