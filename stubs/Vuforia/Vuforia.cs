// Stand-in for the Vuforia SDK (the phone's camera and its target tracker), which can't be had here.
// The camera prints its changes; the host says when the camera sees or loses a target (SetStatus).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia;

public class CameraDevice
{
    public enum FocusMode { FOCUS_MODE_NORMAL, FOCUS_MODE_TRIGGERAUTO, FOCUS_MODE_CONTINUOUSAUTO }
    public enum CameraDirection { CAMERA_DEFAULT, CAMERA_FRONT }

    public static CameraDevice Instance { get; } = new CameraDevice();

    // The modes this device has: all of them unless a test says otherwise.
    public HashSet<FocusMode> focusModes = new((FocusMode[])Enum.GetValues(typeof(FocusMode)));
    public FocusMode focusMode;
    public CameraDirection direction;
    public bool started;

    public bool Init(CameraDirection cameraDirection)
    {
        direction = cameraDirection;
        Debug.Log("Camera " + cameraDirection);
        return true;
    }

    public bool Start()
    {
        started = true;
        Debug.Log("Camera started");
        return true;
    }

    public bool Stop()
    {
        started = false;
        Debug.Log("Camera stopped");
        return true;
    }

    public bool SetFocusMode(FocusMode mode)
    {
        if (!focusModes.Contains(mode)) return false;
        focusMode = mode;
        Debug.Log("Camera focus " + mode);
        return true;
    }
}

public interface ITrackableEventHandler
{
    void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
}

public class TrackableBehaviour : MonoBehaviour
{
    public enum Status { NOT_FOUND, DETECTED, TRACKED, EXTENDED_TRACKED }

    public string TrackableName;
    public Status CurrentStatus = Status.NOT_FOUND;
    private readonly List<ITrackableEventHandler> handlers = new();

    public void RegisterTrackableEventHandler(ITrackableEventHandler handler) => handlers.Add(handler);

    public void SetStatus(Status status)
    {
        Status previous = CurrentStatus;
        CurrentStatus = status;
        foreach (ITrackableEventHandler handler in handlers.ToArray()) handler.OnTrackableStateChanged(previous, status);
    }
}

public class CylinderTargetAbstractBehaviour : TrackableBehaviour { }
public class BackgroundPlaneAbstractBehaviour : MonoBehaviour { }
public class CloudRecoAbstractBehaviour : MonoBehaviour { }
