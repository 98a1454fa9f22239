/*
 * Static entry points for item drops. DropItem picks a prefab by item type, loads it from
 * LocalAssetMgr and attaches an ItemDropController aimed at a random nearby landing point. When
 * that arc finishes, the controller calls DropEffect. DropEffect loads the fly effect, strips any
 * leftover ItemDropController and attaches an ItemDropEftController that flies to the player.
 */
using UnityEngine;

public class ItemDropManager
{

    //掉落xx个金币后 抛飞Effect
    //Effect飞至玩家后销毁 金币数据刷新
    public static void DropItem(Vector3 _drop_pos, int _item_id, int count = 1)
    {
        // This first value is overwritten by every branch below.
        string prefab_str = RefGeneral.GetStringValue("DropCoinPrefabName");
        RefUniformItem item = RefUniformItem.GetRefdata(_item_id);
        if (item.ItemType == ItemType.CloudIron)
        {
            prefab_str = "E_CloudIron_1";
        }
        else if (item.ItemType == ItemType.Gold)
        {
            prefab_str = RefGeneral.GetStringValue("DropCoinPrefabName");
        }
        else
        {
            prefab_str = RefGeneral.GetStringValue("DropBoxPrefabName");
        }
        GameObject item_effect_root = Singleton<LocalAssetMgr>.Instance.Load_Effect(prefab_str);
        if (item_effect_root == null)
        {
            return;
        }
        ItemDropController drop = UGUITool.AddMissingComponent<ItemDropController>(item_effect_root);
        float _acount = 0.5f;
        // Each offset is drawn from [-2.5, 2.5]. Values strictly between 0 and ±0.5 are pushed out
        // to ±0.5: 0.2 becomes 0.5 and −0.3 becomes −0.5. Only an exact 0 stays closer.
        float offset_x = Random.Range(-2f - _acount, 2f + _acount);
        float offset_z = Random.Range(-2f - _acount, 2f + _acount);
        if (offset_x < _acount && offset_x > 0f)
        {
            offset_x = _acount;
        }
        else if (offset_x > -_acount && offset_x < 0f)
        {
            offset_x = -_acount;
        }

        if (offset_z < _acount && offset_z > 0f)
        {
            offset_z = _acount;
        }
        else if (offset_z > -_acount && offset_z < 0f)
        {
            offset_z = -_acount;
        }

        Vector3 start_pos = _drop_pos;
        Vector3 end_pos = _drop_pos + new Vector3(offset_x, 0f, offset_z);
        // The path is computed from these arguments, so it does not depend on the object's current
        // position. The object is then activated and placed at the start.
        drop.Initialize(_item_id, count, start_pos, end_pos);

        item_effect_root.gameObject.SetActive(true);
        item_effect_root.transform.position = start_pos;
    }
    public static void DropEffect(Vector3 _pos, int _item_id,int _count)
    {
        string prefab_str = "E_DropItem_Test_1";
        RefUniformItem item = RefUniformItem.GetRefdata(_item_id);
        if (item.ItemType == ItemType.CloudIron)
        {
            prefab_str = "E_CloudIron_1";
        }
        GameObject item_effect_root = Singleton<LocalAssetMgr>.Instance.Load_Effect(prefab_str);
        if (item_effect_root == null)
        {
            return;
        }
        // "E_CloudIron_1" is loaded both here and by DropItem, so a loaded instance can already
        // carry an ItemDropController. Removing it immediately keeps the arc logic from running
        // alongside the fly effect.
        ItemDropController drop = item_effect_root.GetComponent<ItemDropController>();
        if (drop != null)
        {
            UnityEngineExtends.DestroyImmediate(drop);
        }
        item_effect_root.transform.position = _pos;

        //特效移动脚本
        ItemDropEftController __drop_effect = UGUITool.AddMissingComponent<ItemDropEftController>(item_effect_root);
        __drop_effect.Initialize(_item_id, _count);
        __drop_effect.gameObject.SetActive(true);

    }
}
