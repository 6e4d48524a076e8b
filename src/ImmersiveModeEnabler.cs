using UnityEngine;

/// <summary>
/// Keeps the Android screen in immersive (full-screen) mode. The phone stand-in has no system bars,
/// so there is nothing to hide.
/// </summary>
public class ImmersiveModeEnabler : MonoBehaviour
{
}
