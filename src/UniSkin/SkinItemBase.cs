using UnityEngine;

namespace UniSkin
{
    /// <summary>
    /// A piece of a skin: a value a skin gives to whatever shows it. The kinds of value derive
    /// from it (SkinItem_IntBase).
    /// </summary>
    public abstract class SkinItemBase : MonoBehaviour
    {
    }
}
