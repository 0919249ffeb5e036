/*
 * Serializable record of one numbered, named unit with a used flag; its float Value starts at
 * zero.
 */
using System;
using UnityEngine;

[Serializable]
public class ActionUnitData
{
    public string Name;
    public int Index;
    public bool Used;
    public float Value;

    public ActionUnitData(int index, string name, bool used)
    {
        this.Index = index;
        this.Name = name;
        this.Used = used;
        this.Value = 0f;
    }
}
