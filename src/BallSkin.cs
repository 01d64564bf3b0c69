using System;
using System.Collections.Generic;

/// <summary>
/// A ball skin: its prefab under Resources/Ball, its icon, its description "type|condition" and the
/// value its conditions must reach.
/// </summary>
public class BallSkin
{
    /// <summary>
    /// Starts at 1: BallSkinItem picks its colour at the condition's value - 1.
    /// </summary>
    public enum Enum_Condition
    {
        PassLevel = 1,
        LoginDay,
        BestScore_Story,
        BestScore_Endless
    }

    public string prefab;
    public string icon;
    public string desc;
    public int value;
    public string conditions;

    public List<Enum_Condition> GetConditions()
    {
        List<Enum_Condition> list = new List<Enum_Condition>();
        foreach (string condition in conditions.Split(','))
        {
            list.Add((Enum_Condition)Enum.Parse(typeof(Enum_Condition), condition.Trim()));
        }
        return list;
    }
}
