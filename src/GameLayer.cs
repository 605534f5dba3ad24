/*
 * Layer indexes of the scene objects, the same numbers as in LayerManager.
 */
public enum GameLayer
{
    ATK_PLAYER = LayerManager.AttackPlayer,
}
