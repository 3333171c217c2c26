using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the resource managers: loads TRes assets from Resources and keeps them by group.
/// </summary>
public class ResourceMgr<TRes, TMgr> : MonoSingleton<TMgr>
    where TRes : Object
    where TMgr : ResourceMgr<TRes, TMgr>
{
    private readonly Dictionary<int, Dictionary<string, TRes>> groups = new Dictionary<int, Dictionary<string, TRes>>();

    /// <summary>
    /// Loads path into the group under name (once); null when Resources has no such asset.
    /// </summary>
    protected TRes Load(string path, string name, int group)
    {
        Dictionary<string, TRes> dic;
        if (!groups.TryGetValue(group, out dic))
        {
            dic = new Dictionary<string, TRes>();
            groups[group] = dic;
        }
        TRes res;
        if (!dic.TryGetValue(name, out res))
        {
            res = Resources.Load<TRes>(path);
            if (res == null)
            {
                Debug.LogWarning("[ResourceMgr] missing " + path);
            }
            dic[name] = res;
        }
        return res;
    }

    protected TRes Get(string name, int group)
    {
        Dictionary<string, TRes> dic;
        TRes res;
        if (groups.TryGetValue(group, out dic) && dic.TryGetValue(name, out res))
        {
            return res;
        }
        return null;
    }
}
