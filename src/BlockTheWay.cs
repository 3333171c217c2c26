/*
 * Makes an NPC block a lane. A coroutine checks every 0.05 s whether the player stands in a
 * straight line in front of the NPC, within a tile range. On a hit it locks input, plays an
 * exclamation mark, walks the NPC up beside the player, turns both to face each other and runs a
 * dialog. Some NPCs take gold or check the roster and can stop blocking for good. Otherwise the
 * player is pushed back a tile, the NPC walks back and checking restarts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 拦截玩家。
/// </summary>
public class BlockTheWay : MonoBehaviour 
{

    /// <summary>
    /// Furthest gap in tiles, along blockadeDir, at which the player is caught; a gap of 0 never
    /// counts.
    /// </summary>
    public int horizon;
    /// <summary>
    /// Direction the NPC watches. The player must share its column for up or down, or its row for
    /// left or right.
    /// </summary>
    public RoleDir blockadeDir;

    NPCBase target;
    GameUIControl uiControl;
    /// <summary>
    /// Tile gap written by InterceptPlayer on every check and read by HandleIntercept; only the
    /// value from the check that returned true is used.
    /// </summary>
    int distance;

	void Start () 
    {
        uiControl = GameUIControl.Instance;

        // The NPC on this same object; its loadData.ignoreBlock flag turns the blocking off.
        target = GetComponent<NPCBase>();
        StartCoroutine(PlayerSearch());
	}

    /// <summary>
    /// 不断的侦测玩家。
    /// </summary>
    IEnumerator PlayerSearch()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.05f);
            // ignoreBlock is tested first, so an NPC that has been paid or let through never calls
            // InterceptPlayer.
            if (!target.loadData.ignoreBlock && InterceptPlayer())
            {
                uiControl.NotAllowControl();
                // HandleIntercept runs as the mark's completion callback. The loop breaks so
                // checking stays stopped until the sequence ends and restarts it.
                MapManager.Instance.GetExcalmatoryMark().Play(target,HandleIntercept);
                break;
            }
        }
    }

    /// <summary>
    /// 执行拦截初始化。
    /// </summary>
    void HandleIntercept()
    {
        PlayerControl player = PlayerControl.Instance;

        /*
         * 将拦截的NPC朝着玩家走到玩家身前,
         * 同时将玩家朝向设为与拦截朝向相反。
         * 之后进行对话。
         */
        target.TowardToRole(player);

        // The NPC walks distance - 1 tiles so it stops on the tile next to the player: a gap of 3
        // moves it 2 tiles, and a gap of 1 moves it none. The same node is reversed later for the
        // walk back.
        MoveCtrlNode node = new MoveCtrlNode();
        node.moveDatas.Add(new MoveCtrlData(target.roleDir, distance - 1, 0.1f));

        target.StartMove(node, ()=> 
        {
            // Saved before the player is turned, so the push-back uses the facing the player had
            // while walking in.
            RoleDir playerDir = player.roleDir;
            player.TowardToRole(target);

            System.Action dialogEnd = null;
            dialogEnd = () => 
            {
                // Set when the toll was paid or the roster check passed. Input comes back, the
                // player is not pushed, and checking is not restarted.
                if (target.loadData.ignoreBlock) 
                {
                    uiControl.AllowControl();
                    return;
                }

                MoveCtrlNode pushBack = new MoveCtrlNode();
                // A step count of -1 along that saved direction moves the player back one tile.
                pushBack.moveDatas.Add(new MoveCtrlData(playerDir, -1, 0.1f));

                player.StartMove(pushBack, ()=> 
                {
                    // The variable is reused to hold the NPC's current facing, toward the player.
                    // This facing is restored after the walk back turns the NPC around.
                    playerDir = target.roleDir;
                    System.Action cb = () => 
                    {
                        target.SetDirection(playerDir);
                        // Checking restarts here because PlayerSearch left its loop at the
                        // interception.
                        StartCoroutine(PlayerSearch());
                        uiControl.AllowControl();
                    };

                    // With a gap of 1 the NPC never moved, so there is no walk back.
                    if (distance > 1) 
                    {
                        node.Reverse();
                        target.StartMove(node,cb);
                    }
                    else
                    {
                        cb();
                    }
                });
            };
            
            // These three NPCs charge a toll. Paying sets ignoreBlock, and refusing leads to the
            // usual push-back.
            if (target.nameKey == "k10099"
                || target.nameKey == "k10100"
                || target.nameKey == "k10101")
            {
                // Price per NPC: 2000 gold for k10099 and k10100, 1000 for k10101.
                int pay = 1000;
                if (target.nameKey == "k10099")
                {
                    pay = 2000;
                }
                else if (target.nameKey == "k10100")
                {
                    pay = 2000;
                }
                else if (target.nameKey == "k10101")
                {
                    pay = 1000;
                }

                System.Action accept = () => 
                {
                    // The player needs strictly more gold than the price. With exactly 2000 gold
                    // for a 2000 toll, the not-enough-gold message is shown instead.
                    if (DataManager.I.currData.GetGold() > pay)
                    {
                        // Set before dialogEnd runs, so dialogEnd just returns input without a
                        // push-back.
                        target.loadData.ignoreBlock = true;
                        DataManager.I.currData.ChangeGold(-pay);

                        GameUIControl.Instance.AllowControl();
                        dialogEnd();
                    }
                    else
                    {
                        // The message box opens one frame later. Closing it ends like a refusal.
                        LogicHelper.WaitOneFrame(() => 
                        {
                            UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k900027"), () => 
                            {
                                GameUIControl.Instance.AllowControl();
                                dialogEnd();
                            });
                        });
                    }
                };

                System.Action cancel = () => 
                {
                    GameUIControl.Instance.AllowControl();
                    dialogEnd();
                };

                // Dialog played before the toll question, picked per NPC. The -1 default is only
                // left for keys outside the three above, which never reach this branch.
                int dialogId = -1;
                if (target.nameKey == "k10099")
                {
                    dialogId = 40419;
                }
                else if (target.nameKey == "k10100")
                {
                    dialogId = 40420;
                }
                else if (target.nameKey == "k10101")
                {
                    dialogId = 40421;
                }

                GameUIControl.Instance.NotAllowControl();
                MonoSingleton<UIDialogMenu>.Instance.Open(dialogId, ()=> 

                {
                    // Text key for the yes/no toll question: k900037 for the two 2000-gold NPCs,
                    // k900036 for the 1000-gold one.
                    string dialogString = string.Empty;
                    if (target.nameKey == "k10099")
                    {
                        dialogString = "k900037";
                    }
                    else if (target.nameKey == "k10100")
                    {
                        dialogString = "k900037";
                    }
                    else if (target.nameKey == "k10101")
                    {
                        dialogString = "k900036";
                    }

                    UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get(dialogString), accept, cancel);
                });
            }
            else if (target.nameKey == "k10103")
            {
                System.Action cancel = () => 
                {
                    GameUIControl.Instance.AllowControl();
                    dialogEnd();
                };

                GameUIControl.Instance.NotAllowControl();
                MonoSingleton<UIDialogMenu>.Instance.Open(40667, ()=> 
                {
                    if (IsHavePokemon())
                    {
                        MonoSingleton<UIDialogMenu>.Instance.Open(40668, ()=> 
                        {
                            target.loadData.ignoreBlock = true;
                            GameUIControl.Instance.AllowControl();
                            dialogEnd();
                        });
                    }
                    else
                    {
                        MonoSingleton<UIDialogMenu>.Instance.Open(40669, ()=> 
                        {
                            GameUIControl.Instance.AllowControl();
                            dialogEnd();
                        });
                    }
                });
            }
            else
            {
                // Any other blocking NPC plays its default dialog and then pushes the player back.
                target.fixedData.PlayDialog(NPCDialogType.Default, dialogEnd);
            }
        });
    }

    /// <summary>
    /// True when the current save holds at least one UltraRare Pokémon at level 85 or above; an
    /// empty list gives false.
    /// </summary>
    private bool IsHavePokemon()
    {
        int count = 0;
        List<PokemonData> pokemons = DataManager.I.currData.GetPokemons();
        for(int i = 0,iMax = pokemons.Count;i < iMax;i++)
        {
            if(pokemons[i].GetDatabase().rare == PkmRare.UltraRare && pokemons[i].lv >= 85)
            {
                count++;
            }
        }
        if(count >= 1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 判断玩家是否进入拦截范围。
    /// </summary>
    bool InterceptPlayer()
    {
        // Returns true when the player stands on the NPC's line in the watched direction, 1 to
        // horizon tiles away, and stores that gap in distance. Example: blockadeDir up, NPC at
        // (5,10), player at (5,13) and horizon 4 give distance 3 and a hit. A player at (5,9)
        // gives -1 and no hit.
        PlayerControl player = PlayerControl.Instance;
        // No player yet means nothing to catch.
        if (player == null) return false;

        switch (blockadeDir)
        {
            case RoleDir.up:
                if (player.tX == target.tX)
                {
                    distance = player.tY - target.tY;
                    if (distance > 0 && distance <= horizon)
                    {
                        return true;
                    }
                }
                break;
            case RoleDir.down:
                if (player.tX == target.tX)
                {
                    distance = target.tY - player.tY;
                    if (distance > 0 && distance <= horizon)
                    {
                        return true;
                    }
                }
                break;
            case RoleDir.left:
                if (player.tY == target.tY)
                {
                    distance = target.tX - player.tX;
                    if (distance > 0 && distance <= horizon)
                    {
                        return true;
                    }
                }
                break;
            case RoleDir.right:
                if (player.tY == target.tY)
                {
                    distance = player.tX - target.tX;
                    if (distance > 0 && distance <= horizon)
                    {
                        return true;
                    }
                }
                break;
        }

        return false;
    }
}
