/*
 * Shows the turn-change banner. It listens to DeploymentController.PlayTurnAnimationEvent from
 * Awake to OnDestroy, picks one of two background-and-logo pairs by currentTurnBelong and plays
 * "MoveIn". PlayChangeTurnEndAnime plays "MoveOut", and DisactiveMain raises the performance-end
 * event.
 */
using UnityEngine;

public class DeploymentTurnAnimationController : MonoBehaviour {

    public GameObject objSFBak;
    public GameObject objSFLogo;
    public GameObject objGKBak;
    public GameObject objGKLogo;

    public Animator animatorTurnChange;

    private void Awake() {
        DeploymentController.PlayTurnAnimationEvent += PlayTurnAnimation;
    }

    void OnDestroy() {
        DeploymentController.PlayTurnAnimationEvent -= PlayTurnAnimation;
    }

    private void PlayTurnAnimation() {
        // A friendly turn shows the GK pair and an enemy turn the SF pair; other values do
        // nothing.
        switch (DeploymentController.currentTurnBelong) {
            case Belong.friendly:
                ToGKTurn();
                break;
            case Belong.enemy:
                ToSFTurn();
                break;
            default:
                break;
        }
    }

    public void ToGKTurn() {
        objSFBak.SetActive(false);
        objSFLogo.SetActive(false);
        objGKBak.SetActive(true);
        objGKLogo.SetActive(true);
        animatorTurnChange.Play("MoveIn");
    }

    public void ToSFTurn() {
        objSFBak.SetActive(true);
        objSFLogo.SetActive(true);
        objGKBak.SetActive(false);
        objGKLogo.SetActive(false);
        animatorTurnChange.Play("MoveIn");
    }

    public void PlayChangeTurnEndAnime() {
        animatorTurnChange.Play("MoveOut");
    }

    public void DisactiveMain() {
        // Passes null to the performance-end event.
        DeploymentController.TriggerPlayPerformanceEndEvent(null);
    }
}
