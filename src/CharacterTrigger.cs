using UnityEngine;
using System.Collections;

/// <summary>
/// Sits on each character. Walking into the level's trigger tagged "AnimationTrigger" plays the
/// level's start animation once; GameController.AnimationSkipButtonPressed can cut it short.
/// </summary>
public class CharacterTrigger : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "AnimationTrigger")
        {
            other.gameObject.SetActive(false);
            StartCoroutine(AnimationCoRoutine());
        }
    }
    /// <summary>
    /// Plays the start animation and cut-scene hint for the level's AnimationWaits entry, then opens
    /// the objective panel, unless the skip button set CoRoutineStopped meanwhile.
    /// </summary>
    public IEnumerator AnimationCoRoutine()
    {
        GameController Game = GameController.Instance;
        StaticVariables.CoRoutineStopped = false;
        StaticVariables.AnimationON = true;
        Game.CurrentLevelStartAnimation.SetActive(true);
        Game.CutSceneInst.SetActive(true);

        yield return new WaitForSeconds(Game.AnimationWaits[StaticVariables.levelId - 1]);
        if (!StaticVariables.CoRoutineStopped)
        {
            Game.CurrentLevelStartAnimation.SetActive(false);
            Game.CutSceneInst.SetActive(false);
            StaticVariables.AnimationON = false;
            Game.ObjectivePanel.SetActive(true);
        }
    }
}
