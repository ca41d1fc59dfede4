/*
 * On Start, sets up the Skin on this object from the SkinConfig entry that matches the player's
 * saved current skin, starts its shake and turns off click selection.
 */
using UnityEngine;

public class StartSkinShow : MonoBehaviour
{
    #region 字段
    public Skin skin;
    #endregion

    #region 方法
    private void Start()
    {
        skin = GetComponent<Skin>();

        //按玩家保存的当前皮肤查找皮肤信息来配置开始画面的皮肤
        int index = SkinConfig.Instance.Infos.FindIndex((SkinInfo s) => {
            return s.skinIndex == PrefData.GetCurrentSkin();
        });
        // If no entry matches, FindIndex gives -1 and this indexer throws.
        SkinInfo item = SkinConfig.Instance.Infos[index];
        skin.Init(item.skinIndex, item.skinPrice, item.skinDes, item.skinGetWay, item.skinKind, item.bodyElementCount, item.skinType);


        skin.DoShake();
        skin.canSelect = false;                                               // 点击皮肤按钮不会重复调用特效了
    }
    #endregion

}
