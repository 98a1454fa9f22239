/*
 * Takes the actor, the foot object and which foot it is (0 for left, any other value for right).
 * The first RefFootEffect row whose GroundMaterial matches the ground under the actor supplies the
 * walk or run effect, played at the foot only when it is named, and the step sound event, played
 * either way; later matching rows are skipped. A footprint is drawn only when the actor's FootType
 * equals that ground and is not Default. It uses the hero model's footprint for that ground,
 * turned to the actor's yaw.
 */
using UnityEngine;

namespace Renvoro.PerformanceOptimize
{
    /// <summary>
    /// What a step leaves on the ground the actor stands on: the ground's walk or run effect and
    /// step sound at the foot, and the actor's own footprint where its feet mark that ground.
    /// </summary>
    public static class ActorEnvironmentEffect
    {
        public static void PlayMoveEffect(Actor _actor, GameObject _foot, int _leftRight, bool _isWalk)
        {
            if (_actor == null || _foot == null)
            {
                return;
            }
            GroundMaterial ground = _actor.GetCurrentGroundMaterial();
            Vector3 position = _foot.transform.position;

            foreach (RefFootEffect footEffect in RefFootEffect.GetAllFootEffect())
            {
                if (footEffect.GroundMaterial != (int)ground)
                {
                    continue;
                }
                string effectName = _isWalk ? footEffect.WalkEffect : footEffect.RunEffect;
                if (!string.IsNullOrEmpty(effectName))
                {
                    Singleton<SFXPlay>.Instance.PlayInPos(position, effectName);
                }
                FMODBankManager.GetInstances().PlayOneShot(footEffect.WalkSoundEvent, position);
                break;
            }

            RefActor refActor = _actor.ActorData.Refdata;
            if (refActor.FootType != GroundMaterial.Default && refActor.FootType == ground)
            {
                RefFootPrint footPrint = RefFootPrint.GetHeroFootPrint(refActor.ModelId, ground);
                string printName = _leftRight == 0 ? footPrint.FootPrintEffectLeft : footPrint.FootPrintEffectRight;
                float printScale = _leftRight == 0 ? footPrint.FootPrintEffectLeftScale : footPrint.FootPrintEffectRightScale;
                if (!string.IsNullOrEmpty(printName))
                {
                    // A footprint scale of 0 or below falls back to 1.
                    Singleton<SFXPlay>.Instance.PlayInPos(position, Quaternion.Euler(0f, _actor.transform.eulerAngles.y, 0f), printName, printScale > 0f ? printScale : 1f);
                }
            }
        }
    }
}
