/*
 * An AbstractObjectPool whose only override supplies "ScoringFeedbackPool" as the name of its pool
 * container object.
 */
using UnityEngine;

public class ScoringFeedbackPool : AbstractObjectPool
{
    // -----------------------------------  Constructor/Destructors -----------------------------------
    public ScoringFeedbackPool()
    {
    }

    // -----------------------------------  Public interface -----------------------------------
    protected override string GetPoolContainerObjectName()
    {
        return "ScoringFeedbackPool";
    }
}
