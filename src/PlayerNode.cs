/*
 * Holds one player's session data: network id, state code, left flag, icon, remaining team count,
 * nickname and get5014 value, all set at construction, with state, left and pkmNum also writable
 * afterwards.
 */
using UnityEngine;

/// <summary>
/// 玩家节点
/// </summary>
public class PlayerNode
{
    public PlayerNode(NetworkPlayer id, int state, bool left, int icon, int pkmNum, string nick, int get5014)
    {
        this.id = id;
        this.state = state;
        this.left = left;
        this.icon = icon;
        this.pkmNum = pkmNum;
        this.nick = nick;
        this.get5014 = get5014;
    }

    #region Properties
    // 玩家ID
    public NetworkPlayer id { get; private set; }

    // 玩家状态，0等待中、1预备中、2战斗中、3已死亡、4玩家离开
    public int state { get; set; }

    // 玩家是否离开
    public bool left { get; set; }

    // 玩家头像
    public int icon { get; private set; }

    // 玩家队伍中宝可梦剩余数量
    public int pkmNum { get; set; }

    // 玩家昵称
    public string nick { get; private set; }

    // 是否安装5014的本体
    public int get5014 { get; private set; }
    #endregion

    // 浅拷贝
    public void Copy(PlayerNode other)
    {
        // Overwrites all seven fields from other, including those whose setters are private; nick
        // is an immutable string and id a struct, so neither needs a separate copy.
        id = other.id;
        state = other.state;
        left = other.left;
        icon = other.icon;
        pkmNum = other.pkmNum;
        nick = other.nick;
        get5014 = other.get5014;
    }
}
