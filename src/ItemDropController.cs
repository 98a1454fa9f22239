/*
 * Moves a dropped item along a ballistic arc from the drop point toward a nearby landing point.
 * Initialize must run first, because it sets the start time, velocities and the landing height.
 * After the flight time, Update waits until the item has fallen below that height. It then plays
 * the landing animation, counts a configured display time, recycles the object and hands off to
 * ItemDropManager.DropEffect, which flies an effect to the player.
 */
using UnityEngine;

public class ItemDropController : MonoBehaviour
{
    private Vector3 __start_position;
    private Vector3 __end_position;
    private float __fly_time;
    private float __height;

    private float __h_v_original;
    private float __v_v_original;
    private Vector3 __direction;

    private float __start_time;
    private float __show_duration;

    private int __item_id;
    private int __count;

    private Animation __animation;
    public void Initialize(int _item_id, int _count, Vector3 _start_pos, Vector3 _end_pos)
    {
        __animation = GetComponent<Animation>();
        __item_id = _item_id;
        __count = _count;
        __start_position = _start_pos;
        __end_position = _end_pos;
        // The landing height starts at the end point's y. It is replaced by the ground hit of a
        // ray cast from 30 units above, reaching down up to 120 units. The configured
        // DropItemHeight offset is then added.
        __height = __end_position.y;
        RaycastHit raycastHit;
        if (Physics.Raycast(_end_pos + new Vector3(0f, 30f, 0f), Vector3.down, out raycastHit, 120f, Layer.GroundMask))
        {
            __height = raycastHit.point.y;
        }
        __height += RefGeneral.GetFloatValue("DropItemHeight");

        // Zeroing y makes the distance and direction horizontal only. _start_pos is a struct copy,
        // so __start_position keeps its original y.
        _start_pos.y = 0f;
        __end_position.y = 0f;
        float distance = Vector3.Distance(_start_pos, __end_position);
        __direction = (__end_position - _start_pos).normalized;

        __fly_time = RefGeneral.GetFloatValue("DropItemDropTime");
        // Horizontal speed covers the flat distance in exactly the fly time. Vertical lift is v·t
        // − 5t² with v = 5T, which returns to zero at t = T. For T = 1 the peak is 1.25 at t =
        // 0.5.
        __h_v_original = distance / __fly_time;
        __v_v_original = 5f * __fly_time;

        __start_time = Time.time;
        __show_duration = 0f;
    }
    void Update()
    {
       float _passed_time = Time.time - __start_time;
       // Until the fly time passes, and afterwards while the item is still above __height, the arc
       // formula keeps running, so the item keeps falling past T.
       if (_passed_time > __fly_time)
        {
            if (CatMathUtil.CompareTo(transform.position.y, __height) < 0)
            {
                if (__animation != null && !__animation.isPlaying)
                {
                    __animation.Play("E_Coin_Test_1");
                }
                __show_duration += Time.deltaTime;
                // Once the display time is exceeded, the fly effect spawns at the item's x/z but
                // at the landing height.
                if (__show_duration > RefGeneral.GetFloatValue("DropItemDisplayDuration"))
                {
                    //销毁
                    Singleton<LocalAssetMgr>.Instance.RecycleEffect(gameObject);
                    Vector3 ori_pos = transform.position;
                    Vector3 voc = new Vector3(ori_pos.x, __height, transform.position.z);
                    ItemDropManager.DropEffect(voc, __item_id, __count);
                }
                return;
            }
        }
        transform.position = __start_position + __direction * _passed_time * __h_v_original + new Vector3(0f, __v_v_original * _passed_time - 5f * _passed_time * _passed_time, 0f);
    }
}
