using UnityEngine;

// Debug button; the game only looks up its instance.
public class DebugButton : SMonoBehaviour<DebugButton>
{
}
