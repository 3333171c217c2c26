/*
 * Builds a random name from word lists filled in the inspector: one part from NameType1, then one
 * from NameType2 or NameType3 depending on the type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RandomName : MonoBehaviour
{
    public List<string> NameType1 = new List<string>();
    public List<string> NameType2 = new List<string>();
    public List<string> NameType3 = new List<string>();

    /// <summary>
    /// Type 0 appends a NameType2 part, type 1 a NameType3 part, and any other type returns the
    /// first part alone. Random.Range with int bounds excludes the max and returns 0 for an empty
    /// list. So NameType1 and the list picked by type must not be empty, or the indexing throws.
    /// </summary>
    public string GetRandomName(int type)
    {
        string firstPart = string.Empty;
        string secondPart = string.Empty;
        int index1 = UnityEngine.Random.Range(0, this.NameType1.Count);
        int index2 = UnityEngine.Random.Range(0, this.NameType2.Count);
        int index3 = UnityEngine.Random.Range(0, this.NameType3.Count);
        firstPart = this.NameType1[index1];
        if (type == 0)
        {
            secondPart = this.NameType2[index2];
        }
        else if (type == 1)
        {
            secondPart = this.NameType3[index3];
        }
        return firstPart + secondPart;
    }
}
