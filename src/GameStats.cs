/*
 * The state of the game: nothing started yet, in the menus, a level running, or paused.
 */
public enum GameStats
{
    EMPTY,
    MENU,
    RUN,
    PAUSE,
}
