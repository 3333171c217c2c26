/*
 * Applies a damage-scale change for one BattleProp on the target's side and logs a localized
 * message. The message names that side and a label chosen by hashId. Affect serves the local
 * battle through Target, BattleMsg and base.Affect. LAffect serves the online battle through
 * LTarget and RPCInBattle. Init sets the property and power, and OnCopyFrom carries both over from
 * another instance.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Buff Action 加成效果
/// </summary>
public class Buff_AddPower : BattleBuff
{
    public BattleProp currentProp;
    public float power;
    Dictionary<int, string> _dic = null;
    public Buff_AddPower() { }
    string TipsFormat { get { return Localization.Get("k5043"); } }
    string WoFang { get { return Localization.Get("k5044"); } }
    string DiFang { get { return Localization.Get("k5045"); } }
    string Shui { get { return Localization.Get("k5046"); } }
    string Huo { get { return Localization.Get("k5156"); } }
    string Lei { get { return Localization.Get("k8019"); } }

    /// <summary>
    /// Builds the map from the three supported hashIds to localized labels on first read. Any other
    /// hashId makes the indexer in Affect or LAffect throw KeyNotFoundException.
    /// </summary>
    Dictionary<int, string> parDic
    {
        get
        {
            if (_dic == null)
            {
                _dic = new Dictionary<int, string> {
                    {1048,Shui},
                    {1089,Huo},
                    {1247,Lei},
                };
            }
            return _dic;
        }
    }

    public void Init(BattleProp prop, float power)
    {
        this.currentProp = prop;
        this.power = power;
    }

    public override void OnCopyFrom(BattleBuff rawBuff)
    {
        base.OnCopyFrom(rawBuff);
        Buff_AddPower cpy = rawBuff as Buff_AddPower;
        this.currentProp = cpy.currentProp;
        this.power = cpy.power;
    }

    public override BattleBuff Create()
    {
        return new Buff_AddPower();
    }

    public override void Affect(System.Action callback)
    {
        BattlePkm p = Target();
        if (p != null)
        {
            BattleMsg.Log(string.Format(TipsFormat, p.teamLeft ? WoFang : DiFang, parDic[hashId]));
            DmgScale.Set((int)this.currentProp, this.power, p.teamLeft);
        }
        base.Affect(callback);
    }

    public override void LAffect()
    {
        LBattlePkm pt = LTarget();
        if (pt != null)
        {
            // The side label compares teamLeft with RoomMgr.left, but DmgScale.Set still receives
            // the raw teamLeft.
            MonoSingleton<RPCInBattle>.Instance.SyncBattleMsgLog2(string.Format(TipsFormat, pt.teamLeft == RoomMgr.left ? WoFang : DiFang, parDic[hashId]));
            DmgScale.Set((int)this.currentProp, this.power, pt.teamLeft);
        }
    }
}
