/// <summary>
/// Named Unity layer indices, with bit masks for use in physics queries. Each mask equals 1 shifted
/// left by its layer number, for example 1 &lt;&lt; 9 = 512 for PlayerLayer and 1 &lt;&lt; 22 =
/// 4194304 for Ground. LabelDepth is a mutable static, not a constant.
/// </summary>
public class LayerManager
{
    public const int DefaultLayer = 0;

    public const int UILayer = 8;

    public const int PlayerLayer = 9;

    public const int MonsterLayer = 10;

    public const int BossLayer = 11;

    public const int AttackPlayer = 12;

    public const int AttackMonster = 13;

    public const int AttackAll = 14;

    public const int DeadBody = 15;

    public const int InteractivePlayer = 16;

    public const int RagDoll = 17;

    public const int Bonus = 21;

    public const int Ground = 22;

    public const int DefaultLayerMask = 1;

    public const int PlayerLayerMask = 512;

    public const int MonsterLayerMask = 1024;

    public const int AttackPlayerMask = 4096;

    public const int AttackMonsterMask = 8192;

    public const int RagDollMask = 131072;

    public const int GroundLayerMask = 4194304;

    public static int LabelDepth = 51;
}
