/*
 * Static helpers shared across scenes. Coroutine timers run on a MonoBehaviour supplied by the
 * caller. Factory methods instantiate confirm, message and queue boxes from Resources prefabs and
 * fill in their fields. Loaders build paths for gun pictures, Spine prefabs, backgrounds and icons
 * and fetch them through ResManager. GotoScene switches scenes: it records jump types in static
 * fields, sets the physics timestep and the music, stops the timers of the scene being left, and
 * hands the target name to a loading controller. Most loaders log an error and return null when a
 * resource is missing, so callers must check the result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Spine.Unity;
using GF.Battle;

// 一个GameObject代表一个公共组件或功能
public abstract class CommonController : MonoBehaviour
{
    #region 全局函数（常见）
	/// <summary>
    /// 暂时没用
    /// </summary>
	static List<UnityAction> listFunc = new List<UnityAction>();

    /// <summary>
    /// GotoScene writes both fields on every call, so a plain GotoScene(button) resets them to 0.
    /// </summary>
    public static int sceneJumpType = 0; // 0-准备界面，1-剧情界面，2-战斗，3-商店界面,4-主线界面，5－远征 6－战役 7黑市商店
    public static int subJumpType = 0;   // 设置进入下一个场景需要在哪一块（准备界面）2-补给，3-强化，4-存储，5-改造，6-编队
	
	//Canvas
	static GameObject mainCanvas;
	/// <summary>
	/// The cached canvas is looked up again when it is null, destroyed or inactive. FindWithTag
	/// only returns active objects, so a disabled canvas is replaced by another active object
	/// tagged Canvas, or by null if there is none.
	/// </summary>
	public static GameObject MainCanvas
	{
		get
		{
			if(mainCanvas == null || mainCanvas.activeSelf == false )
			{
				mainCanvas = GameObject.FindWithTag("Canvas");
			}
			return mainCanvas;
		}
	}
    #endregion

    #region 自定义计时器
    /// <summary>
    /// 自定义计时器（英格兰风格）
    /// </summary>
    /// <param name="function">指向回调的指针</param>
    /// <param name="startTime">开始时间</param>
    /// <param name="invoker">哪个游戏物体需要执行这个计时器</param>
    /// <param name="ignoreTimeScale">假如不为false，计时器不受游戏时间流逝影响</param>
    public static void Invoke(UnityAction function, float startTime, MonoBehaviour invoker, bool ignoreTimeScale = false)
    {
        // Only the invoker's own activeSelf is checked. When it is false the call is dropped
        // silently and the function never runs.
        if (invoker.gameObject.activeSelf)
            invoker.StartCoroutine(DelayCoroutine(function, startTime, invoker, ignoreTimeScale));
    }

    /// <summary>
    /// The coroutine runs on the invoker, so it also ends if the invoker's object is deactivated or
    /// destroyed before the delay is over. The null check at the end uses Unity's destroyed-object
    /// equality.
    /// </summary>
    private static IEnumerator DelayCoroutine(UnityAction function, float startTime, MonoBehaviour invoker, bool ignoreTimeScale = false)
    {
        if (ignoreTimeScale)
        {
            // Real time is polled once per frame, so Time.timeScale (for example 0 while paused)
            // does not hold the callback back. With startTime 2, it fires on the first frame after
            // more than 2 real seconds have passed.
            float beginTime = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup - beginTime <= startTime)
                yield return null;
        }
        else
        {
            // WaitForSeconds follows scaled time. With timeScale 0.5, a delay of 2 takes about 4
            // real seconds.
            yield return new WaitForSeconds(startTime);
        }
        if (invoker != null)
        {
            function.Invoke();
        }
    }

    /// <summary>
    /// 自定义计时器（英格兰风格）
    /// </summary>
    /// <param name="function">指向回调的指针</param>
    /// <param name="startTime">开始时间</param>
    /// <param name="loopTime">循环时间</param>
    /// <param name="invoker">哪个游戏物体需要执行这个计时器</param>
    public static void InvokeRepeating(UnityAction function, float startTime, float loopTime, MonoBehaviour invoker)
    {
        // Unlike Invoke, this checks that the invoker exists and is active and enabled, the same
        // condition the loop below keeps testing.
        if (invoker && invoker.isActiveAndEnabled)
            invoker.StartCoroutine(RepeatingCoroutine(function, startTime, loopTime, invoker));
    }

    private static IEnumerator RepeatingCoroutine(UnityAction function, float startTime, float repeatRate, MonoBehaviour invoker)
    {
        // The first call comes after startTime and later ones every repeatRate, in scaled time.
        // With 1 and 2, calls land at about 1, 3 and 5 seconds. Disabling the component ends the
        // loop at its next check, and enabling it again does not restart it.
        yield return new WaitForSeconds(startTime);
        while (invoker != null && invoker.isActiveAndEnabled)
        {
            function.Invoke();
            yield return new WaitForSeconds(repeatRate);
        }
    }

    /// <summary>
    /// Cancels all Invoke calls on this MonoBehaviour.
    /// </summary>
    /// <param name="invoker">哪个游戏物体需要执行这个计时器</param>
    /// <param name="function">指向回调的指针</param>
    public static void CancelInvoke(MonoBehaviour invoker, System.Action function = null)
    {
        // A null function stops every coroutine on the invoker: timers from Invoke and
        // InvokeRepeating and any other coroutine it runs.
        if (function == null)
        {
            invoker.StopAllCoroutines();
        }
    }
    #endregion

    #region 公共组件

    /// <summary>
    /// 调用公共确认框(保留，用于特殊需求)
    /// </summary>
    /// <param name="message">展示信息</param>
    /// <param name="auOk">确认框按下确认时播放的音效</param>
    /// <param name="auCancel">确认框按下取消时播放的音效</param>
    /// <param name="handler">确认后执行的回调</param>
    /// <param name="handlerCancel">取消后执行的回调</param>
    public static void ConfirmBox(string message, AudioUI auOk, AudioUI auCancel, UnityAction handler, UnityAction handlerCancel = null, bool isMarry = false)
    {
        // Each call instantiates a new box from the Resources prefab and nothing here closes an
        // earlier one, so two calls show two boxes. This overload is the only one that also sets
        // the click sounds.
        CommonConfirmBoxController confirmBox = (Instantiate(Resources.Load("ConfirmBox")) as GameObject).GetComponent<CommonConfirmBoxController>();
        confirmBox.textNormal.text = message;
        confirmBox.transform.localScale = new Vector3(1f, 1f, 1f);
        confirmBox.handler = handler;
        confirmBox.handlerCancel = handlerCancel;
        confirmBox.isMarry = isMarry;
        confirmBox.UI_OK = auOk;
        confirmBox.UI_cancel = auCancel;
    }

    /// <summary>
    /// 调用公共确认框
    /// </summary>
    /// <param name="message">展示信息</param>
    /// <param name="handler">确认后执行的回调</param>
    /// <param name="handlerCancel">取消后执行的回调</param>
    public static void ConfirmBox(string message, UnityAction handler, UnityAction handlerCancel = null, bool isMarry = false)
    {
        // Same as the overload above, but the sound fields keep the values the prefab instance
        // already has.
        CommonConfirmBoxController confirmBox = (Instantiate(Resources.Load("ConfirmBox")) as GameObject).GetComponent<CommonConfirmBoxController>();
        confirmBox.textNormal.text = message;
        confirmBox.transform.localScale = new Vector3(1f, 1f, 1f);
        confirmBox.handler = handler;
        confirmBox.handlerCancel = handlerCancel;
        confirmBox.isMarry = isMarry;
    }

    /// <summary>
    /// Purchase variant: the message goes into both the buy text and the normal text, and the
    /// confirm callback goes to handlerBuy rather than handler.
    /// </summary>
    public static void ConfirmBox(string message, UnityAction buyHandler, OneClickBuyPackage package, UnityAction cancelHandler = null)
    {
        CommonConfirmBoxController confirmBox = (Instantiate(Resources.Load("ConfirmBox")) as GameObject).GetComponent<CommonConfirmBoxController>();

        confirmBox.transform.localScale = new Vector3(1f, 1f, 1f);
        confirmBox.package = package;
        confirmBox.handlerBuy = buyHandler;
        confirmBox.textBuy.text = message;
        confirmBox.textNormal.text = message;
        // A null cancelHandler leaves handlerCancel as the instance already holds it, instead of
        // clearing it.
        if (cancelHandler != null)
        {
            confirmBox.handlerCancel = cancelHandler;
        }
    }

    public static void SpecialDevelopConfirmBox(UnityAction confirmHandler, UnityAction cancelHandler = null)
    {
        // A separate prefab path. Only the two callbacks are set, so any text on the box comes
        // from the prefab.
        CommonConfirmBoxController confirmBox = (Instantiate(Resources.Load("UGUIPrefabs/Factory/SpDevConfirmBox")) as GameObject).GetComponent<CommonConfirmBoxController>();
        confirmBox.transform.localScale = new Vector3(1f, 1f, 1f);
        confirmBox.handler = confirmHandler;
        if (cancelHandler != null)
        {
            confirmBox.handlerCancel = cancelHandler;
        }
    }

    /// <summary>
    /// 调用公共物品提示框
    /// </summary>
    /// <param name="listPackage">一个Package的列表，用于显示物品</param>
    public static void MessageBox(List<Package> listPackage, UnityAction<UnityAction> BeforeShare = null, int orderOffset = 0)
    {
        CommonMessageBoxController messageBox = (Instantiate(Resources.Load("MessageBox")) as GameObject).GetComponent<CommonMessageBoxController>();
        // orderOffset is added to the prefab's sorting order. 0 keeps that order; a positive value
        // draws the box above canvases with lower orders.
        messageBox.GetComponent<Canvas>().sortingOrder += orderOffset;
        messageBox.shareButton.gameObject.SetActive(true);
        // BeforeShare may be null; the share button is enabled either way.
        messageBox.shareButton.BeforeShare = BeforeShare;
        messageBox.GetComponent<Canvas>().worldCamera = Camera.main;
        messageBox.ShowPackageList(listPackage, true);
    }

    //调用公共信息提示框
    public static void MessageBox(string message)
    {
        // Shorthand with no confirm callback and no title; the other parameters take their
        // defaults.
        MessageBox(message, null, null);
    }

    /// <summary>
    /// 调用公共信息提示框
    /// </summary>
    /// <param name="message">展示信息（可以是原始字符串）</param>
    /// <param name="handler">确认后执行的回调</param>
    /// <param name="title">消息标题</param>
    /// <param name="delay">延时显示（该时间过后展示提示框）</param>
    /// <param name="orderOffset">几号位置（第0号一版放在界面左上角，第1号一般位置比第0号往下偏移15个单位，目前有1和0两个位置）</param>
    public static void MessageBox(string message, UnityAction handler, string title = null, float delay = 0f, int orderOffset = 0, bool leftAlign = false, string path = "MessageBox")
    {
        // path can select another prefab. It must carry CommonMessageBoxController and a Canvas,
        // or the GetComponent chains below throw.
        CommonMessageBoxController messageBox = (Instantiate(Resources.Load(path)) as GameObject).GetComponent<CommonMessageBoxController>();
        messageBox.GetComponent<Canvas>().worldCamera = Camera.main;
        messageBox.text.text = message;
        // Alignment changes only when leftAlign is true; otherwise the prefab's alignment stays.
        if (leftAlign)
        {
            messageBox.text.alignment = TextAnchor.MiddleLeft;
        }
        // Init receives the message again, together with the title, handler and order offset.
        // Display is left to Show, which gets the delay.
        messageBox.Init(message, title, handler, orderOffset);
        messageBox.Show(delay);
    }

    public static void QueueMessageBox(string serverName, string queuePosition, string queueWaitTime, UnityAction handler, string title = null, float delay = 0f, int orderOffset = 0, bool bestFit = false)
    {
        // At most one queue box is kept, found by object name. Instantiate appends (Clone) to the
        // name, so the new instance is renamed below. GameObject.Find only sees active objects, so
        // a hidden box leads to a second instance.
        GameObject mBox = GameObject.Find("QueueMessageBox");
        if (mBox == null)
        {
            QueueMessageBoxController messageBox = (Instantiate(Resources.Load("QueueMessageBox")) as GameObject).GetComponent<QueueMessageBoxController>();
            messageBox.name = "QueueMessageBox";
            messageBox.GetComponent<Canvas>().worldCamera = Camera.main;
            messageBox.Init(serverName, queuePosition, queueWaitTime, handler, orderOffset);
            messageBox.Show(0f);
        }
        else
        {
            QueueMessageBoxController messageBox = mBox.GetComponent<QueueMessageBoxController>();
            // An existing box only gets new server, position and wait texts. The handler, title,
            // delay and orderOffset of this call are ignored.
            messageBox.UpdateContent(serverName, queuePosition, queueWaitTime);
        }
    }

    public static void CloseQueueMessageBox()
    {
        GameObject mBox = GameObject.Find("QueueMessageBox");

        // Does nothing if no active object named QueueMessageBox exists. Otherwise it closes the
        // box through its cancel click handler, so everything that handler does on cancel also
        // runs here.
        if (mBox != null)
        {
            QueueMessageBoxController messageBox = mBox.GetComponent<QueueMessageBoxController>();
            messageBox.OnClickCancel();
        }
    }

    /// <summary>
    /// 调用公共小图模块
    /// </summary>
    /// <param name="gun">枪械</param>
    /// <param name="holder">挂载（Holder）位置</param>
    /// <param name="offset">位置偏移</param>
    /// <returns></returns>
    public static CommonPicController LoadSmallPic(Gun gun, Transform holder, Vector2 offset = default(Vector2), Action callbackIfDownloaded = null)
    {
        // The skin comes from the gun's current skin. The damaged look is applied only after a
        // successful load.
        CommonPicController picController = LoadSmallPic(gun.info, holder, offset, gun.currentSkinId, callbackIfDownloaded);

        if (picController == null)
            return null;

        picController.SwitchDamaged(gun.isDamaged);

        return picController;
    }

    private static Material mat;
    /// <summary>
    /// Lazily created template material. Its only difference from MatMask is _UseClip 0 instead of
    /// 1. Callers instantiate copies, so textures set per image never reach the template.
    /// </summary>
    private static Material Mat
    {
        get
        {
            if (mat == null)
            {
                mat = new Material(Shader.Find("Unlit/UGUITexComplex"));
                mat.SetFloat("_Size", 1);
                mat.SetFloat("_Move", 0);
                mat.SetFloat("_ScalePic", 1);
                mat.SetFloat("_OffsetPic", 0);
                mat.SetFloat("_UseClip", 0);
            }
            return mat;
        }
    }

    private static Material matMask;
    private static Material MatMask
    {
        get
        {
            if (matMask == null)
            {
                matMask = new Material(Shader.Find("Unlit/UGUITexComplex"));
                matMask.SetFloat("_Size", 1);
                matMask.SetFloat("_Move", 0);
                matMask.SetFloat("_ScalePic", 1);
                matMask.SetFloat("_OffsetPic", 0);
                matMask.SetFloat("_UseClip", 1);
            }
            return matMask;
        }
    }

    public static void LoadImageIcon(Image image, string path, bool useMask = false)
    {
        if (image == null)
        {
            // Logs and returns when the image is null.
            NDebug.Log("传入的image为空");
            return;
        }

        // If the main texture is missing, the image is left unchanged and nothing is logged. A
        // sibling texture with the suffix _Alpha is optional.
        Texture2D t = (Texture2D)ResManager.GetObjectByPath(path, ".png");
        if (t != null)
        {
            Texture2D a = (Texture2D)ResManager.GetObjectByPath(path + "_Alpha", ".png");
            if (!useMask)
            {
                // A new material copy per call keeps the _AlphaTex set below local to this image.
                image.material = Instantiate(Mat);
            }
            else
            {
                image.material = Instantiate(MatMask);
            }
            // Without an alpha texture, _AlphaTex keeps whatever the template material holds.
            if (a) image.material.SetTexture("_AlphaTex", a);
            image.sprite = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(t.width / 2, t.height / 2));
        }
    }


    /// <summary>
    /// 调用公共小图模块
    /// </summary>
    /// <param name="gunInfo">枪械信息</param>
    /// <param name="holder">挂载（Holder）位置</param>
    /// <param name="offset">位置偏移</param>
    /// <returns></returns>
    public static CommonPicController LoadSmallPic(GunInfo gunInfo, Transform holder, Vector2 offset = default(Vector2), int skinId = 0, Action callbackIfDownloaded = null)
    {
        // Delegates by code. skinId defaults to 0, which selects the base folder and file.
        return LoadSmallPic(gunInfo.code, holder, offset, skinId, callbackIfDownloaded);
    }

    public static CommonPicController LoadSmallPic(string code, Transform holder, Vector2 offset = default(Vector2), int skinId = 0, Action callbackIfDownloaded = null)
    {
        // guns的小图
        StringBuilder pathBuilder = new StringBuilder();
        // Path example: code ABC with skin 3 gives Pics/Guns/ABC_3/ABC_3_small. Skin 0 drops both
        // _3 parts and gives Pics/Guns/ABC/ABC_small. The big-picture methods below use the same
        // folder/file pattern with _big.
        pathBuilder.Append("Pics/Guns/");
        pathBuilder.Append(code);
        if (skinId != 0)
        {
            pathBuilder.Append("_");
            pathBuilder.Append(skinId.ToString());
        }
        pathBuilder.Append("/");
        pathBuilder.Append(code);
        if (skinId != 0)
        {
            pathBuilder.Append("_");
            pathBuilder.Append(skinId.ToString());
        }
        pathBuilder.Append("_small");

        // callbackIfDownloaded is passed on to ResManager. A null result is logged and returned,
        // so the Gun overload skips its damaged-state step.
        GameObject smallPicGO = (GameObject)ResManager.GetObjectByPath(pathBuilder.ToString(), ".prefab", callbackIfDownloaded);

        if (smallPicGO == null)
        {
            NDebug.LogError(pathBuilder.ToString() + "未正确载入");
            return null;
        }
        else
        {
            // SetNativeSize sizes the image to its sprite. Parenting with worldPositionStays false
            // keeps the prefab's local layout, and SetAsFirstSibling draws it behind the holder's
            // other children.
            CommonPicController picController = Instantiate(smallPicGO).GetComponent<CommonPicController>();
            picController.imagePic.SetNativeSize();
            picController.transform.SetParent(holder, false);
            picController.transform.SetAsFirstSibling();
            return picController;
        }
    }

    /// <summary>
    /// 调用公共大图模块
    /// </summary>
    /// <param name="gun">枪械</param>
    /// <param name="holder">挂载（Holder）位置</param>
    /// <returns></returns>
    public static CommonPicController LoadBigPic(Gun gun, Transform holder, int skinId = 0, Action callbackIfDownloaded = null)
    {
        // Unlike LoadSmallPic(Gun), the skin comes from the skinId argument, not from
        // gun.currentSkinId. The damaged look is applied the same way.
        CommonPicController picController = LoadBigPic(gun.info, holder, skinId, callbackIfDownloaded);

        if (picController == null)
            return null;

        picController.SwitchDamaged(gun.isDamaged);

        return picController;
    }

    /// <summary>
    /// 调用公共大图模块
    /// </summary>
    /// <param name="gunInfo">枪械信息</param>
    /// <param name="holder">挂载（Holder）位置</param>
    /// <returns></returns>
    public static CommonPicController LoadBigPic(GunInfo gunInfo, Transform holder, int skinId = 0, Action callbackIfDownloaded = null)
    {
        return LoadBigPic(gunInfo.code, holder, skinId, callbackIfDownloaded);
    }

    /// <summary>
    /// 调用公共大图模块
    /// </summary>
    /// <param name="code">枪械代码</param>
    /// <param name="holder">挂载（Holder）位置</param>
    /// <returns></returns>
    public static CommonPicController LoadBigPic(string code, Transform holder, int skinId = 0, Action callbackIfDownloaded = null)
    {
        // guns的大图
        StringBuilder pathBuilder = new StringBuilder();
        pathBuilder.Append("Pics/Guns/");
        pathBuilder.Append(code);
        if (skinId != 0)
        {
            pathBuilder.Append("_");
            pathBuilder.Append(skinId.ToString());
        }
        pathBuilder.Append("/");
        pathBuilder.Append(code);
        if (skinId != 0)
        {
            pathBuilder.Append("_");
            pathBuilder.Append(skinId.ToString());
        }
        pathBuilder.Append("_big");

        GameObject bigPicGO = (GameObject)ResManager.GetObjectByPath(pathBuilder.ToString(), ".prefab", callbackIfDownloaded);

        if (bigPicGO == null)
        {
            NDebug.LogError(pathBuilder.ToString() + "未正确载入");
            return null;
        }
        else
        {
            // There is no SetNativeSize here, so the big picture keeps the size stored in its
            // prefab.
            CommonPicController picController = Instantiate(bigPicGO).GetComponent<CommonPicController>();
            picController.transform.SetParent(holder, false);
            picController.transform.SetAsFirstSibling();
            return picController;
        }
    }

    /// <summary>
    /// Returns the path that LoadBigPic would load, without loading anything.
    /// </summary>
    public static string GetBigPicPath(GunInfo gunInfo, int skinId = 0)
    {
        // guns的大图
        StringBuilder pathBuilder = new StringBuilder();
        pathBuilder.Append("Pics/Guns/");
        pathBuilder.Append(gunInfo.code);
        if (skinId != 0)
        {
            pathBuilder.Append("_");
            pathBuilder.Append(skinId.ToString());
        }
        pathBuilder.Append("/");
        pathBuilder.Append(gunInfo.code);
        if (skinId != 0)
        {
            pathBuilder.Append("_");
            pathBuilder.Append(skinId.ToString());
        }
        pathBuilder.Append("_big");

        return pathBuilder.ToString();
    }

    public static string GetBigPicPathByCode(string code, int skinId = 0)
    {
        // guns的大图
        StringBuilder pathBuilder = new StringBuilder();
        pathBuilder.Append("Pics/Guns/");
        pathBuilder.Append(code);
        if (skinId != 0)
        {
            pathBuilder.Append("_");
            pathBuilder.Append(skinId.ToString());
        }
        pathBuilder.Append("/");
        pathBuilder.Append(code);
        if (skinId != 0)
        {
            pathBuilder.Append("_");
            pathBuilder.Append(skinId.ToString());
        }
        pathBuilder.Append("_big");

        return pathBuilder.ToString();
    }

    /// <summary>
    /// 背景
    /// </summary>
    /// <returns></returns>
    public static GameObject LoadDeploymentBackground(string mapCode)
    {

        NDebug.Log("读取地图" + mapCode);

        // Returns the prefab itself, not an instance, so the caller must instantiate it.
        GameObject backgroundPrefab = (GameObject)ResManager.GetObjectByPath("DeploymentBackgrounds/" + mapCode, ".prefab");

        if (backgroundPrefab == null)
        {
            NDebug.LogError("DeploymentBackgrounds/" + mapCode + "未正确载入");
            return null;
        }
        else
        {
            return backgroundPrefab;
        }
    }

    public static GameObject InstantiateBattleBackground(string mapName, Action callbackIfDownloaded = null)
    {
        GameObject mapPrefab = (GameObject)ResManager.GetObjectByPath("BattleBackground/" + mapName, ".prefab", callbackIfDownloaded);

        if (mapPrefab == null)
        {
            NDebug.LogError("BattleBackground/" + mapName + "未正确载入");
            return null;
        }

        // Unlike LoadDeploymentBackground, this method returns a new instance of the prefab.
        GameObject pic = Instantiate(mapPrefab);

        if (pic == null)
        {
            NDebug.LogError("BattleBackground/" + mapName + "未正确载入");
            return null;

        }

        return pic;
    }

    /// <summary>
    /// 调用公共的枪械Spine模块prefab
    /// </summary>
    public static GameObject GetSpinePrefab(string code, int skinId = 0, Action callbackIfDownloaded = null)
    {
        // The path is Spine/code, or Spine/code_skinId when the skin is not 0. The error message
        // leaves out the skin suffix.
        GameObject g = (GameObject)ResManager.GetObjectByPath("Spine/" + code + (skinId == 0 ? string.Empty : "_" + skinId.ToString()), ".prefab", callbackIfDownloaded);

        if (g == null)
        {
            NDebug.LogError("Spine/" + code + "未正确载入");
            return null;
        }
        return g;
    }

    /// <summary>
    /// 调用公共的枪械Spine模块prefab, 适配WebPlayer模式
    /// </summary>
    public static GameObject CheckSpinePrefab(string code, int skinId = 0, ResGetSpineActionContainer callbackActionContainer = null)
    {
        // Same path as GetSpinePrefab, but fetched through ResManager's WebPlayer getter with a
        // callback container instead of a plain callback.
        GameObject g = (GameObject)ResManager.GetSpineObjectByPath4WebPlayer("Spine/" + code + (skinId == 0 ? string.Empty : "_" + skinId.ToString()), ".prefab", callbackActionContainer);

        if (g == null)
        {
            NDebug.LogError("Spine/" + code + "未正确载入");
            return null;
        }
        return g;
    }

    #endregion

    #region 公共组件-Icon
    public static GameObject InstantiateSkillIcon(string code)
    {
        // Returns a fresh instance on each call, or null with an error log when the prefab is
        // missing.
        GameObject obj = (GameObject)ResManager.GetObjectByPath("Pics/Icons/Skill/" + code, ".prefab");
        if (obj == null)
        {
            NDebug.LogError("Pics/Icons/Skill/" + code + "未正确载入");
            return null;
        }
        return Instantiate(obj);
    }



    /// <summary>
    /// 调用一个材料类道具的公共Icon
    /// </summary>
    /// <param name="itemInfo">初始化道具icon时所使用的信息</param>
    /// <param name="num">道具个数</param>
    /// <param name="showNum">是否展示道具个数</param>
    /// <returns>instantiate之后的GameObject对象引用</returns>
    public static GameObject InstantiateItemIcon(ItemInfo itemInfo, int num, bool showNum = true)
    {
        // The builder chain creates the icon, and Build returns the new GameObject.
        return new CommonIconController.CommonIconControllerBuilder().SetItem(itemInfo).SetItemNum(num, showNum).Build();
    }

    /// <summary>
    /// 调用一个材料类道具的公共Icon
    /// </summary>
    /// <param name="code">道具代码</param>
    /// <param name="num">道具个数</param>
    /// <param name="showNum">是否展示道具个数</param>
    /// <returns>instantiate之后的GameObject对象引用</returns>
    public static GameObject InstantiateItemIcon(string code, int num, bool showNum = true)
    {
        // Linear search by code in GameData.listItemInfo. Returns null when no item matches.
        ItemInfo itemInfo = GameData.listItemInfo.Find(item => item.code == code);
        if (itemInfo != null)
            return InstantiateItemIcon(itemInfo, num);
        return null;
    }

    /// <summary>
    /// 调用一个装备类道具的公共Icon
    /// </summary>
    /// <param name="equipInfo">装备类道具的itemInfo</param>
    /// <param name="num">道具个数，在装备类中会不显示（强行显示不行）</param>
    /// <param name="showNum">是否展示道具个数，在装备类中会不显示，所以被弃用</param>
    /// <returns></returns>
    public static GameObject InstantiateItemIcon(EquipInfo equipInfo, int num, bool showNum = true)
    {
        // Equipment icons are looked up by equipInfo.code in the item list, so an equip without an
        // item entry yields null.
        ItemInfo itemInfo = GameData.listItemInfo.Find(item => item.code == equipInfo.code);
        if (itemInfo != null)
            return InstantiateItemIcon(itemInfo, num);
        return null;
    }

    /// <summary>
    /// 调用一个枪械的公共Icon
    /// </summary>
    /// <param name="gunInfo">枪械的gunInfo</param>
    /// <returns>instantiate之后的GameObject对象引用</returns>
    public static GameObject InstantiateGunIcon(GunInfo gunInfo, int tiporder = 0)
    {
        return new CommonIconController.CommonIconControllerBuilder().SetGun(gunInfo).SetItemNum(4, true).SetTipOrder(tiporder).Build();
    }

    /// <summary>
    /// 调用一个装备的公共Icon
    /// </summary>
    /// <param name="equipInfo">装备的equipInfo</param>
    /// <returns>instantiate之后的GameObject对象引用</returns>
    public static GameObject InstantiateEquipIcon(EquipInfo equipInfo, int tiporder = 0)
    {
        return new CommonIconController.CommonIconControllerBuilder().SetEquip(equipInfo).SetTipOrder(tiporder).Build();
    }

    /// <summary>
    /// 调用家具icon
    /// </summary>
    /// <returns>The furniture icon.</returns>
    /// <param name="furnitureInfo">Furniture info.</param>
    public static GameObject InstantiateFurnitureIcon(FurnitureInfo furnitureInfo, int tiporder = 0)
    {
        return new CommonIconController.CommonIconControllerBuilder().SetFurnitureInfo(furnitureInfo).SetTipOrder(tiporder).Build();
    }

    /// <summary>
    /// 调用礼物icon
    /// </summary>
    /// <returns>The gift icon.</returns>
    /// <param name="giftInfo">Gift info.</param>
    public static GameObject InstantiateGiftIcon(GiftInfo giftInfo, int tiporder = 0)
    {
        return new CommonIconController.CommonIconControllerBuilder().SetGiftInfo(giftInfo).SetTipOrder(tiporder).Build();
    }
    #endregion

    #region 场景跳转
    public static void GotoScene(string button)
    {
        GotoScene(button, 0, 0);
    }

    /// <summary>
    /// Order matters: the jump types and timestep are set first, then the music is switched and the
    /// current scene's timers are stopped. Only after that is the loader created and given the
    /// target name.
    /// </summary>
    public static void GotoScene(string button, int jumpType, int subjumpType = 0)
    {

        sceneJumpType = jumpType;
        subJumpType = subjumpType;

        // Battle and Deployment run physics at about 30 steps per second (0.0333 s per step);
        // every other scene uses 0.04 s.
        if (button == "Battle" || button == "Deployment")
        {
            Time.fixedDeltaTime = 0.03333334f;
        }
        else
        {
            Time.fixedDeltaTime = 0.04f;//25帧每秒
        }

        // Scenes not listed here keep the background music already playing.
        switch (button)
        {
            case "Factory":
                CommonAudioController.PlayBGM(AudioBGM.BGM_factory);
                break;
            case "Research":
                CommonAudioController.PlayBGM(AudioBGM.BGM_factory);
                break;
            case "Dorm":
                CommonAudioController.PlayBGM(AudioBGM.BGM_Dorm);
                break;
            case "Home":
                CommonAudioController.PlayBGM(AudioBGM.BGM_Home);
                break;
            case "MissionSelection":
                CommonAudioController.PlayBGM(AudioBGM.BGM_intermission);
                break;
            case "Mall":
                CommonAudioController.PlayBGM(AudioBGM.BGM_mall);
                break;
            case "IllustratedBook":
                CommonAudioController.PlayBGM(AudioBGM.BGM_illustratedBook);
                break;
            case "SpecialOPS":
                CommonAudioController.PlayBGM(AudioBGM.BGM_SpecialOPS);
                break;
        }

        // Application.loadedLevelName still names the scene being left, so its timers stop before
        // the switch. Home stops all coroutines on HomeController; the other scenes call each
        // label's own CancelInvoke.
        switch (Application.loadedLevelName)
        {
            case "Home":
                CancelInvoke(HomeController.Instance);
                break;
            case "Reinforcement":
                foreach (ReinforcementLabelController label in ReinforcementController.Instance.listLabel)
                {
                    label.CancelInvoke();
                }
                break;
            case "MissionSelection":
                foreach (MissionSelectionOperationBarController operLabel in MissionSelectionController.Instance.listOperationBar)
                {
                    operLabel.CancelInvoke();
                }
                foreach (MissionSelectionMissionBarController missLabel in MissionSelectionController.Instance.listMissionBar)
                {
                    CancelInvoke(missLabel);
                }
                break;

            case "Research":
                foreach (ResearchUnlockSlotController label in ResearchSkillTrainingController.Instance.listResearchUnlockSlot)
                {
                    // Null entries in listResearchUnlockSlot are skipped; the other lists are
                    // walked without a null check.
                    if (label != null)
                    {
                        label.CancelInvoke();
                    }
                }
                break;
        }


        CommonLoadController loadController;
        // Leaving Deployment, Battle, Login or Tutorial, or heading to Tutorial, Deployment or
        // Battle, uses CanvasLoadController with type 1 and sets the static allow flag. Every
        // other transition uses the GotoScene prefab placed under MainCanvas.
        if (Application.loadedLevelName == "Deployment" || Application.loadedLevelName == "Battle"
             || Application.loadedLevelName == "Login" || Application.loadedLevelName == "Tutorial"
             || button == "Tutorial" || button == "Deployment" || button == "Battle")  //拒绝回退
        {
            loadController = (Instantiate(Resources.Load("CanvasLoadController")) as GameObject).GetComponentInChildren<CommonLoadController>();
            loadController.type = 1;
            CommonLoadController.allow = true;
        }
        else
        {
            loadController = (Instantiate(Resources.Load("GotoScene")) as GameObject).GetComponent<CommonLoadController>();
            // Needs an active object tagged Canvas; if MainCanvas is null, this line throws.
            loadController.transform.SetParent(MainCanvas.transform, false);
        }

        // The target name is handed over last, after the controller has been configured.
        loadController.sceneName = button;
    }
    #endregion
}
