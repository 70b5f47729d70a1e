// Stand-in for UnityEngine's 2D colliders (Collider2D, BoxCollider2D): boxes only; the engine's step 7 sends the triggers.
namespace UnityEngine;

public class Collider2D : Behaviour
{
    public bool isTrigger;
    public Vector2 offset;
    public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
}

public class BoxCollider2D : Collider2D
{
    public Vector2 size = new Vector2(1, 1);
    // center = position + offset × lossyScale, size = size × |lossyScale|.
    public override Bounds bounds
    {
        get
        {
            var s = transform.lossyScale;
            return new Bounds(transform.position + (Vector3)Vector2.Scale(offset, s), new Vector3(size.x * Mathf.Abs(s.x), size.y * Mathf.Abs(s.y), 0f));
        }
    }
}
