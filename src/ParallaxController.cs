using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scrolls the background layers left while the world moves, each at its own fraction of the world speed.
/// </summary>
public class ParallaxController : MonoBehaviour
{
    [System.Serializable]
    public struct ParallaxLayer
    {
        public Transform layer;
        public float speedFactor;
        // The layer's picture repeats after this width: its local x wraps within (-width, 0].
        public float width;
    }

    [SerializeField]
    private List<ParallaxLayer> layers;

    private bool worldMoving;

    public void OnWorldMoves()
    {
        worldMoving = true;
    }

    public void OnWorldStops()
    {
        worldMoving = false;
    }

    void Update()
    {
        if (!worldMoving)
            return;

        float distance = GamePlayVariables.Instance.WorldSpeed * GamePlayVariables.Instance.CurrentBulletTimeCoef * Time.deltaTime;
        foreach (ParallaxLayer parallaxLayer in layers)
        {
            Vector3 position = parallaxLayer.layer.localPosition;
            position.x -= distance * parallaxLayer.speedFactor;
            if (position.x <= -parallaxLayer.width)
                position.x += parallaxLayer.width;
            parallaxLayer.layer.localPosition = position;
        }
    }
}
