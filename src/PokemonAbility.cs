/*
 * Serializable block of six stats with helpers for reading and writing them by Abilities value or
 * int index, summing, scaling and copying. AddStruggling and CanAllowStrugglingPoints enforce two
 * caps on added struggling points: StrugglingMax per stat and StrugglingTotalMax across all six.
 * Scale and Clone return new instances and leave the source unchanged.
 */
using System;
using UnityEngine;

[Serializable]
public class PokemonAbility
{
    public const int RacialMax = 999999;
    /// <summary>
    /// Per-stat cap used by AddStruggling; StrugglingTotalMax below caps the sum of all six.
    /// </summary>
    public const int StrugglingMax = 255;
    public const int IndividualMax = 31;
    public const int StrugglingTotalMax = 510;

    public int health;
    public int attack;
    public int defence;
    public int specificAttack;
    public int specificDefence;
    public int speed;

    /// <summary>
    /// Null and an instance whose six stats are all zero both count as empty.
    /// </summary>
    public static bool IsEmptyOrNull(PokemonAbility pa)
    {
        if (pa == null)
            return true;
        if (pa.health ==    0 && 
            pa.attack ==    0 && 
            pa.defence ==   0 && 
            pa.specificAttack == 0 && 
            pa.specificDefence == 0 && 
            pa.speed ==     0)
            return true;
        return false;
    }

    /// <summary>
    /// The int is cast to Abilities; an index matching no case reads as 0, and SetAbilityParam
    /// ignores it.
    /// </summary>
    public int GetAbilityParam(int index)
    {
        return GetAbilityParam((Abilities)index);
    }

    public int GetAbilityParam(Abilities abilities)
    {
        switch (abilities)
        {
            case Abilities.Health:
                return health;
            case Abilities.Attack:
                return attack;
            case Abilities.Defence:
                return defence;
            case Abilities.SpecificAttack:
                return specificAttack;
            case Abilities.SpecificDefence:
                return specificDefence;
            case Abilities.Speed:
                return speed;
            default:
                break;
        }
        return 0;
    }

    public void SetAbilityParam(int index, int val)
    {
        SetAbilityParam((Abilities)index, val);
    }

    public void SetAbilityParam(Abilities abilities, int val)
    {
        switch (abilities)
        {
            case Abilities.Health:
                this.health = val;
                break;
            case Abilities.Attack:
                this.attack = val;
                break;
            case Abilities.Defence:
                this.defence = val;
                break;
            case Abilities.SpecificAttack:
                this.specificAttack = val;
                break;
            case Abilities.SpecificDefence:
                this.specificDefence = val;
                break;
            case Abilities.Speed:
                this.speed = val;
                break;
            default:
                break;
        }
    }

    public int Total()
    {
        return health + attack + defence + specificAttack + specificDefence + speed;
    }

    /// <summary>
    /// Returns the room left under StrugglingTotalMax, never negative: a total of 500 leaves 10,
    /// and 510 or more leaves 0.
    /// </summary>
    public int CanAllowStrugglingPoints()
    {
        var total = Total();
        if (total >= StrugglingTotalMax)
        {
            return 0;
        }
        else
        {
            return StrugglingTotalMax - total;
        }
    }

    /// <summary>
    /// Adds pa stat by stat, health first and speed last. Each addition is clamped to at least 0
    /// and to the smaller of the remaining total room and the stat's room under StrugglingMax. The
    /// room is recomputed after each stat, so earlier stats take points first, and negative inputs
    /// add nothing.
    /// </summary>
    public void AddStruggling(PokemonAbility pa)
    {
        int can = 0;
        can = CanAllowStrugglingPoints();
        if (can == 0)
            return;
        // Example: total 500, health 250, pa.health 20 gives can 10 and 255 - 250 = 5, so health
        // gains 5 and the total becomes 505.
        health += Mathf.Clamp(pa.health, 0, Mathf.Min(can, StrugglingMax - health));
        can = CanAllowStrugglingPoints();
        if (can == 0)
            return;
        attack += Mathf.Clamp(pa.attack, 0, Mathf.Min(can, StrugglingMax - attack));
        can = CanAllowStrugglingPoints();
        if (can == 0)
            return;
        defence += Mathf.Clamp(pa.defence, 0, Mathf.Min(can, StrugglingMax - defence));
        can = CanAllowStrugglingPoints();
        if (can == 0)
            return;
        specificAttack += Mathf.Clamp(pa.specificAttack, 0, Mathf.Min(can, StrugglingMax - specificAttack));
        can = CanAllowStrugglingPoints();
        if (can == 0)
            return;
        specificDefence += Mathf.Clamp(pa.specificDefence, 0, Mathf.Min(can, StrugglingMax - specificDefence));
        can = CanAllowStrugglingPoints();
        if (can == 0)
            return;
        speed += Mathf.Clamp(pa.speed, 0, Mathf.Min(can, StrugglingMax - speed));
    }

    /// <summary>
    /// Each product is rounded by Mathf.RoundToInt, which rounds halves to even, so 5 scaled by 0.5
    /// gives 2 and 7 scaled by 0.5 gives 4.
    /// </summary>
    public PokemonAbility Scale(float scale)
    {
        return new PokemonAbility
        {
            health = Mathf.RoundToInt(health * scale),
            attack = Mathf.RoundToInt(attack * scale),
            defence = Mathf.RoundToInt(defence * scale),
            specificAttack = Mathf.RoundToInt(specificAttack * scale),
            specificDefence = Mathf.RoundToInt(specificDefence * scale),
            speed = Mathf.RoundToInt(speed * scale),
        };
    }

    /// <summary>
    /// Copies field by field, so changes to the clone leave this instance untouched.
    /// </summary>
    public PokemonAbility Clone()
    {
        return new PokemonAbility
        {
            health = health,
            attack = attack,
            defence = defence,
            specificAttack = specificAttack,
            specificDefence = specificDefence,
            speed = speed,
        };
    }
}
