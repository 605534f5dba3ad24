/*
 * Summons helper NPCs around the caster through a skill. Once callTime has passed it spawns
 * numPuppet helpers, or it spawns them at Release if the skill ends first. Any helpers the caster
 * already owns are destroyed first, so each cast replaces the previous set. Init turns spawning
 * off when the base skill is already finished after its own Init.
 */
using UnityEngine;
using System.Collections.Generic;

public class CallPuppet : CommandSkill {

  private int npcID;
  private AttackTargetType attackType;
  private float callTime;
  private float timeElapsed;
  private bool hasCallPuppet;
  private string callParticle;
  private int numPuppet;
  /// <summary>
  /// Defaults to the built-in summon particle and a single puppet.
  /// </summary>
  public CallPuppet (DBC_SKILL_CFG skill, Character me, int npcID, float callTime, AttackTargetType attackTargetType) :
    this (skill, me, npcID, callTime, attackTargetType, "zhs_zhao_huan_KuiLei", Define.PuppetNum) {
  }
  private bool enablePuppet = true;
  public CallPuppet (DBC_SKILL_CFG skill, Character me, int npcID, float callTime, AttackTargetType attackTargetType, string particle, int count) : base (skill, me) {
    numPuppet = count;
    this.npcID = npcID;
    this.attackType = attackTargetType;
    this.callTime = callTime;
    this.callParticle = particle;
  }

  public override void Init ()
  {
    base.Init ();
    if (Finish) {
      enablePuppet = false;
    }
  }

  public override void Tick ()
  {
    base.Tick ();
    // hasCallPuppet makes the spawn happen only once. The check uses time from earlier ticks,
    // since timeElapsed is advanced after it.
    if (timeElapsed > callTime && !hasCallPuppet) {
      hasCallPuppet = true;
      if (enablePuppet) {
        generatePuppet ();
      }
      
    }
    timeElapsed += TimeSystem.Instance.GetDeltaTime ();
  }

  public override void Release ()
  {
    // Covers a skill released before callTime: the puppets still appear unless Init disabled them.
    if (enablePuppet && !hasCallPuppet) {
      generatePuppet ();
    }
    base.Release ();
  }

  public bool  NeedRandomColor { get; set; }
  
  private void generatePuppet ()
  {
    //先销毁当前玩家的傀儡
    List<Monster> puppets = MonsterGenerator.Instance.getPuppets (Me);
    foreach (Monster oldPuppet in puppets) {
      oldPuppet.Destroy ();
      MonsterGenerator.Instance.DestroyNPC (oldPuppet);
    }

    Color[] colors = new Color[]{
      Color.blue,
      Color.cyan,
      Color.green,
      Color.red,
      Color.white,
      Color.yellow
    };
    // Each puppet is placed one unit from the caster in a random horizontal direction, so several
    // puppets can land close together.
    float length = 1f;
    for (int i = 0; i < numPuppet; i++) {
      Vector3 dir = Utility.getRandomHorizonDir ();
      Vector3 newPos = Me.transform.position + dir * length;
      Monster puppet = MonsterGenerator.Instance.newNPC (npcID, newPos, attackType, Me.Level);

      // Against monsters the NPC is converted through TurnPuppet; otherwise only its belong type
      // is set.
      if (attackType == AttackTargetType.MONSTER) {
        puppet.TurnPuppet ();
      }
      else {
        puppet.BelongType = Monster.M_BelongType.Puppet;
      }

      puppet.PuppetOwner = Me;

      if (NeedRandomColor) {
        SkinnedMeshRenderer[] meshRenderers = puppet.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
        // Only the first skinned mesh renderer is tinted, with one of the six colours picked at
        // random.
        meshRenderers[0].material.SetColor("_OrginalColor", colors[Random.Range(0, colors.Length)]);
      }

      // An empty particle name skips the spawn effect, and WeaknessCallPuppet passes an empty one.
      if (!string.IsNullOrEmpty(callParticle)) {
        GameObject particle = GameGoManager.Instance.GetParticleByName(callParticle);
        particle.transform.position = newPos;
        particle.AddComponent<LifeTime>();
      }
    }
  }
  public override bool EnableBreak() {
    return false;
  }
}
