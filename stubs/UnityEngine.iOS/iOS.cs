// Stand-in for Unity's iOS module: only the namespace, which GameManager imports without using a type from it.
namespace UnityEngine.iOS
{
    // A namespace is only seen through a referenced assembly when it holds a type.
    internal static class NamespaceMarker { }
}
