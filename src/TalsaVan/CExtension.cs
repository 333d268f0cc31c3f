using UnityEngine;

namespace TalsaVan
{
    /// <summary>
    /// Shortcuts for a named child of an interface object.
    /// </summary>
    public static class CExtension
    {
        public static void SetChildActive(GameObject go, string child, bool active)
        {
            go.transform.FindChild(child).gameObject.SetActive(active);
        }

        public static void SetChildLabel(this GameObject go, string child, string text)
        {
            go.transform.FindChild(child).GetComponent<UILabel>().text = text;
        }
    }
}
