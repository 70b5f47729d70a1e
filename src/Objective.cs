using System.Collections.Generic;
using SmartLocalization;
using UnityEngine.UI;

/// <summary>
/// One objective: reach a target on one of the run counters (indexes in ObjectivesManager.CheckObjectiveDone's
/// argument order). Its label comes from the language data, with {0} standing for the target.
/// </summary>
[System.Serializable]
public class Objective
{
    public string labelKey;
    public int counterIndex;
    public int target;
    [System.NonSerialized]
    public bool done;

    public string GetLabel()
    {
        return LanguageManager.Instance.GetTextValue(labelKey).Replace("{0}", string.Empty + target);
    }

    public string GetLabelDone()
    {
        return LanguageManager.Instance.GetTextValue("ObjectiveDone").Replace("{0}", GetLabel());
    }

    /// <summary>
    /// Fills the texts with the objectives' labels, done ones marked; texts beyond the list are hidden.
    /// </summary>
    public static void ShowLabels(Text[] texts, List<Objective> objectives)
    {
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i].enabled = i < objectives.Count;
            if (i < objectives.Count)
                texts[i].text = objectives[i].done ? objectives[i].GetLabelDone() : objectives[i].GetLabel();
        }
    }
}
