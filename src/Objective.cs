using SmartLocalization;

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
}
