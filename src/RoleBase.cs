using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A role on the tile map (the player or an NPC): its tile, its facing, and scripted walks that
/// go tile by tile on the player loop.
/// </summary>
public class RoleBase : MonoBehaviour
{
    public int tX;
    public int tY;
    public RoleDir roleDir;

    public void SetRolePoint(int x, int y)
    {
        tX = x;
        tY = y;
        transform.localPosition = new Vector3(tX, tY, 0f);
    }

    public void SetDirection(RoleDir dir)
    {
        roleDir = dir;
    }

    /// <summary>
    /// Turns to face the other role (along the longer axis between them); returns the new facing.
    /// </summary>
    public RoleDir TowardToRole(RoleBase role)
    {
        int dx = role.tX - tX;
        int dy = role.tY - tY;
        if (dx != 0 || dy != 0)
        {
            if (Mathf.Abs(dx) > Mathf.Abs(dy))
            {
                roleDir = dx > 0 ? RoleDir.right : RoleDir.left;
            }
            else
            {
                roleDir = dy > 0 ? RoleDir.up : RoleDir.down;
            }
        }
        return roleDir;
    }

    /// <summary>
    /// Walks the node's legs tile by tile, then calls finished.
    /// </summary>
    public void StartMove(MoveCtrlNode node, Action finished = null)
    {
        StartCoroutine(Move(node, finished));
    }

    IEnumerator Move(MoveCtrlNode node, Action finished)
    {
        for (int i = 0; i < node.moveDatas.Count; i++)
        {
            MoveCtrlData d = node.moveDatas[i];
            roleDir = d.dir;
            int sign = d.distance < 0 ? -1 : 1;
            for (int n = Mathf.Abs(d.distance); n > 0; n--)
            {
                yield return new WaitForSeconds(d.speed);
                int x = d.dir == RoleDir.right ? 1 : d.dir == RoleDir.left ? -1 : 0;
                int y = d.dir == RoleDir.up ? 1 : d.dir == RoleDir.down ? -1 : 0;
                SetRolePoint(tX + x * sign, tY + y * sign);
            }
        }
        if (finished != null)
        {
            finished();
        }
    }

    public static RoleDir Opposite(RoleDir dir)
    {
        switch (dir)
        {
            case RoleDir.up: return RoleDir.down;
            case RoleDir.down: return RoleDir.up;
            case RoleDir.left: return RoleDir.right;
            default: return RoleDir.left;
        }
    }
}
