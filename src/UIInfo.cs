/*
 * Before and after values of one monster's level, exp and health, plus stat gains and flags,
 * gathered for a result display.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIInfo
{
    public int pkmId;

    public string iconName;
    public string pokemonName;
    public int oldLevel;
    public int newLevel;
    public int oldExp;
    public int expMaxOld;
    public int curExp;
    public int expMax;

    public int oldHealth;
    public int newHealth;

    public bool doubleAbilitiesUp;
    public bool doubleExpUp;
    public List<ExpInfo> expInfos = new List<ExpInfo>();

    public PokemonAbility abilitiesUp = new PokemonAbility();

    //挣扎的pokemon界面红色
    public bool isMaxStruggling = false;
    
    /// <summary>
    /// A level-up counts even when curExp fell: oldLevel 5, newLevel 6, oldExp 90, curExp 10
    /// returns true.
    /// </summary>
    public bool ExpUped()
    {
        if (LevelUped())
            return true;
        return 
            oldExp < curExp;
    }

    public bool LevelUped()
    {
        return newLevel > oldLevel;
    }

    /// <summary>
    /// 1f forces float division; an expMax of 0 yields infinity or NaN rather than an exception.
    /// </summary>
    public float ExpRate()
    {
        return 1f * curExp / expMax;
    }
    
}
