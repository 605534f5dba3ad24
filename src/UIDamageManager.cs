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
            bool ret = uiDmg.Tick();
            if (!ret)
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
        UIDamage ui = NextDamageLabel();

        ui.AttachGo = srcGo;
        ui.Label.text = num;
        ui.Label.color = numColor;
        Vector3 pos = Camera.main.WorldToScreenPoint(srcGo.transform.position + new Vector3(0, 2, 0));
        ui.RootNode.transform.localPosition = new Vector3(pos.x, pos.y, 0);
    }


    private UIDamage NextDamageLabel()
    {
        UIDamage ret;
        if (this.unUsedDamage.Count != 0)
        {
            // Reuses the first free entry and reactivates its root before moving it to the used
            // list.
            ret = unUsedDamage[0];
            ret.RootNode.SetActive(true);
            this.unUsedDamage.Remove(ret);
            this.usedDamage.Add(ret);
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

            ret = new UIDamage();
            ret.Label = newLabel;
            ret.RootNode = newBox;
            this.usedDamage.Add(ret);
        }
        // Both paths run Init, so reused labels restart their fade, scale tween and timer.
        ret.Init();
        return ret;
    }
}
