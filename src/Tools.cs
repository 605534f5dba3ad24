/*
 * Scene layers used by effects: ground and detection layers are indexes compared with an
 * object's layer (ground as in LayerManager); BlockingLayer is the raycast mask of both, what
 * stops a roll.
 */
public static class Tools
{
    public enum SceneLayer
    {
        GroundLayer = LayerManager.Ground,
        DetectLayer = 23,
        BlockingLayer = (1 << LayerManager.Ground) | (1 << DetectLayer),
    }
}
