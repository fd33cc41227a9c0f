/*
 * Shows a congratulation panel when every listed quest is complete. Otherwise it sometimes
 * schedules a fade that hides the tip and then reveals the solve hint. Disabling cancels any
 * pending scheduled fade and resets the tip to visible and the solve hint to hidden.
 */
using UnityEngine;
using System.Collections;

public class TipManager : MonoBehaviour {
    public CanvasGroup tip;
    public CanvasGroup solve;
    public CanvasGroup gratz;

	/// <summary>
	/// Length in seconds of each fade; the pause between the two fades is twice this.
	/// </summary>
	private float animTime = 1.0f;

	void OnEnable () {
        if (QuestManager.instance != null)
        {
            int n = QuestManager.instance.GetCompleteQuestNumber();
            // Counts unfinished quests; for example, 5 quests with 5 complete gives 0 and shows
            // the congratulation panel.
            int remain = QuestManager.instance.questList.Length - n;

            if (remain == 0)
            {
                ShowGratz();
            }
            else
            {
                // Integer Random.Range excludes the maximum, so roll is 0 to 3 and one enable in
                // four schedules the fade, after a delay of 1 to 4 seconds.
                int roll = Random.Range(0, 4);
                if (roll == 0)
                {
                    int delay = Random.Range(1, 5);
                    Invoke("StartFade", delay);
                }
            }
        }	
    }

    void OnDisable()
    {
        this.CancelInvoke("StartFade");
        tip.alpha = 1.0f;
        solve.alpha = 0.0f;
    }

    private void ShowGratz()
    {
        tip.alpha = 0.0f;
        solve.alpha = 0.0f;
        gratz.alpha = 1.0f;
        // Unlike the tip and solve groups, the congratulation panel also becomes clickable.
        gratz.interactable = true;
        gratz.blocksRaycasts = true;
    }
    void StartFade () {
		StartCoroutine(FadeChange());
	}
	
	IEnumerator FadeChange(){
		float startTime = Time.time;
		while(Time.time < startTime + animTime){
			// The loop exits before progress reaches 1, so the last alpha set is close to 0 but
			// may not equal it.
			tip.alpha = Mathfx.Coserp(1.0f, 0.0f, (Time.time - startTime) / animTime) ;
			yield return null;
		}

		// With animTime 1, the tip fades over 1 s, there is a 2 s pause, then the solve hint fades
		// in over 1 s.
		yield return new WaitForSeconds(2.0f*animTime);
		
		startTime = Time.time;
		while(Time.time < startTime + animTime){
			solve.alpha = Mathfx.Coserp(0.0f, 1.0f, (Time.time - startTime) / animTime) ;
			yield return null;
		}
		
	}
}
