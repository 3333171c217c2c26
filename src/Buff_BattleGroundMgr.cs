using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Battle-wide counters: creatures kept from switching out, and the field's state.
/// </summary>
public class Buff_BattleGroundMgr
{
    static Buff_BattleGroundMgr _instance;
    public static Buff_BattleGroundMgr Instance
    {
        get
        {
            if (_instance == null)
                _instance = new Buff_BattleGroundMgr();
            return _instance;
        }
    }

    Dictionary<BattlePkm, int> cantLeave = new Dictionary<BattlePkm, int>();

    public AbnormalState groundState = AbnormalState.None;
    public int groundRounds;

    /// <summary>
    /// The creature may not switch out for that many rounds (a later call sets the count again).
    /// </summary>
    public void AddCantLeave(BattlePkm pkm, int round)
    {
        cantLeave[pkm] = round;
    }

    public bool CantLeave(BattlePkm pkm)
    {
        return cantLeave.ContainsKey(pkm);
    }

    /// <summary>
    /// The field holds the state for that many rounds; at each round end it is given to the
    /// creatures on the field that can take it.
    /// </summary>
    public void AddAbnormalRound(AbnormalState state, int round, int hashId)
    {
        groundState = state;
        groundRounds = round;
    }

    public void OnRoundEnd()
    {
        List<BattlePkm> keys = new List<BattlePkm>(cantLeave.Keys);
        foreach (BattlePkm p in keys)
        {
            if (--cantLeave[p] <= 0)
            {
                cantLeave.Remove(p);
                p.switchAble = true;
            }
        }
        GroundRoundEnd(BattlePkm.GetAllPkms(true).Concat(BattlePkm.GetAllPkms(false)));
    }

    /// <summary>
    /// Round end of either battle: the field's state goes to the creatures on the field that can
    /// take it, for its rounds.
    /// </summary>
    public void GroundRoundEnd(IEnumerable<BattlePkmBase> onField)
    {
        if (groundRounds > 0)
        {
            foreach (BattlePkmBase p in onField)
            {
                if (p.CanToAbnormalState(groundState))
                    p.SetAbnormalState(groundState);
            }
            if (--groundRounds <= 0)
                groundState = AbnormalState.None;
        }
    }

    public void Clear()
    {
        cantLeave.Clear();
        groundState = AbnormalState.None;
        groundRounds = 0;
    }
}
