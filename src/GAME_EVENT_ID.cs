/*
 * The ids of the game's events, the keys under which CEventSystem keeps its handlers. The
 * parameters travel as strings beside the id.
 */
public enum GAME_EVENT_ID
{
    GE_GAME_INITIAL,
    GE_ENTER_MENU,
    GE_ESCAPE_KEY,
    GE_LOAD_SCENE,
    GE_START_GAME,
    GE_START_LEVEL,
    GE_FINISH_LEVEL,
    GE_EXIT_LEVEL,
    GE_GAME_OVER,

    GE_FINGER_DOWN,
    GE_FINGER_UP,
    GE_START_MOVE,
    GE_STOP_MOVE,
    GE_START_ROLL,

    GE_CHANGE_PLAYER,
    GE_UPDATE_ROLE,
    GE_SHOW_BLOODWARNING,
    GE_MPSHONE,

    GE_NEW_MONSTER,
    GE_MONSTER_DEAD,
    GE_M_ASK4HELP,
    GE_BOSSGENERATOR,
    GE_UPDATE_COMBINED_MONSTER,
    GE_DESTROY_BONUS,

    GE_UPDATE_GOLD,
    GE_UPDATE_BAG,
    GE_UPDATE_STONE,
    GE_RUBBISH_BOX_UPDATE,
    GE_BUY_ASK,
    GE_BUY_RESPONSE,

    GE_SHOW_GUIDE,
    GE_HIDE_GUIDE,
    GE_SHOW_MSG_KEY,
    GE_SHOW_MSG_TEXT,
}
