/*
 * Handler attached to an AR image target. In Start it registers with the target's
 * TrackableBehaviour, and without one it never registers and does nothing. On each status change,
 * the detected, tracked and extended-tracked states show the target's child renderers and
 * colliders, play its Animation if it has one and pass questID to QuestScanner. Every other status
 * hides the renderers and colliders again.
 */
using UnityEngine;

namespace Vuforia
{
public class ElrodorTrackableEventHandler : MonoBehaviour, ITrackableEventHandler
{
    #region PRIVATE_MEMBER_VARIABLES

    private TrackableBehaviour mTrackableBehaviour;

    /// <summary>
    /// Quest tied to this target, set per target in the inspector.
    /// </summary>
    public int questID; 

    #endregion // PRIVATE_MEMBER_VARIABLES



    #region UNTIY_MONOBEHAVIOUR_METHODS

    void Start()
    {
        mTrackableBehaviour = GetComponent<TrackableBehaviour>();
        if (mTrackableBehaviour)
        {
            mTrackableBehaviour.RegisterTrackableEventHandler(this);
        }
    }

    #endregion // UNTIY_MONOBEHAVIOUR_METHODS



    #region PUBLIC_METHODS

    /// <summary>
    /// Implementation of the ITrackableEventHandler function called when the
    /// tracking state changes.
    /// </summary>
    public void OnTrackableStateChanged(
                                    TrackableBehaviour.Status previousStatus,
                                    TrackableBehaviour.Status newStatus)
    {
        // Extended tracking counts as visible, so content stays shown while the target is followed
        // outside direct view.
        if (newStatus == TrackableBehaviour.Status.DETECTED ||
            newStatus == TrackableBehaviour.Status.TRACKED ||
            newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
        {
            OnTrackingFound();
        }
        else
        {
            OnTrackingLost();
        }
    }

    #endregion // PUBLIC_METHODS



    #region PRIVATE_METHODS

    private void OnTrackingFound()
    {
        // The true argument includes components on inactive children.
        Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
        Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);
        Animation anim = GetComponent<Animation>();

        // Enable rendering:
        foreach (Renderer component in rendererComponents)
        {
            component.enabled = true;
        }

        // Enable colliders:
        foreach (Collider component in colliderComponents)
        {
            component.enabled = true;
        }

        if(anim != null)
            anim.Play();
        
        Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");
        // Runs on every found event, including re-detection after a loss, so TryUnlockQuest can
        // receive the same id many times.
        QuestScanner.instance.TryUnlockQuest(questID);
    }
        

    /// <summary>
    /// Hides renderers and colliders but leaves any playing Animation running.
    /// </summary>
    private void OnTrackingLost()
    {
        Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
        Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);

        // Disable rendering:
        foreach (Renderer component in rendererComponents)
        {
            component.enabled = false;
        }

        // Disable colliders:
        foreach (Collider component in colliderComponents)
        {
            component.enabled = false;
        }

        Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
    }

    #endregion // PRIVATE_METHODS
}
}
