/*
 * Keeps a registry of area-change handlers, each paired with a predicate over the (from, to) area
 * ids. OnChange runs the first handler whose predicate matches and hands it the continuation.
 * HasEvent is a reusable predicate for moves from one set of areas into another.
 */
using System.Collections.Generic;
using System;

public static class AreaEventMgr
{
    static Dictionary<Func<int, int, bool>, Action<Action>> areaEvents = new Dictionary<Func<int, int, bool>, Action<Action>>();

    public static void Add(Func<int, int, bool> hasEvent, Action<Action> handleEvent)
    {
        areaEvents.Add(hasEvent, handleEvent);
    }

    public static void OnChange(GameAreaType from, GameAreaType to, Action toCallback)
    {
        foreach (KeyValuePair<Func<int, int, bool>, Action<Action>> areaEvent in areaEvents)
        {
            if (areaEvent.Key((int)from, (int)to))
            {
                areaEvent.Value(toCallback);
                // Only the first match in the dictionary's enumeration order runs, and that
                // handler must invoke toCallback itself.
                return;
            }
        }

        if (toCallback != null)
        {
            toCallback();
        }
    }

    /// <summary>
    /// 是否发生了从一组区域区域到另外一组区域事件
    /// </summary>
    public static bool HasEvent(int from, int to, List<int> fromAreas, List<int> toAreas)
    {
        if (!fromAreas.Contains(from)) //来自能进入候车室
        {
            return false;
        }

        if (!toAreas.Contains(to)) //目标地图不属于候车室
        {
            return false;
        }

        if(fromAreas.Contains(to))//内部切换
        {
            return false;
        }

        if(toAreas.Contains(from))//内部切换
        {
            return false;
        }

        // Example: fromAreas {1,2}, toAreas {3}: 1→3 is true, while 3→1 and 1→2 are false.
        return true;
    }

}
