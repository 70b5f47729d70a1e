using UnityEngine;

/// <summary>
/// A bird hovering up and down in its brick; once hit it falls.
/// </summary>
public class FlyingBirdStateController : EnemyStateController
{
    [SerializeField]
    private float hoverAmplitude = 0.3f;
    [SerializeField]
    private float hoverSpeed = 3f;
    [SerializeField]
    private float fallSpeed = 8f;

    private float _hoverTime;
    private float _hoverOffset;

    public override void TryStateChange(EnemyStates newState)
    {
        // A dying or dead bird keeps falling; a living one starts its flight over from its resting height.
        if (newState == EnemyStates.flying)
        {
            if (CurrentState != EnemyStates.flying)
                return;
            transform.Translate(0f, -_hoverOffset, 0f);
            _hoverTime = 0;
            _hoverOffset = 0;
        }
        base.TryStateChange(newState);
    }

    public void ResetBird()
    {
        CurrentState = EnemyStates.flying;
        _hoverTime = 0;
        _hoverOffset = 0;
    }

    void Update()
    {
        float deltaTime = Time.deltaTime * GamePlayVariables.Instance.CurrentBulletTimeCoef;
        if (CurrentState == EnemyStates.flying)
        {
            _hoverTime += deltaTime;
            float newOffset = Mathf.Sin(_hoverTime * hoverSpeed) * hoverAmplitude;
            transform.Translate(0f, newOffset - _hoverOffset, 0f);
            _hoverOffset = newOffset;
        }
        else if (CurrentState == EnemyStates.dying)
        {
            transform.Translate(0f, -fallSpeed * deltaTime, 0f);
        }
    }
}
