/*
 * Runs a two-stage roll: the first skill plays, then the character jumps forward and the second
 * skill plays, and the command finishes when that second skill ends. Meanwhile every renderer
 * under the character gets a transparent shader, and its alpha fades down and back up each tick.
 * Release restores the original shaders and alpha. Init must run before Tick and Release, because
 * it builds the material lists they walk.
 */
using UnityEngine;
using System.Collections.Generic;

public class CommandWizardRoll : CommandBase {

  private float accuTime;
  private CommandSkill roll1;
  private CommandSkill roll2;
  private CommandSkill cmd;
  private bool revHide;
  private static float maxLife = 0.6f;
  private static float RollDistance = 8.0f;
  private Vector3 moveDir = Vector3.zero;
  // 隐身
  private List<Material> allMaterials;
  private List<Shader> oldShaders;
  private List<float> oldAlpha;
  /// <summary>
  /// Alpha is kept on a 0 to 255 scale, and Tick divides it by 255 before writing it to the
  /// materials.
  /// </summary>
  private float alpha = 255;

  public CommandWizardRoll(Character me) :
    base(me) {
  }

  public override void Init ()
  {
    roll1 = new CommandSkill (PlayerManager.Instance.wiRoll1, Me);
    roll2 = new CommandSkill (PlayerManager.Instance.wiRoll2, Me);
    cmd = roll1;
    cmd.Init ();
    startTime = TimeSystem.Instance.GetTimeNow ();
    ChangeTransparentShader ();
  }

  private void ChangeTransparentShader() {
    allMaterials = new List<Material>();
    oldShaders = new List<Shader>();
    oldAlpha = new List<float>();

    Renderer[] renderers = Me.gameObject.GetComponentsInChildren<Renderer>();
    foreach (Renderer renderer in renderers) {
      // Reading renderer.material gives this renderer its own material instance, so the shader
      // swap touches only this character.
      Material mat = renderer.material;

      oldShaders.Add(mat.shader);
      if (mat.HasProperty("_Color"))
        oldAlpha.Add(mat.color.a);
      else {
        oldAlpha.Add(255);
      }

      mat.shader = Shader.Find("Transparent/Diffuse");
      allMaterials.Add(mat);
    }
  }

  private void ReFreshShader() {
    for (int i = 0; i < allMaterials.Count; i++) {
      Material mat = allMaterials[i];
      mat.shader = oldShaders[i];
      if (mat.HasProperty("_Color")) {
        Color newColor = mat.color;
        newColor.a = oldAlpha[i];
        mat.color = newColor;
      }
    }
  }

  public override void Tick() {
    if (!cmd.Finish) {
      cmd.Tick();
    }
    else {
      // Once roll1 finishes it is released and roll2 starts, and the position jump happens at that
      // same moment.
      if (cmd == roll1) {
        cmd.Release();
        cmd = roll2;
        cmd.Init();

        Ray forwardRay;
        forwardRay = new Ray();
        forwardRay.direction = Me.gameObject.transform.forward;
        forwardRay.origin = Me.gameObject.transform.position;
        RaycastHit hitInfo;
        // Casts from just above the feet along the facing. If a blocker is hit within
        // RollDistance, the character stops one unit short of it: a wall 5 units ahead gives a
        // 4-unit move. With no hit the character moves the full 8 units.
        if (Physics.Raycast(Me.gameObject.transform.position + new Vector3(0, 0.1f, 0),
            Me.gameObject.transform.forward, out hitInfo, RollDistance, (int)Tools.SceneLayer.BlockingLayer)) {
          Me.gameObject.transform.position = hitInfo.point - new Vector3(0, 0.1f, 0) - Me.gameObject.transform.forward * 1;
        }
        else {
          Me.gameObject.transform.position = Me.gameObject.transform.position + Me.gameObject.transform.forward * RollDistance;
        }
      }
      else {
        Finish = true;
      }

    }

    // At 255 per second, alpha reaches 0 after about one second; then revHide flips the sign and
    // alpha climbs back.
    float deltaAlpha = -255.0f * TimeSystem.Instance.GetDeltaTime(true);
    if (revHide) {
      deltaAlpha = -deltaAlpha;
    }
    alpha = alpha + deltaAlpha;
    if (alpha <= 0) {
      revHide = true;
    }

    foreach (Material mat in allMaterials) {
      Color newColor = mat.color;
      newColor.a = alpha / 255.0f;
      mat.color = newColor;
    }
  }

  public override void Release ()
  {
    // Shaders are restored before the current stage is released, whichever stage that is.
    ReFreshShader();
    cmd.Release();
  }
}
