using UnityEngine;

namespace UniSkin
{
    /// <summary>
    /// Marks a choice of skin in the scene; ChallengeManager keeps the one that stands for "no
    /// challenge".
    /// </summary>
    [AddComponentMenu("UniSkin/SkinSelector")]
    public class SkinSelector : MonoBehaviour
    {
    }
}
