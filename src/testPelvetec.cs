/*
 * Debug scene helper. Start starts resource loading with Finsh as its callback, which loads the
 * "test" scene. It then prints a geometric series sum. Button handlers set PlayerPrefs flags or
 * clear PlayerPrefs while keeping two version numbers. The helper also offers an in-place
 * quicksort with a random pivot and a loader that starts the AVG script whose name is typed into
 * textAVGId.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;
using Object = UnityEngine.Object;
using System;

public class testPelvetec : MonoBehaviour
{
	System.Random ran = new System.Random();
	public Text text;
	public static bool testPattem = false;
    public List<Action> listFunc = new List<Action>();

    public GameObject prefabAVG;
	public Text textAVGId;

	public static bool isGuidePlay = true;
	void Start()
	{
        ResCenter.instance.StartBegin(Finsh);

        double num2 = 0f;
        // Adds 0.3^i for i from 1 to 999; the sum settles near 0.3/0.7, about 0.4286.
        for (int i = 1; i < 1000; i++)
        {
            num2 += Mathf.Pow(0.3f, i);
        }
        print(num2);
    }
    void Finsh()
    {
        Debug.Log("进入游戏");
        // The name check keeps the callback from reloading the scene it is already in.
        if(Application.loadedLevelName != "test")
        {
            Application.LoadLevel("test");
        }
    }
    //测试按钮
    public void OnClickTestButton(string tmp)
	{
		switch (tmp) {
		case "Random":
			print (UnityEngine.Random.Range (1, 100));
			break;
		case "Yes":
			testPattem = true;
			PlayerPrefs.SetString ("装逼模式", tmp);
			break;
		case "No":
			testPattem = false;
			PlayerPrefs.SetString ("装逼模式", tmp);
			break;
		case "CloseGuideAll":
			PlayerPrefs.SetString ("是否开启教程", tmp);
			break;
		case "OpenGuideAll":
			PlayerPrefs.SetString ("是否开启教程", tmp);
			break;
		case "ClearAll":
			// Both versions are read before DeleteAll and written back, with 0 written when none
			// was stored.
			int versionNum = PlayerPrefs.GetInt ("RESOURCE_VERSION", 0);
			int AudioVersion = PlayerPrefs.GetInt ("VOICE_VERSION", 0);
			PlayerPrefs.DeleteAll ();
			PlayerPrefs.SetInt ("RESOURCE_VERSION", versionNum);
			PlayerPrefs.SetInt ("VOICE_VERSION", AudioVersion);
			break;
		default:
			break;
		}
	}

	//快排
	public int QuickSort(int[] arrInt, int left, int right)
	{
		// Partitions arrInt between left and right, both inclusive, around a randomly chosen
		// pivot. The pivot slot is filled with arrInt[left], and the two scans alternately move
		// smaller values left and larger values right into the open slot. When left meets right,
		// the pivot goes into that slot and its index is returned.
		int ranNum = ran.Next (left, right + 1);
		int temp = arrInt [ranNum];
		arrInt [ranNum] = arrInt [left];
		while (right > left) {
			while(temp <= arrInt[right] && left < right)
			{
				right--;
			}
			arrInt [left] = arrInt [right];
			while(temp >= arrInt[left] && left < right)
			{
				left++;
			}				
			arrInt [right] = arrInt [left];
		}
		arrInt [left] = temp;
		return right;
	}
	public void sort(int[] array, int left, int right){
		// Ranges of zero or one element end the recursion; the pivot index from QuickSort is
		// excluded from both halves.
		if (left >= right)
			return;
		int middle = QuickSort (array, left, right);
		sort (array, left, middle - 1);
		sort (array, middle + 1, right);
	}

	public void OnClickInstantiateAVGId()
	{
		// Loads AVGTxt/ followed by the typed text; a name with no matching file only prints a
		// message.
		TextAsset avgTextAsset = (TextAsset)ResManager.GetObjectByPath ("AVGTxt/" + textAVGId.text, ".txt");
		if(avgTextAsset == null)
		{
			print ("没有这个剧本");
			return;
		}
		AVGController.Instance.transform.SetParent (CommonController.MainCanvas.transform, false);	
		AVGController.Instance.InitializeData (avgTextAsset);
	}

}
