/*
 * Shows the next-wave screen in defense trials while the Battle scene reloads. Open instantiates
 * the prefab and stores the wave before Start runs, so Start can print it. Start then waits one
 * second, loads the scene asynchronously and flags the animator as ready, and the object is
 * destroyed five seconds later.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class BattleUIDefenseTrialLoadingController : MonoBehaviour
{
    
    public Text textWaveNum;
    private int wave;
    private Animator anim;

    public static void Open(int wave)
    {
        GameObject obj = (GameObject)GameObject.Instantiate(ResManager.GetObjectByPath("NextWaveLoadController", ".prefab"));
        // Keeps the screen alive across the scene load, so it can cover the transition and destroy
        // itself afterwards.
        GameObject.DontDestroyOnLoad(obj);
        BattleUIDefenseTrialLoadingController controller = obj.GetComponent<BattleUIDefenseTrialLoadingController>();
        controller.wave = wave;
    }

    void Start ()
    {
        // The animator is taken from the first child, so the prefab must keep that child first.
        anim = transform.GetChild(0).GetComponent<Animator>();
        if (textWaveNum != null)
        {
            textWaveNum.text = wave.ToString();
        }
        StartCoroutine(LoadSceneCoroutine());
    }

    IEnumerator LoadSceneCoroutine()
    {
        yield return new WaitForSeconds(1f);
        yield return ResCenter.instance.LoadSceneAsync("Battle", false);
        SetReady();
        GameObject.Destroy(gameObject, 5);
    }
    public void SetReady()
    {
        anim.SetBool("isReady", true);
    }
	
	
}
