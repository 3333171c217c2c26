using System;
using System.Collections.Generic;
using UnityEngine;

public class RandomName : MonoBehaviour
{
    public List<string> NameType1 = new List<string>();
    public List<string> NameType2 = new List<string>();
    public List<string> NameType3 = new List<string>();

    /// <summary>
    /// Always uses a NameType1 entry, adds NameType2 for type 0 or NameType3 for type 1, and
    /// nothing else for any other type; an empty list that is indexed throws.
    /// </summary>
    public string GetRandomName(int type)
    {
        string str = string.Empty;
        string str2 = string.Empty;
        int index = UnityEngine.Random.Range(0, this.NameType1.Count);
        int num2 = UnityEngine.Random.Range(0, this.NameType2.Count);
        int num3 = UnityEngine.Random.Range(0, this.NameType3.Count);
        str = this.NameType1[index];
        if (type == 0)
        {
            str2 = this.NameType2[num2];
        }
        else if (type == 1)
        {
            str2 = this.NameType3[num3];
        }
        return str + str2;
    }
}
