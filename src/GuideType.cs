/*
 * The tutorial guides in the order a new player meets them; the number indexes the saved guide
 * flags and the Guide_<n> texts. An automatic guide calls the next number when it is done
 * (BtnCommonAttack then BtnSkills, SuccessReward then SetStoneSelectItem, RubbishSelectItem then
 * RubbishThrow, RubbishSelectWhite then RubbishStartGen, CombStoneSelectStone then CombStoneGen).
 */
public enum GuideType
{
    RoleDesc01 = 0,
    LoginBtns,
    HardTypeSelect,
    SelectLevel,
    SelectRole1,
    SelectRole2,
    SelectRole3,
    StartGame,

    BtnCommonAttack,
    BtnSkills,
    UseBloodBottle,
    UseManaBottle,
    UseBulletTime,
    ChangeRole,

    FailReLive,
    FailReward,
    SuccessReward,

    SetStoneSelectItem,
    SetStoneOpenWindow,
    SetStoneSelectSlot,
    SetStoneSelectSelectStone,
    SetStoneGen,

    RubbishSelectItem,
    RubbishThrow,
    RubbishOpen,
    RubbishSelectWhite,
    RubbishStartGen,

    CombStoneOpen,
    CombStoneSelectStone,
    CombStoneGen,

    ShopChangeTab,
    ShopSetEquip,
    ShopSetWeapon,
    ShopBuyWeapon,
}
