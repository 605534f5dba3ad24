/*
 * The start's part of the engine: what the boot scene would hold, made with the game's own classes.
 * The UI root carries the 2D camera and UIManager; beside it stand UIGoManager (with the joystick
 * object it shows in a level), LoadScene, InputManager and MainBehaviour, whose Start boots the game.
 * No scene layout and no screen widgets are written.
 */
using UnityEngine;

public static class BootScene
{
    public static GameObject Create()
    {
        GameObject uiRoot = new GameObject("UI Root (2D)");
        GameObject camera = new GameObject("Camera");
        camera.transform.parent = uiRoot.transform;
        Camera uiCamera = camera.AddComponent<Camera>();
        camera.AddComponent<UICamera>();
        GameObject anchor = new GameObject("Anchor");
        anchor.transform.parent = camera.transform;
        GameObject panel = new GameObject("Panel");
        panel.transform.parent = anchor.transform;
        panel.AddComponent<UIManager>();

        UIGoManager uiGo = new GameObject("UIGoManager").AddComponent<UIGoManager>();
        uiGo.UI2DCamera = uiCamera;
        uiGo.gameControlDirection = new GameObject("Joystick");
        uiGo.gameControlDirection.transform.parent = panel.transform;

        new GameObject("LoadScene").AddComponent<LoadScene>();
        new GameObject("InputManager").AddComponent<InputManager>();
        GameObject main = new GameObject("Main");
        main.AddComponent<MainBehaviour>();
        return main;
    }
}
