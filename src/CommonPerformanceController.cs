/*
 * Fits the child camera's field of view to the screen aspect. PlayEnd fires PlayEndEvent and is
 * virtual for subclasses.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class CommonPerformanceController : MonoBehaviour {
  
    // Use this for initialization
    void Start () {
        // An aspect of 4:3 (1.333) gives 46 degrees and 16:9 (1.778) gives 41. Mathf.Lerp clamps
        // narrower or wider screens to those two ends.
        GetComponentInChildren<Camera>().fieldOfView = Mathf.Lerp(46, 41, (((float)Screen.width / Screen.height) - 1.333333f) / 0.444444f);
    }
    public virtual void PlayEnd()
    {
       
        PlayEndEvent();
    }
    public Action PlayEndEvent;
}
