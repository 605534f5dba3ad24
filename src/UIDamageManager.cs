/*
 * Pools floating damage-number labels in a used list and an unused list. NewDamage takes a label
 * from NextDamageLabel, binds it to the source object and places it at that object's screen
 * position two units above it. Tick, driven by UIGoManager.Update, advances each active label,
 * disables finished ones and moves them back to the unused list.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 怪物被打击后的伤害显示
/// </summary>
public class UIDamageManager
{
    public static readonly UIDamageManager Instance = new UIDamageManager();

    private List<UIDamage> usedDamage = new List<UIDamage>();
    private List<UIDamage> unUsedDamage = new List<UIDamage>();

    public UIDamageManager()
    {
        usedDamage.Clear();
        unUsedDamage.Clear();
    }

    public void Tick()
    {
        for (int i = 0; i < usedDamage.Count; i++)
        {
            UIDamage uiDmg = usedDamage[i];
            bool alive = uiDmg.Tick();
            if (!alive)
            {
                uiDmg.Disable();
                this.usedDamage.Remove(uiDmg);
                this.unUsedDamage.Add(uiDmg);
                i--;
            }
        }
    }


    public void NewDamage(GameObject srcGo, string num, Color numColor)
    {
        UIDamage damage = NextDamageLabel();

        damage.AttachGo = srcGo;
        damage.Label.text = num;
        damage.Label.color = numColor;
        Vector3 pos = Camera.main.WorldToScreenPoint(srcGo.transform.position + new Vector3(0, 2, 0));
        damage.RootNode.transform.localPosition = new Vector3(pos.x, pos.y, 0);
    }


    private UIDamage NextDamageLabel()
    {
        UIDamage damage;
        if (this.unUsedDamage.Count != 0)
        {
            // Reuses the first free entry and reactivates its root before moving it to the used
            // list.
            damage = unUsedDamage[0];
            damage.RootNode.SetActive(true);
            this.unUsedDamage.Remove(damage);
            this.usedDamage.Add(damage);
        }
        else
        {
            //创建一个新UI Box
            UnityEngine.GameObject newBox = UnityEngine.GameObject.Instantiate(UIManager.Instance.GetDamageNumTemplete(), UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity) as UnityEngine.GameObject;

            // New labels are parented under UIGoManager.newUIRoot, which UIGoManager.Start fills
            // from UIManager.
            newBox.transform.parent = UIGoManager.Instance.newUIRoot;
            newBox.transform.localScale = UnityEngine.Vector3.one;
            newBox.SetActive(true);

            UILabel newLabel = newBox.GetComponentInChildren(typeof(UILabel)) as UILabel;

            damage = new UIDamage();
            damage.Label = newLabel;
            damage.RootNode = newBox;
            this.usedDamage.Add(damage);
        }
        // Both paths run Init, so reused labels restart their fade, scale tween and timer.
        damage.Init();
        return damage;
    }
}
