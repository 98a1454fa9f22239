/*
 * Keeps an arrow at the screen edge pointing toward an actor that is off screen. Initialize binds
 * the actor. LateUpdate, at most once every 0.04 seconds, chooses the friend or enemy arrow once
 * by comparing group ids with the main hero, hides it for the main hero or an on-screen actor, and
 * otherwise rotates it toward the actor on a ring around the screen centre.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideArrow : MonoBehaviour {

    public Image __image_arrow_friend;
    public Image __image_arrow_enemy;
    public Image __current_image;

    private Actor __owner;

    private float last_fresh = 0.0f;

    private bool __makeSureMainHero = false;

    void Start()
    {
        __makeSureMainHero = false;
    }

    public void Initialize(Actor _actor)
    {
        __owner = _actor;
    }

    /// <summary>
    /// last_fresh is updated only at the end, so frames that return early never start the
    /// 0.04-second wait.
    /// </summary>
    void LateUpdate()
    {
        if(Time.time - last_fresh < 0.04f)
        {
            return;
        }
        Actor main_hero = Singleton<PlayerMgr>.Instance.GetMainHero();

        if(main_hero == null || __owner == null)
        {
            if(__current_image != null && __current_image.gameObject.activeSelf)
            {
                __current_image.gameObject.SetActive(false);
            }
            return;
        }

        // The friend or enemy choice is made once and is not redone by Initialize.
        if(!__makeSureMainHero)
        {
            if (__owner.ActorData.GroupID == main_hero.ActorData.GroupID)
            {
                __image_arrow_friend.gameObject.SetActive(true);
                __image_arrow_enemy.gameObject.SetActive(false);
                __current_image = __image_arrow_friend;
            }
            else
            {
                __image_arrow_friend.gameObject.SetActive(false);
                __image_arrow_enemy.gameObject.SetActive(true);
                __current_image = __image_arrow_enemy;
            }
            __makeSureMainHero = true;
        }

        if(__owner.InstId == main_hero.InstId)
        {
            if(__current_image.gameObject.activeSelf)
            {
                __current_image.gameObject.SetActive(false);
            }
            return;
        }

        if(!__current_image.gameObject.activeSelf)
        {
            __current_image.gameObject.SetActive(true);
        }


        Vector3 owner_position = CameraManager.MainCamera.WorldToScreenPoint(__owner.Position);

        // The test is in screen pixels; any point outside the 0..width, 0..height rectangle counts
        // as off screen.
        if (owner_position.x < 0 || owner_position.y < 0 || owner_position.x > Screen.width || owner_position.y > Screen.height)
        {
            Vector3 position = UI3DWidgetManager.WorldToViewPort(__owner.Position, null);
            position.z = 0;
            // Direction from the viewport centre (0.5, 0.5) to the actor, with z dropped so only
            // screen-plane direction remains.
            Vector3 direction = position - new Vector3(0.5f, 0.5f, 0);
            direction = direction.normalized;
            if (!__current_image.gameObject.activeSelf)
            {
                __current_image.gameObject.SetActive(true);
            }

            // For example, straight up (0,1) gives Atan(0)=0 and then 90; straight down gives 270;
            // right (1,0) gives Atan(+inf)=90 and then 270-90=180; left gives 360.
            float radian = Mathf.Atan(direction.x / direction.y) * 180 / Mathf.PI;
            if (direction.y > 0)
            {
                radian = 90 - radian;
            }
            else
            {
                radian = 270 - radian;
            }
            transform.rotation = Quaternion.AngleAxis(radian, Vector3.forward);
            // Places the arrow 270 local units from its parent's origin along the direction.
            direction *= 270.0f;
            transform.localPosition = new Vector3(direction.x, direction.y, 0.0f);
        }
        else if (__current_image.gameObject.activeSelf)
        {
            __current_image.gameObject.SetActive(false);
        }

        last_fresh = Time.time;
    }
}
