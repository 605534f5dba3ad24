/*
 * Something the player owns: a unique id, its kind of slot, a name, its selling price in gold and
 * the moment it unlocks. Loot from a level stays locked until that moment (or until it is paid
 * free with gold); GetLockLeftTime tells the time that is left.
 */
using System;

public class Item
{
    public string Guid;
    public ItemType IType;
    public string Name;
    public int Gold;
    public DateTime UnLockTime;

    public Item()
    {
        Guid = MyGuidSystem.Instance.NewGuid();
    }

    public bool IsLocked
    {
        get { return UnLockTime > TimeSystem.Instance.GetNetTimeNow(); }
        set
        {
            if (!value)
            {
                UnLockTime = DateTime.MinValue;
            }
        }
    }

    public virtual string ColorName()
    {
        return Name;
    }

    public string GetLockLeftTime()
    {
        TimeSpan left = UnLockTime - TimeSystem.Instance.GetNetTimeNow();
        if (left < TimeSpan.Zero)
        {
            left = TimeSpan.Zero;
        }
        return string.Format("{0:00}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds);
    }
}
