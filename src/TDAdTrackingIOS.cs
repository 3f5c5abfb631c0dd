/*
 * Adds nothing to TDAdTracking, so every call only logs.
 */
using UnityEngine;

public class TDAdTrackingIOS : TDAdTracking {
}
