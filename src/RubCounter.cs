using UnityEngine;

/// <summary>
/// Rub count of one dirt collider. RubCleanTool adds one per rub, shrinking the collider, and
/// cleans it once the count has reached its hoverCount; colliders without a counter are never
/// cleaned after the first step.
/// </summary>
public class RubCounter : MonoBehaviour
{
    public int rubCount;
}
