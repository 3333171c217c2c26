using System;
using UnityEngine;

/// <summary>
/// Loads textures from Resources "Textures/<name>" by group; missing art gets a blank placeholder.
/// </summary>
public class TextureMgr : ResourceMgr<Texture, TextureMgr>
{
    private Texture blank;

    public void LoadUncompressed(string name, int group, Action finished)
    {
        Load("Textures/" + name, name, group);
        if (finished != null)
        {
            finished();
        }
    }

    public Texture Get2(string name, int group)
    {
        Texture tex = Get(name, group);
        if (tex != null)
        {
            return tex;
        }
        if (blank == null)
        {
            blank = new Texture2D(1, 1);
            blank.name = "blank";
        }
        return blank;
    }
}
