/*
 * Flies a drop effect toward the main hero's mid-height with a speed that grows each frame. Within
 * 0.5 units of the hero it plays a hit sound and destroys itself.
 */
using UnityEngine;

public class ItemDropEftController : MonoBehaviour
{
    //加速度
    float __speed;
    float __aspeed;

    void Start()
    {

    }
    public void Initialize(int _item_id, int _count)
    {
        __speed = RefGeneral.GetFloatValue("DropItemEffectSpeed02");
        __aspeed = RefGeneral.GetFloatValue("DropItemEffectAcceleratedSpeed");
    }
    void Update()
    {
        Player player = Singleton<PlayerMgr>.Instance.GetMainHero();
        if (player == null)
        {
            // With no main hero the effect stays where it is until one exists.
            return;
        }
        Vector3 end_pos = player.Position + new Vector3(0f, player.GetHeight() * 0.5f, 0f);
        //飞向目标点
        //飞向玩家
        transform.position = Vector3.MoveTowards(transform.position, end_pos, __speed * Time.deltaTime);
        // The increment is per frame, not per second. Speed 5 with step 0.2 becomes 5.2 on the
        // next frame whatever the frame length.
        __speed += __aspeed;

        //0.5米内销毁并播放音频
        float D = Vector3.Distance(end_pos, transform.position);
        if (D < 0.5f)
        {
            Singleton<SFXPlay>.Instance.PlayInPos(transform.position, "E_Coin_Hit_1", 1f);
            Destroy(gameObject);
        }
    }
}
