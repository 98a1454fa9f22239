/*
 * Sets up to three building station slots from a state array, showing the stationing and unlock
 * images per slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildingStationInfoCtrl : MonoBehaviour {
    public enum State
    {
        UnStation = 0,
        UnLocked = 1,
        NextLevelUnLock = 2,
        Lock = 3
    }

    public Image[] imgStationingSet = new Image[3];
    public Image[] imgUnLockSet = new Image[3];

    public void SetState(State[] _stateSet)  {
        for (int i = 0; i < _stateSet.Length; ++i) {
            // The effect is stopped first so a slot that leaves NextLevelUnLock does not keep
            // playing it.
            Singleton<SFXPlay>.Instance.Stop(imgUnLockSet[i].gameObject, "E_UI_SkillPoint_2");
            switch (_stateSet[i]) {
                case State.UnStation:
                    imgStationingSet[i].gameObject.SetActive(false);
                    imgUnLockSet[i].gameObject.SetActive(false);
                    break;
                case State.UnLocked:
                    imgStationingSet[i].gameObject.SetActive(true);
                    imgUnLockSet[i].gameObject.SetActive(false);
                    break;
                // NextLevelUnLock and Lock both show the unlock image; only NextLevelUnLock plays
                // the looping effect.
                case State.NextLevelUnLock:
                    imgStationingSet[i].gameObject.SetActive(false);
                    imgUnLockSet[i].gameObject.SetActive(true);
                    Singleton<SFXPlay>.Instance.PlayUIEffect(imgUnLockSet[i].gameObject, "E_UI_SkillPoint_2", 1.0f, true);
                    break;
                case State.Lock:
                    imgStationingSet[i].gameObject.SetActive(false);
                    imgUnLockSet[i].gameObject.SetActive(true);
                    break;
                default:
                    break;
            }
        }
    }
}
