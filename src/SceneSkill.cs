/*
 * Row ids in the scene-skill table: skills that belong to a scene's hazards, such as the thorns.
 */
public enum SceneSkill
{
    SCENE_SKILL_THORN_LEVEL_PLANE = 1,
}
