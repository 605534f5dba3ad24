/*
 * Layer indexes of the scene objects, the same numbers as in LayerManager. The player's attacks sit
 * on the layer that hits monsters (13), as BoxReward and the puppets' weapons have it.
 */
public enum GameLayer
{
    ATK_PLAYER = LayerManager.AttackMonster,
}
