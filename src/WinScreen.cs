/*
 * Registers itself as the static instance on Awake; going back hides this HUD and reopens the
 * quest log.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class WinScreen : IHUD {
    public static WinScreen instance;

    public override void Awake() {
        base.Awake();
        instance = this;
    }

    public void OnBack() {
        SetActive(false);
        QuestLog.instance.SetActive(true);
    }
}
