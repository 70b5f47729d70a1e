// Stand-in for UnityEngine's rendering types (Camera, Renderer, SpriteRenderer, Sprite, Texture2D, TextMesh):
// nothing is drawn; they keep the values and geometry the game and the host read.
namespace UnityEngine;

// Always orthographic, sized from Screen.
public class Camera : Behaviour
{
    public float orthographicSize = 5f;
    public float aspect => (float)Screen.width / Screen.height;
    public int pixelWidth => Screen.width;
    public int pixelHeight => Screen.height;
    public Vector3 WorldToViewportPoint(Vector3 p)
    {
        var d = p - transform.position;
        return new Vector3(d.x / (2f * orthographicSize * aspect) + 0.5f, d.y / (2f * orthographicSize) + 0.5f, d.z);
    }
    public Vector3 ViewportToWorldPoint(Vector3 v)
    {
        var c = transform.position;
        return new Vector3(c.x + (v.x - 0.5f) * 2f * orthographicSize * aspect, c.y + (v.y - 0.5f) * 2f * orthographicSize, c.z + v.z);
    }
    public Vector3 WorldToScreenPoint(Vector3 p) { var v = WorldToViewportPoint(p); return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z); }
    public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z));

    // The enabled Camera on the first active scene object tagged "MainCamera".
    public static Camera main
    {
        get
        {
            foreach (var g in Engine.objects)
                if (g.tag == "MainCamera" && g.activeInHierarchy && g.GetComponent<Camera>() is Camera c && c.enabled) return c;
            return null;
        }
    }
}

public class Renderer : Component
{
    public bool enabled = true;
    public int sortingOrder;
    public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
}

public class SpriteRenderer : Renderer
{
    public Sprite sprite;
    public Color color = Color.white;
    // Centered on the position; sprite size × |lossyScale| (zero without sprite).
    public override Bounds bounds
    {
        get
        {
            if (sprite == null) return base.bounds;
            Vector3 s = transform.lossyScale, size = sprite.bounds.size;
            return new Bounds(transform.position, new Vector3(size.x * Mathf.Abs(s.x), size.y * Mathf.Abs(s.y), 0f));
        }
    }
}

public class Texture2D : Object
{
    public readonly int width, height;
    public Texture2D(int width, int height) { this.width = width; this.height = height; }
}

public class Sprite : Object
{
    Vector2 pivot;
    float pixelsPerUnit;
    public Rect rect { get; private set; }
    Sprite() { }
    // pivot is normalised (0..1 of the rect).
    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
        new Sprite { rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit };
    public Bounds bounds
    {
        get { var s = rect.size / pixelsPerUnit; return new Bounds(new Vector3((0.5f - pivot.x) * s.x, (0.5f - pivot.y) * s.y, 0f), s); }
    }
}

public class TextMesh : Component
{
    public string text = "";
}
