using UnityEngine;

/// <summary>
/// scene_legacy: the older board (BoardControl) with its lessons and hints.
/// </summary>
public static class Legacy {
    public static void build(SoundManager sound, bool lessons) {
    }
}
