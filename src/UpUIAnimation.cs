using UnityEngine;

/// <summary>
/// Marks the cat scene's upper UI that playanimations holds as Play_Reverse.
/// </summary>
public class UpUIAnimation : MonoBehaviour {
}
