using UnityEngine;

/// <summary>
/// Marks a decorative archer, so that DogBark lets it bark too.
/// </summary>
public class FakeArchers : MonoBehaviour
{
}
