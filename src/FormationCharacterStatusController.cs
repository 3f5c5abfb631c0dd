/*
 * Drives a Unity character status panel that opens from several scenes, with the loaded scene's
 * name deciding which sections are filled. Initdata is the entry point: it stores the gun and its
 * info, destroys the old picture, hides every section, runs the section builders for that scene,
 * then loads the large picture through ShowBigPic. Skin browsing keeps three values in step:
 * currentSelectSkinId is an index into listCurrentGunSkinInfo with -1 meaning the default look,
 * currentShowSkinId is the skin id actually drawn, and initialSkinId is the index held on entry.
 * ChangeCloth has to build the skin lists before ShowBigPic reads them. Leaving the panel sends a
 * change-skin request only when the selection moved to an owned skin, and equipment changes
 * rebuild the panel by calling Initdata again.
 */
using GF.Battle;
using Spine;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Show, Hide, Close, uiHolder, InitUIElements and OnDestroy are not defined in this class and come
/// from the _tBaseUIInstanceDynamic base. The fields below carry the skin, equipment and animation
/// state from one click handler to the next.
/// </summary>
public class FormationCharacterStatusController : _tBaseUIInstanceDynamic<FormationCharacterStatusController>
{
    //角色单位的实例引用
    Gun gun;

    //角色库中的对象的实例引用
    GunInfo gunInfo;

    //装备部位id
    int currentSelectSlotId = 0;

    //当前选择的cloth类里的index
    int currentSelectSkinId = -1;

    //当前显示的cloth图片的Id
    int currentShowSkinId = 0;

    //记录进来时的cloth的ID
    private int initialSkinId = -1;

    //当前获取CloathName实例的对应的Cloath信息
    GunSkinInfo currentSkinInfo;

    //记录从哪个界面开启该界面，目前有["Formation","MissionSelection"，"Dorm"]
    string currentLoadLeve;

    //换装完成后的回调
    UnityAction mDoneCallback;

    //小Q头像
    public CommonPicController picController;

    //大Q图像
    public IllustratedBookPicController illustratedBookPicController;

    //大Q容器
    public Transform transformPicMask;

    //返回按钮
    public Button buttonBack;

    //编号
    public Text textGunNember;

    //人形类型图标
    public Image imageGunType;

    //角色名
    public Text textGunname;

    //人形类型名称
    public Text textGunType;

    //兵种类型图标数组 RECON, ASSAUT, SUPPORT , ENGINEER 侦察 强袭 支援 工程
    public Sprite[] arrSpriteType;

    //队别编号图标数组
    public Sprite[] arrSpriteNumber;

    //经验条
    public Image imageExpbar;

    //HP条
    public Image imageHpbar;

    //弹药条
    public Image imageAmmobar;

    //食量条
    public Image imageFoodbar;

    //爱感度条
    public Image imageLovebar;

    //队别
    public Image imageTeam;

    //经验值文本
    public Text textExp;

    //等级文本
    public Text textLv;

    //HP文本
    public Text textHp;

    //弹药文本
    public Text textAmmo;

    //食量文本
    public Text textFood;

    //爱感度文本
    public Text textLove;

    //是否满级文本
    public Text textMaxLv;

    //星级图标的实例
    public GameObject[] imageStar;

    //角色伤害
    public Text textDmgC;

    //角色暴击
    public Text textHrtC;

    //角色闪避
    public Text textDexC;

    //角色射程
    public Text textRngC;

    //角色射速
    public Text textAspC;

    //角色移速
    public Text textSpdC;

    //好感度
    public Text textFavor;

    //角色名中文
    public Text textIllusGunName;

    //角色类型中文
    public Text textIllusGunType;

    /// <summary>
    /// 角色简介说明
    /// </summary>
    public Text textIllusInfo;

    /// <summary>
    /// 好感度显示图
    /// </summary>
    public Image barFavor;

    //羁绊联结的背景图
    public Image imageBonded;

    //与角色结婚的的按钮
    public Button buttonBond;

    //穿戴部位的3个按钮
    public FormationEquipLabelController[] arrEquipLabel;

    //小Q图片淡入效果
    public TweenFade tweenFadeImage;

    //大Q图片淡入效果
    public TweenFade tweenFadeIllusImage;

    //角色信息
    public GameObject goStatistics;

    //皮肤相关
    public GameObject goClothing;

    //装备相关
    public GameObject goEquipment;

    //技能描述相关
    public GameObject goSkills;

    //相性描述相关
    public GameObject goTiles;

    //个人简历
    public GameObject goProfile;

    //角色额外资料
    public GameObject goExtra;

    //与立绘互动的缩放动画
    public TweenScale tweenPicScale;
    /// <summary>
    /// Played only by OnClickPic and OnClickReturn, and only while petal exists, scaling the
    /// background between 1 and 1.5 alongside the picture.
    /// </summary>
    public TweenScale tweenBgScale;
    //与立绘互动的移动动画
    public TweenPosition tweenPicPosition;
    public TweenPosition tweenBgPosition;
    //与立绘互动的旋转动画
    public TweenRotate tweenPicRotate;
    /// <summary>
    /// Rotated with the picture in OnClickPic and OnClickReturn, but only while petal exists.
    /// </summary>
    public TweenRotate tweenBgRotate;
    //与立绘互动的淡入动画
    public TweenFade tweenFadeStatus;

    //图鉴大图背景的缩放动画
    public TweenScale tweenIllusPicScale;
    //图鉴大图背景的移动动画
    public TweenPosition tweenIllusPicPosition;
    /// <summary>
    /// Rotation used by the illustrated-book enlarge and return, paired with tweenIllusPicScale and
    /// tweenIllusPicPosition.
    /// </summary>
    public TweenRotate tweenIllusPicRotate;

    /// <summary>
    /// Played by SwichPic each time the picture switches between its damaged and undamaged art.
    /// </summary>
    public TweenFade tweenPicFade;

    /// <summary>
    /// Created once in FavourAndGunData when the gun is soul-bonded. Whether it exists decides if
    /// the background tweens play, and OnDestroy calls SetClose on it.
    /// </summary>
    WeddingParticleController petal;

    /// <summary>
    /// Looked up through uiHolder by its hierarchy path on every access instead of being cached, so
    /// renaming or moving the node breaks the lookup.
    /// </summary>
    public ExButton exButtonBack
    {
        get
        {
            return uiHolder.GetUIElement<ExButton>("Left/BackButton");
        }
    }
    /// <summary>
    /// Next-character button, found by path in the same way as the back button.
    /// </summary>
    public ExButton exBtnNext
    {
        get
        {
            return uiHolder.GetUIElement<ExButton>("Left/NextCharacterButton");
        }
    }
    /// <summary>
    /// Previous-character button, found by path.
    /// </summary>
    public ExButton exBtnPrevious
    {
        get
        {
            return uiHolder.GetUIElement<ExButton>("Left/PreviousCharacterButton");
        }
    }
    /// <summary>
    /// Attribute layout in the profile section, filled by Profile from gunInfo alone.
    /// </summary>
    CommonAttriLayoutController attriLayoutIllu
    {
        get
        {
            return uiHolder.GetUIElement<CommonAttriLayoutController>("Right/ItemGrid/Profile/info_state/AttriLayout");
        }
    }
    /// <summary>
    /// Attribute layout in the stats section, filled by FavourAndGunData from the gun instance.
    /// </summary>
    CommonAttriLayoutController attriLayoutState
    {
        get
        {
            return uiHolder.GetUIElement<CommonAttriLayoutController>("Right/ItemGrid/StateG/State2/AttriLayout");
        }
    }

    /// <summary>
    /// Caches tilePrefabController once. Tile dereferences it, so Tile can only run after this has
    /// run.
    /// </summary>
    protected override void InitUIElements()
    {
        tilePrefabController = transform.FindChild("Right/ItemGrid/Tile/TileGridLayout").GetComponent<TilePrefabController>();

    }

    /// <summary>
    /// 图鉴中切换到上一个/下一个人形
    /// </summary>
    public void OnClickPreviousOrNext(bool prsOrNxt)
    {
        // Steps through the illustrated-book character list: true moves to the previous entry,
        // false to the next. Example: at index 0, pressing previous gives -1, which is out of
        // range, so nothing happens. If the current id is not in the list, FindIndex returns -1
        // and "next" lands on entry 0.
        var downloadList = _tBaseUIInstance<IllustratedBookCharacterListController>.Instance.m_gun2DownloadList;
        int index = downloadList.FindIndex(info => info.id == gunInfo.id);
        index += prsOrNxt ? -1 : 1;
        if (index >= 0 && index < downloadList.Count)
        {
            //先切回默认服装
            while (currentSelectSkinId > -1)
            {
                // Each call lowers currentSelectSkinId by one and slides the name strip back one
                // step. Repeating it until -1 puts both the selection and the strip back on the
                // default look before the next character loads.
                OnClickChangeCloth(true);
            }
            //清除旧的服装名标签
            string clothNamePath = "GunState(Clone)/Right/ItemGrid/Clothing/Mask/GridLayout/ClothName(Clone)";
            // DestroyImmediate is needed here. Destroy is deferred to the end of the frame, so
            // Find would keep returning the same object and the loop would never end.
            while (GameObject.Find(clothNamePath))
            {
                DestroyImmediate(GameObject.Find(clothNamePath));
            }
            // Reopens the panel with no gun instance and only the list entry's info, which is the
            // illustrated-book path.
            Initdata(null, downloadList[index]);
        }
    }

    //改变显示界面的数据
    /// <summary>
    /// //换上/取下装备后调用该界面的数据初始化降低数据异常的几率
    /// </summary>
    public void Initdata(Gun gun = null, GunInfo gunInfo = null, UnityAction doneCB = null)
    {
        // Runs on every Initdata call, including the reloads that follow an equipment change.
        exButtonBack.AddOnClickBack(OnClickBack, AudioUI.UI_cancel);

        // The scene name is the only value the section switch and the back button consult to
        // decide what to show and how to leave.
        currentLoadLeve = Application.loadedLevelName;
        this.gun = gun;
        this.gunInfo = gunInfo;

        mDoneCallback = doneCB;

        //由于设计角色状态界面的加载分为3种加载情况：立绘库，宿舍和编成界面
        //其中，立绘库和宿舍界面的小图加载方式一样，选皮肤方式一样故而通用
        //编成界面没有朋友表情，角色名中文，角色类型中文等 且加载立绘方式也不同
        //故而进入界面时需要判断加载对应以上数据

        //清除小Q原图
        if (picController != null)
        {
            // The picture is rebuilt from scratch at the end of Initdata by ShowBigPic, so the old
            // one is dropped here first.
            Destroy(picController.gameObject);
            picController = null;
        }
        //没有人类则返回
        if (gun == null && currentLoadLeve != "IllustratedBook")
            return;

        // When only a gun is passed, its info fills in gunInfo.
        if (gunInfo == null)
        {
            // The parameter hides the field of the same name, so both are set to keep them in
            // agreement for the rest of this method and for the helpers that read the field.
            this.gunInfo = gun.info;
            gunInfo = gun.info;
        }

        // 强制引导1-10
        try
        {
            // The dress-up guide opens only when that guide is not yet done, the scene is
            // Formation and the user holds at least one dress gift. Any exception is caught and
            // ignored, so a guide failure does not stop the panel from being built.
            if (!CommonGuideController.Instance.CheckGuide(GuideType.isDormCustome) && 
                    currentLoadLeve == "Formation" && GameData.listGift.Exists(gift =>
                        gift.info.type == GiftType.dress && gift.num > 0))
            {
                _tBaseUIInstanceDynamic<GuideImageGuideController>
                    .Open("UGUIPrefabs/Guide/ImageGuide");
                _tBaseUIInstance<GuideImageGuideController>.Instance.Init(
                    GuidePattern.DormCustome);
            }
        }
        catch (System.Exception)
        {
        }
        //隐藏所以区域
        goStatistics.SetActive(false);
        // Every section starts hidden, and each builder method switches its own section back on.
        goClothing.SetActive(false);
        goEquipment.SetActive(false);
        goSkills.SetActive(false);
        goTiles.SetActive(false);
        goProfile.SetActive(false);
        goTiles.SetActive(false);
        goExtra.SetActive(false);

        // 隐藏掉按钮
        goButtonSwichPic.SetActive(false);


        // Dorm skips skills and equipment. MissionSelection skips the skin list. IllustratedBook
        // has no gun instance, so it skips every builder that dereferences gun. A scene name that
        // matches no case leaves all sections hidden, but ShowBigPic still runs.
        switch (currentLoadLeve)
        {
            case "Dorm":
                // Only in the Dorm scene is the canvas plane distance set to 1, when a Canvas is
                // present.
                var cavans = gameObject.GetComponent<Canvas>();
                if (cavans != null)
                    cavans.planeDistance = 1f;
                FavourAndGunData();
                //图片已经有Cloth系列了
                ChangeCloth();
                Extra();
                break;
            case "MissionSelection":
                FavourAndGunData();
                SkillDescription();
                Equipment();
                Tile();
                break;
            case "Formation":
                FavourAndGunData();
                SkillDescription();
                Equipment();
                Tile();
                ChangeCloth();
                break;
            case "IllustratedBook":
                // The damaged/undamaged switch button and the picture button are shown only in
                // this scene.
                goButtonSwichPic.SetActive(true);
                picButton.gameObject.SetActive(true);
                Profile();
                Tile();
                ChangeCloth();
                ShowVoice();
                break;
            case "StoreRoom":
                FavourAndGunData();
                SkillDescription();
                Equipment();
                Tile();
                ChangeCloth();
                break;
        }
        /*在发送完换装请求后调用的方法的参数不能传入本方法
          原因：换装过程中调用的发送请求传人的doneCB分为以下两种情况
                1.在Dorm里 doneCB == ChangeClothHandle （更改数据库内容和刷新大图）
                2.在Formation里 doneCB == null无处理
                若在发送完换装请求后再调用ShowBigPic 会导致调用2次大图加载方法
                从而导致大图绝对出问题 */
        //加载Q版大图
        ShowBigPic();
    }

    /// <summary>
    /// Filled by Extra from the first three comma-separated fields of gunInfo.extra.
    /// </summary>
    public Text textIllustrator;
    public Text textCVJP;
    public Text textCVCN;

    /// <summary>
    /// 可收藏资料
    /// </summary>
    void Extra()
    {
        ///加载人形小图
        goExtra.SetActive(true);
        //可以携带这个Spine,但要注意顶点色和attribute的值会变化
        GameObject Goproefab = CommonController.GetSpinePrefab(gunInfo.code, currentShowSkinId);
        // The values are written to the prefab's sharedMaterial, so the instance created below,
        // which shares that material, starts with them.
        var render = Goproefab.GetComponent<MeshRenderer>();
        render.sharedMaterial.SetFloat("_AddControl", 0f);
        render.sharedMaterial.SetColor("_ControlColor", new Color32(255, 198, 0, 0));
        // Extra runs both from the Dorm case and from ShowBigPic. Destroying the previous instance
        // here keeps only one Spine figure under SpineTransform.
        if (SpineAnime)
        {
            Destroy(SpineAnime.gameObject);
        }
        SpineAnime = Instantiate(Goproefab).GetComponent<SkeletonAnimation>();
        var render1 = SpineAnime.GetComponent<MeshRenderer>();
        // Sorting order 5 decides where the figure draws relative to the other renderers.
        render1.sortingOrder = 5;
        SpineAnime.transform.SetParent(SpineTransform, false);

        // Starts on the looping "wait" animation, which SpineClick returns to on every second
        // click.
        SpineAnime.state.SetAnimation(0, "wait", true);
        // The handler is attached to the new instance's state. The destroyed instance's state goes
        // away with it.
        SpineAnime.state.Event += new Spine.AnimationState.EventDelegate(state_Event);

        // Needs at least three fields, and an empty field is shown as a dash. Example: "A,,B"
        // splits into "A", "", "B", so the Japanese voice text shows the dash.
        string[] extra = gunInfo.extra.Split(',');
        for (int i = 0; i < 3; i++)
        {
            if (extra[i] == string.Empty)
                extra[i] = "——";
        }
        textIllustrator.text = extra[0];
        textCVJP.text = extra[1];
        textCVCN.text = extra[2];
    }
    /// <summary>
    /// 装备列表
    /// </summary>
    void Equipment()
    {
        // Turns the section on, then fills its slot labels from the current gun.
        goEquipment.SetActive(true);
        ShowEquipmentSlots();
    }

    void ShowVoice()
    {
        // The sound button starts hidden. It is shown only when newResData lists an asset bundle
        // named character_ plus the lower-cased gun code plus _jpvoice, and it stays hidden when
        // newResData is null.
        transform.Find("Left/SoundButton").gameObject.SetActive(false);
        if (ResCenter.instance.newResData != null)
        {
            bool hasVoice = ResCenter.instance.newResData.JPVoiceAssetBundles.
                Exists(ab => ab.assetBundleName == "character_" + gunInfo.code.ToLower() + "_jpvoice");
            transform.Find("Left/SoundButton").gameObject.SetActive(hasVoice);
        }
    }

    /// <summary>
    /// 循环播放角色语音
    /// </summary>
    #region 播放语音
    int order = 0;

    /// <summary>
    /// Built on first access and reused afterwards. It is not rebuilt when gunInfo changes.
    /// </summary>
    List<VoiceType> canPlayVoices;

    /// <summary>
    /// Starts with 24 fixed voice types, then adds the voice type of each owned skin for this gun,
    /// skipping types already present.
    /// </summary>
    public List<VoiceType> CanPlayVoices
    {
        get
        {
            if (canPlayVoices == null)
            {
                canPlayVoices = new List<VoiceType>();
                canPlayVoices.Add(VoiceType._DIALOGUE1_);
                canPlayVoices.Add(VoiceType._DIALOGUE2_);
                canPlayVoices.Add(VoiceType._DIALOGUE3_);
                canPlayVoices.Add(VoiceType._GAIN_);
                canPlayVoices.Add(VoiceType._HELLO_);
                canPlayVoices.Add(VoiceType._FORMATION_);
                canPlayVoices.Add(VoiceType._FEED_);
                canPlayVoices.Add(VoiceType._BUILDOVER_);
                canPlayVoices.Add(VoiceType._GOATTACK_);
                canPlayVoices.Add(VoiceType._MEET_);
                canPlayVoices.Add(VoiceType._ATTACK_);
                canPlayVoices.Add(VoiceType._DEFENSE_);
                canPlayVoices.Add(VoiceType._BREAK_);
                canPlayVoices.Add(VoiceType._WIN_);
                canPlayVoices.Add(VoiceType._RETREAT_);
                canPlayVoices.Add(VoiceType._SKILL1_);
                canPlayVoices.Add(VoiceType._SKILL2_);
                canPlayVoices.Add(VoiceType._SKILL3_);
                canPlayVoices.Add(VoiceType._OPERATIONBEGIN_);
                canPlayVoices.Add(VoiceType._OPERATIONOVER_);
                canPlayVoices.Add(VoiceType._FIX_);
                canPlayVoices.Add(VoiceType._COMBINE_);
                canPlayVoices.Add(VoiceType._BLACKACTION_);
                canPlayVoices.Add(VoiceType._TITLECALL_);
                var list = GameData.listSkin.FindAll(s => s.info.fitGun == gunInfo.id);
                if (list != null)
                    foreach (var item in list)
                    {
                        if (!canPlayVoices.Contains((VoiceType)item.info.voice))
                        {
                            NDebug.Log("添加语音" + (VoiceType)item.info.voice);
                            canPlayVoices.Add((VoiceType)item.info.voice);
                        }
                    }
            }
            return canPlayVoices;
        }
    }

    /// <summary>
    /// Plays voices in list order and wraps around. Example: with 24 entries, after index 23 plays,
    /// order goes back to 0.
    /// </summary>
    public void PlayVoice()
    {
        var voiceType = CanPlayVoices[order];
        NDebug.Log("播放语音" + voiceType);
        CommonAudioController.PlayCharacterVoice(gunInfo.code, voiceType);
        order ++;
        if (order >= CanPlayVoices.Count)
            order = 0;
    }


    #endregion

    /// <summary>
    /// 立绘库界面：个人履历列表
    /// </summary>
    void Profile()
    {
        // Fills the profile section from gunInfo only, since no gun instance exists in the
        // illustrated book.
        goProfile.SetActive(true);
        textIllusGunName.text = gunInfo.name;
        textGunNember.text = gunInfo.id.ToString();
        Data.SetTextGunType(gunInfo.type, textIllusGunType);
        attriLayoutIllu.Init(gunInfo);
        //给相关的简介的文本赋值
        if (CommonAudioController.Instance.characterDialogs.ContainsKey(gunInfo.code))
        {
            // The introduction text stores line breaks as the two characters backslash and n,
            // which are turned into real newlines here. A code missing from characterDialogs logs
            // an error and leaves the previous text in place.
            textIllusInfo.text = CommonAudioController.Instance.characterDialogs[gunInfo.code]["Introduce"].Replace("\\n", "\n");
        }
        else
        {
            NDebug.LogError(gunInfo.code + "无语音台词");
        }
    }

    /// <summary>
    /// 公共界面：人物属性列表
    /// </summary>
    void FavourAndGunData()
    {
        // Reads gun throughout, so the gun must not be null.
        goStatistics.SetActive(true);
        //好感度栏
        textFavor.text = string.Format("{0} / {1}", gun.uiFavor, gun.uiMaxFavor);
        barFavor.fillAmount = (float)gun.favor / gun.currentMaxFavor;
        imageBonded.gameObject.SetActive(gun.soulBond);
        // The bond button is hidden when already bonded or when the marriage function is off.
        // Nothing in this method shows it again.
        if (gun.soulBond || !GameFunctionSwitch.GetGameFuctionOpen(GameFunctionSwitch.GameFunction.Marry))
        {
            buttonBond.gameObject.SetActive(false);
        }
        //是否是誓约状态的展示
        if (gun.soulBond)
        {
            // The petal effect is created once and reused on later calls.
            if (!petal)
            {
                petal = Instantiate(ResManager.GetObjectByPath("UGUIPrefabs/AVG/Petal") as GameObject).GetComponent<WeddingParticleController>();
                petal.Init();
            }
            var temp = transform.Find("background");
            // A bonded gun switches the background to the second sprite held by the background's
            // CommonPicController.
            temp.GetComponent<Image>().sprite = temp.GetComponent<CommonPicController>().arrPic[1];
        }
        else
        {
            // 1000000 is the same favor threshold that OnClickMarry requires, and the button
            // sprite here reflects whether it has been reached.
            if (gun.favor < 1000000)
            {
                buttonBond.image.sprite = buttonBond.GetComponent<CommonPicController>().arrPic[1];
            }
            else
            {
                buttonBond.image.sprite = buttonBond.GetComponent<CommonPicController>().arrPic[0];
            }
        }

        // The tooltip is chosen in order: below 900000 favor, then bonded, then marriage
        // available. When favor is at least 900000, the gun is not bonded and marriage is off, the
        // previous text stays.
        if (gun.favor < 900000)
        {
            iconFavorBar.strIntroduction = Data.GetLang(LanguageConfig.ELANS_TYPE_FACTORY.好感度达到后该人形的性_69);
        }
        else if (gun.soulBond)
        {
            iconFavorBar.strIntroduction = Data.GetLang(LanguageConfig.ELANS_TYPE_FACTORY.好感度达到将进一步提高_70);
        }
        else if (GameFunctionSwitch.GetGameFuctionOpen(GameFunctionSwitch.GameFunction.Marry))
        {
            iconFavorBar.strIntroduction = Data.GetLang(LanguageConfig.ELANS_TYPE_FACTORY.好感度达到可以与该人形_71);
        }
        //人形状态栏数据
        textGunname.text = gun.info.name;
        textGunNember.text = gun.info.id.ToString();
        Data.SetTextGunType(gun.info.type, textGunType);
        // The sprite arrays are indexed by value minus one, so type and team number start at 1.
        imageGunType.sprite = arrSpriteType[(int)gun.info.type - 1];
        // All four stars are shown first, then the loop below hides them from the top index down
        // to rank minus 2. For ranks 2 to 6 this shows rank minus 2 stars. Example: rank 5 hides
        // only index 3, leaving three stars.
        for (int i = 0; i < 0 + 4; i++)
        {
            imageStar[i].SetActive(true);
        }
        for (int i = 0 + 3; i >= gun.info.rank - 2; i--)
        {
            imageStar[i].SetActive(false);
        }
        imageTeam.sprite = arrSpriteNumber[gun.number - 1];
        textMaxLv.text = string.Empty;

        //经验值显示的是当前等级区间的经验
        int currentLeveExp = gun.experience - GameData.LevelToSumExp(gun.level - 1);
        int currentGoalExp = GameData.CurrentLeveMaxExp(gun.level);
        textExp.text = currentLeveExp.ToString() + "/" + currentGoalExp.ToString();
        textLv.text = gun.level.ToString();
        imageExpbar.fillAmount = (float)currentLeveExp / currentGoalExp;
        textHp.text = "<color=#d3e05c>" + gun.life.ToString() + "</color>";
        float lifeInPer = (float)gun.life / gun.maxLife;
        imageHpbar.fillAmount = lifeInPer;
        // The bar tint moves from (205,255,139) at full HP to (255,0,0) at zero. At half HP the
        // byte casts truncate it to (230,127,69).
        imageHpbar.color = new Color32((byte)(255 - lifeInPer * 50), (byte)(255 * lifeInPer), (byte)(139 * lifeInPer), 255);
        textAmmo.text = "<color=#d3e05c>" + gun.fakeAmmo.ToString() + "</color>";
        float ammoInPer = (float)gun.ammo / 5;
        textFood.text = "<color=#d3e05c>" + gun.fakeMre.ToString() + "</color>";
        float mreInPer = gun.mre / 10f;
        // The state attribute layout is filled from the gun instance.
        attriLayoutState.Init(gun);
    }

    /// <summary>
    /// 公共界面：技能介绍
    /// </summary>
    public CommonSkillDescription commonSkill1Description;

    /// <summary>
    /// Needs a gun instance, so the illustrated-book path never calls it.
    /// </summary>
    void SkillDescription()
    {
        goSkills.SetActive(true);
        // The skill section is filled from the gun.
        commonSkill1Description.Init(gun);
    }
    //公共界面：相性表
    public CommonIconController iconFavorBar;

    /// <summary>
    /// Assigned in InitUIElements.
    /// </summary>
    TilePrefabController tilePrefabController;

    void Tile()
    {
        tilePrefabController.Init(gunInfo);
        goTiles.SetActive(true);
        // With no gun, the effect-grid description is built with 1. Otherwise it uses the gun's
        // own grid-number addition.
        textTileType.text = gunInfo.GetEffectGridDescription(gun == null ? 1 : gun.GetEffectGridNumberAddition());
    }

    public Transform ImageTilesHolder;
    /// <summary>
    /// Set by Tile from the effect-grid description.
    /// </summary>
    public Text textTileType;

    //当前人形的所有皮肤信息
    List<GunSkinInfo> listCurrentGunSkinInfo = new List<GunSkinInfo>();

    //当前人形已拥有的皮肤
    List<GunSkin> listCurrentGunSkin = new List<GunSkin>();

    /// <summary>
    /// 编成&宿舍界面共有：皮肤列表
    /// </summary>
    void ChangeCloth()
    {
        // The section is switched on first and then switched off again when the scene is
        // MissionSelection, before any list is built.
        goClothing.SetActive(true);
        if (currentLoadLeve == "MissionSelection")
        {
            goClothing.SetActive(false);
            return;
        }
        listCurrentGunSkinInfo = new List<GunSkinInfo>();
        // Hidden skins are listed only if the user owns them. Every other skin for this gun is
        // always listed.
        foreach (var skinInfo in GameData.listSkinInfo.FindAll(s => s.fitGun == gunInfo.id))
        {
            if (skinInfo.isHidden)
            {
                if (GameData.listSkin.Exists(k => k.info == skinInfo))
                {
                    listCurrentGunSkinInfo.Add(skinInfo);
                }
            }
            else
            {
                listCurrentGunSkinInfo.Add(skinInfo);
            }
        }
        // Owned skins for this gun, which decide the lock icons and which selections can be shown
        // or saved.
        listCurrentGunSkin = GameData.listSkin.FindAll(s => s.info.fitGun == gunInfo.id);

		// Both lists are sorted by highest id first, so indices line up between label order and
		// selection.
		listCurrentGunSkinInfo.Sort((left, right) => 
		{
			return right.id > left.id ? 1 : -1;
		});
		
		listCurrentGunSkin.Sort ((left, right) =>
		{
			return right.info.id > left.info.id ? 1 : -1;
		});

        //清除旧的服装名标签
        for (int i = tweenClothNamePosition.transform.childCount - 1; i >= 0; i--)
        {
            // Children are visited from last to first so that destroying one does not shift the
            // indices still to be visited.
            var oldClothName = tweenClothNamePosition.transform.GetChild(i);
            if (oldClothName.name == "ClothName(Clone)")
                DestroyImmediate(oldClothName.gameObject);
        }
        //遍历对应的GunId的所有皮肤列表，来生成所拥有的服装的列表
        for (int i = 0; i < listCurrentGunSkinInfo.Count; i++)
        {
            // The second argument is true when the skin is owned. InstantiateClothName shows the
            // Lock child when that argument is false.
            InstantiateClothName(listCurrentGunSkinInfo[i].name, listCurrentGunSkin.Exists(g => g.info.id == listCurrentGunSkinInfo[i].id));

            // In the illustrated book the selection always ends at -1, the default look. Elsewhere
            // it becomes the index of the skin the gun currently wears.
            switch (currentLoadLeve)
            {
                case "IllustratedBook":
                    currentSelectSkinId = -1;
                    break;
                default:
                    if (gun.currentSkinId == listCurrentGunSkinInfo[i].id)
                    {
                        currentSelectSkinId = i;
                    }
                    break;
            }

        }

        //如果角色当前穿有服装，显示服装 如果穿默认服装，显示默认外观
        currentShowSkinId = currentSelectSkinId <= -1 ? 0 : listCurrentGunSkinInfo[currentSelectSkinId].id;

        // With no skins, both arrow buttons are hidden. On the default look, only the right arrow
        // is shown.
        if (listCurrentGunSkinInfo.Count == 0)
        {
            ChangeButtonActive(false, false);
        }
        else if (currentSelectSkinId < 0)
        {
            ChangeButtonActive(false, true);
        }
        else
        {
            if (currentSelectSkinId == listCurrentGunSkinInfo.Count - 1)
            {
                // When the worn skin is the last one, the right arrow is hidden because nothing
                // lies beyond it.
                ChangeButtonActive(true, false);
            }
            //初始位置移动到第几个
            for (int i = currentMovePosition; i < currentSelectSkinId; i++)
            {
                // Slides the strip one step per index until it lines up with the worn skin.
                // Example: currentMovePosition starts at -1, so a worn skin at index 2 takes three
                // moves.
                MoveClothNameText(false);

            }
        }

        // Remembers the selection on entry. _ChangeCloth compares against it to skip an unneeded
        // request, and ShowBigPic compares against it to skip the skin voice.
        initialSkinId = currentSelectSkinId;
    }

    #region EquipmentSystem
    //显示3个装备栏方法
    void ShowEquipmentSlots()
    {
        // Makes the panel visible again, since OnClickShowEquipList hides it while the equipment
        // list is open.
        Show();
        //保证打开图鉴的装备列表是隐藏的
        if (CommonEquipmentListController.instance != null)
        CommonEquipmentListController.instance.gameObject.SetActive(false);

        for (int i = 0; i < arrEquipLabel.Length; i++)
        {
            // Label i stands for slotIdWithGun i + 1. A label for a slot the gun lacks is hidden
            // instead of initialised.
            if (gun.info.listEquipSlot.Exists(slot => slot.slotIdWithGun == i + 1))
            {
                arrEquipLabel[i].Init(gun);
            }
            else
            {
                arrEquipLabel[i].gameObject.SetActive(false);
            }
        }
    }

    #endregion EquipmentSystem

    #region 动画与动作
    public void OnClickPic()
    {
        // In the illustrated book the picture click toggles the enlarged view instead.
        if (currentLoadLeve == "IllustratedBook")
        {
            OnClickIllusPic();
            return;
        }
        // Enlarges by moving from (-327,-50) to (0,235), scaling to 1.4 and rotating 90 degrees
        // about z. OnClickReturn plays the position and scale back.
        tweenPicPosition.from = new Vector3(-327f, -50f, 0f);
        tweenPicPosition.to = new Vector3(0f, 235f, 0f);
        tweenPicPosition.Play();

        tweenPicScale.from = new Vector3(1f, 1f, 1f);
        tweenPicScale.to = new Vector3(1.4f, 1.4f, 1.4f);
        tweenPicScale.Play();

        tweenPicRotate.from = new Vector3(0f, 0f, 0f);
        tweenPicRotate.to = new Vector3(0, 0, 90f);
        // The background turns and scales with the picture only when the bonded petal effect
        // exists.
        if (petal)
        {
            tweenBgRotate.from = new Vector3(0f, 0f, 0f);
            tweenBgRotate.to = new Vector3(0, 0, 90f);
            tweenBgRotate.Play();

            tweenBgScale.from = new Vector3(1f, 1f, 0f);
            tweenBgScale.to = new Vector3(1.5f, 1.5f, 0f);
            tweenBgScale.Play();
        }
        tweenPicRotate.Play();
        // The status and left panels are hidden while enlarged, and buttonPic becomes visible
        // during that time.
        ObjStatus.SetActive(false);
        ObjLeft.SetActive(false);
        buttonPic.gameObject.SetActive(true);
    }

    //图鉴大图是否处于放大状态
    bool isPRPR;

    /// <summary>
    /// A second click while enlarged returns instead, and isPRPR tracks which state applies.
    /// </summary>
    public void OnClickIllusPic()
    {
        if (isPRPR)
        {
            OnClickIllusReturn();
            return;
        }
        tweenIllusPicPosition.from = new Vector3(-327f, -50f, 0f);
        tweenIllusPicPosition.to = new Vector3(0f, 235f, 0f);
        tweenIllusPicPosition.Play();

        tweenIllusPicScale.from = new Vector3(1f, 1f, 1f);
        tweenIllusPicScale.to = new Vector3(1.4f, 1.4f, 1.4f);
        tweenIllusPicScale.Play();

        tweenIllusPicRotate.from = new Vector3(0f, 0f, 0f);
        tweenIllusPicRotate.to = new Vector3(0, 0, 90f);
        tweenIllusPicRotate.Play();

        ObjStatus.SetActive(false);
        goPic.SetActive(true);
        // Allows the user to move and scale the enlarged illustration.
        illustratedBookPicController.canTransform = true;

        isPRPR = true;
    }

    /// <summary>
    /// Moves back to (-327,-50) at scale 1, restores the status panel, hides goPic and fades the
    /// status panel in.
    /// </summary>
    public void OnClickIllusReturn()
    {
        tweenIllusPicPosition.from = new Vector3(0f, 235f, 0f);
        tweenIllusPicPosition.to = new Vector3(-327f, -50f, 0f);
        tweenIllusPicPosition.Play();

        tweenIllusPicScale.from = new Vector3(1.4f, 1.4f, 1.4f);
        tweenIllusPicScale.to = new Vector3(1f, 1f, 1f);
        tweenIllusPicScale.Play();

        tweenIllusPicRotate.from = new Vector3(0f, 0f, 90f);
        tweenIllusPicRotate.to = new Vector3(0, 0, -90f);
        tweenIllusPicRotate.Play();

        ObjStatus.SetActive(true);
        goPic.SetActive(false);
        tweenFadeStatus.Play();

        isPRPR = false;
    }

    /// <summary>
    /// Plays the non-illustrated-book picture back to (-327,-50) at scale 1, with the background
    /// tweens only while petal exists, and shows the panels again.
    /// </summary>
    public void OnClickReturn()
    {
        tweenPicPosition.from = new Vector3(0f, 235f, 0f);
        tweenPicPosition.to = new Vector3(-327f, -50f, 0f);
        tweenPicPosition.Play();

        tweenPicScale.from = new Vector3(1.4f, 1.4f, 1.4f);
        tweenPicScale.to = new Vector3(1f, 1f, 1f);
        tweenPicScale.Play();

        tweenPicRotate.from = new Vector3(0f, 0f, 90f);
        tweenPicRotate.to = new Vector3(0, 0, -90f);
        if (petal)
        {
            tweenBgRotate.from = new Vector3(0f, 0f, 90f);
            tweenBgRotate.to = new Vector3(0, 0, -90f);
            tweenBgRotate.Play();

            tweenBgScale.from = new Vector3(1.5f, 1.5f, 0f);
            tweenBgScale.to = new Vector3(1f, 1f, 0f);
            tweenBgScale.Play();
        }
        tweenPicRotate.Play();

        ObjStatus.SetActive(true);
        ObjLeft.SetActive(true);
        buttonPic.gameObject.SetActive(false);
        tweenFadeStatus.Play();
    }
    /// <summary>
    /// Hidden while the picture is enlarged.
    /// </summary>
    public GameObject ObjStatus;
    public GameObject ObjLeft;
    public GameObject goPic;
    /// <summary>
    /// Shown only while the picture is enlarged outside the illustrated book.
    /// </summary>
    public Button buttonPic;
    /// <summary>
    /// Switched on by Initdata in the illustrated book.
    /// </summary>
    public Button picButton;
    #endregion 动画与动作
    #region OnClickBackButton

    /// <summary>
    /// Closes the petal effect before the base class runs its own teardown.
    /// </summary>
    public override void OnDestroy()
    {
        if (petal)
        {
            petal.SetClose();
        }
        base.OnDestroy();
    }

    /// <summary>
    /// Closes without any request when the selection is unchanged or points at a skin the user does
    /// not own. Otherwise it sends the change and the close happens in RequestChangeClothHandle.
    /// Example: entering on index 1 and backing to -1 sends skin id 0.
    /// </summary>
    void _ChangeCloth()
    { 
        if (currentSelectSkinId == initialSkinId || currentSelectSkinId > -1 && !listCurrentGunSkin.Exists(skin => skin.info.id == listCurrentGunSkinInfo[currentSelectSkinId].id))
        {
            Close();
        }
        else
        {
            // Index -1 is sent as skin id 0, the default look.
            ConnectionController.CreateConnection(new RequestChangeSkin(gun.id, currentSelectSkinId > -1 ? listCurrentGunSkinInfo[currentSelectSkinId].id : 0),
                RequestChangeClothHandle);
        }
    }

    //返回上一级界面方法
    public void OnClickBack()
    {
        //编成界面点击返回按钮
        if (FormationController.Instance)
        {
            // Brings the formation view and its labels back before any skin change is sent.
            FormationController.Instance.goFormation.SetActive(true);
            FormationController.Instance.UpdateCharacterLabels(FormationController.Instance.currentSelectedTeam);
            _ChangeCloth();
        }
        //选择出格界面点击返回按钮
        if (_tBaseUIInstanceDynamic<UISimulatorFormation>.isExist)
        {
            // This check and the one before it do not depend on the scene name or on each other,
            // so more than one branch can run on one click.
            UISimulatorFormation.Instance.UpdateLabelsData();
            Close();
        }
        //图鉴大厅点击返回按钮
        if (currentLoadLeve == "IllustratedBook")
        {
            Close();
        }
        //宿舍点击返回按钮
        else if (currentLoadLeve == "Dorm")
        {
            _ChangeCloth();
        }
        else if (currentLoadLeve == "StoreRoom")
        {
            _ChangeCloth();
            // The store room view, hidden while the equipment list was open, is shown again.
            StoreRoomController.Instance.SetActive(true);
        }
    }

    /// <summary>
    /// After the server accepts the change, the chosen skin id, or 0 for the default, is written
    /// into the gun before any listener refreshes.
    /// </summary>
    void RequestChangeClothHandle(RequestChangeSkin www)
    {
        if (currentSelectSkinId > -1)
        {
            gun.currentSkinId = listCurrentGunSkinInfo[currentSelectSkinId].id;
        }
        else
        {
            gun.currentSkinId = 0;
        }
        if (mDoneCallback != null)
        {
            mDoneCallback();
        }
        if (FormationController.Instance)
        {
            FormationController.Instance.UpdateCharacterLabels(FormationController.Instance.currentSelectedTeam);
        }
        if (StoreRoomController.Instance)
        {
            // The store room character list is rebuilt so it reflects the new skin.
            StoreRoomController.Instance.CharacterController.CreateList(ListType.store, null);
        }
        Close();
    }



    #endregion OnClickBackButton

    #region EquipSystem

    /// <summary>
    /// 点击一键卸下全部装备方法
    /// </summary>
    public void OnClickTakeOffAllEquip()
    {
        // With no equipment on the gun this does nothing. Otherwise each slot label removes its
        // own item.
        if (gun.equipList.Count == 0)
            return;
        foreach (var item in arrEquipLabel)
        {
            item.TakeOffEquip(gun);
        }
    }

    /// <summary>
    /// 显示装备列表
    /// </summary>
    public void OnClickShowEquipList(int slotId, EquipCategory category)
    {
        // The slot is remembered so that ChangeEquip, called back from the list, knows which slot
        // to fill or clear.
        currentSelectSlotId = slotId;
        Hide();
        if (petal)
        {
            petal.gameObject.SetActive(false);
        }
        // This panel's gameObject is passed to the list controller along with the gun and slot.
        CommonEquipmentListController.instance.CreateList(
            EquipListType.GunState,
            gameObject, category, EquipType.none, gun, slotId);
        if (StoreRoomController.Instance != null)
        {
            StoreRoomController.Instance.SetActive(false);
        }
    }

    /// <summary>
    /// 按照部位换装
    /// </summary>
    public void ChangeEquip(Equip equip)
    {
        // A null equip means the slot should be emptied.
        if (equip != null)
        {
            var equipExist = gun.equipList.Find(e=>e.slotWithGun == currentSelectSlotId);
            // When the slot is occupied, a comparison panel shows the old and new items, and the
            // request is sent only after the user confirms.
            if (equipExist != null)
            {
                CommonEquipmentListController.instance.panelController.Init(
                    gun.equipList.Find(e => e.slotWithGun == currentSelectSlotId),
                    equip,() =>
                        {
                            gun.RequestChangeEquip(() =>
                            {
                                // Initdata(gun) passes no callback, so mDoneCallback is null after
                                // an equipment change.
                                Initdata(gun);
                            }, equip, true, currentSelectSlotId);
                        });
            }
            else
            {
                gun.RequestChangeEquip(() =>
                {
                    Initdata(gun);
                }, equip, true, currentSelectSlotId);
            }
        }
        else
        {
            //此格卸装
            var equipFind = gun.equipList.Find(e => e.slotWithGun == currentSelectSlotId);
            if (equipFind != null)
            {
                gun.RequestChangeEquip(() =>
                {
                    Initdata(gun);
                }, equipFind, false, currentSelectSlotId);
            }
            else
            {
                // An empty slot with nothing to remove just brings the panel back and hides the
                // list.
                Show();
                CommonEquipmentListController.instance.gameObject.SetActive(false);
            }
        }
    }
    #endregion EquipSystem

    #region MarrySyste
    /// <summary>
    /// After confirmation the wedding replays with the skin currently shown, with the third
    /// argument true.
    /// </summary>
    public void MarryReCall()
    {
        CommonController.ConfirmBox(Data.GetLang(
            LanguageConfig.ELANS_TYPE_FACTORY.是否要重温誓约的回忆呢_72),
            () => WeddingPlay.Instance.Init(gun, currentShowSkinId, true), null, false);
    }

    public void OnClickMarry()
    {
        // Bonding is refused while the dorm UI instance exists.
        if (_tBaseUIInstance<DormUIController>.Instance != null)
        {
            CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_FACTORY.当前宿舍状态不可誓约_73));
            return;
        }
        // An already bonded gun skips the favor check.
        if (gun.favor < 1000000 && !gun.soulBond)
        {
            CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_FACTORY.好感度达到才可以进行誓_74));
            return;
        }
        //与人形结婚
        if (GameData.userInfo.ring <= 0)
        {
            // With no ring left, the confirm box offers a one-click purchase and shows its cost
            // next to the user's gems. Either branch leads to Marry.
            var onbox = new OneClickBuyPackage(GoodType.gemToItem, 7, 1, 1, 10);
            CommonController.ConfirmBox(string.Format(Data.GetLang(LanguageConfig.ELANS_TYPE_FACTORY.指挥官您当前誓约之证不_75), onbox.costOneContract, GameData.userInfo.gem), Marry, onbox);
        }
        else
        {
            CommonController.ConfirmBox(string.Empty, Marry, null, true);
        }
    }

    void Marry()
    {
        // MarryPerformance runs once the contract request completes.
        gun.RequestContract(MarryPerformance);
    }

    /// <summary>
    /// Rebuilds the stats for the new bonded state, including the petal and background, plays the
    /// wedding, refreshes the store list and shows the undamaged picture.
    /// </summary>
    public void MarryPerformance()
    {
        FavourAndGunData();
        WeddingPlay.Instance.Init(gun, currentShowSkinId, false);
        if (StoreRoomController.Instance)
        {
            StoreRoomController.Instance.CharacterController.CreateList(ListType.store, null);
        }
        picController.SwitchDamaged(false);
        NDebug.Log("结婚成功");
    }
    #endregion MarrySystem

    #region ChangeCloth
    /// <summary>
    /// 移动衣服列表方法判别方法
    /// </summary>
    public void OnClickChangeCloth(bool isLeft)
    {
        // Example: with three skins, pressing right at index 1 moves to 2, and since 3 equals 2 +
        // 1 the right arrow is hidden.
        if (!isLeft)
        {
            currentSelectSkinId++;
            //编号超出显示上限方法体
            if (listCurrentGunSkinInfo.Count < currentSelectSkinId)
            {
                // An index more than one past the end is undone and the click is ignored.
                currentSelectSkinId--;
                return;
            }
            if (listCurrentGunSkinInfo.Count > currentSelectSkinId)
            {
                ChangeButtonActive(true, true);
            }
            if (listCurrentGunSkinInfo.Count == currentSelectSkinId + 1)
            {
                ChangeButtonActive(true, false);
            }
            // An owned skin is drawn. An unowned skin that the user holds as a dress gift for this
            // gun produces a message instead. Any other skin leaves the picture unchanged.
            if (IsExistCurrentSelectSkin())
            {
                ChangePic(listCurrentGunSkinInfo[currentSelectSkinId]);
            }
            else if (GameData.listGift.Exists(gift =>
      gift.info.gunid == gunInfo.id
      && gift.info.type == GiftType.dress
      && gift.info.skinid == listCurrentGunSkinInfo[currentSelectSkinId].id))
            {
                CommonController.MessageBox(string.Format(Data.GetLang(LanguageConfig.ELANS_TYPE_FACTORY.装扮尚未解锁请前往宿舍_76)));
            }
        }
        else
        {
            // The left arrow is hidden once the default look at -1 is reached.
            currentSelectSkinId--;
            //按钮隐藏方法体
            ChangeButtonActive(!(currentSelectSkinId == -1), true);
            //编号超出显示下限方法体
            if (currentSelectSkinId <= -1)
            {
                // The default look is redrawn through ChangePic with no skin.
                ChangePic();
            }
            else if (IsExistCurrentSelectSkin())
            {
                ChangePic(listCurrentGunSkinInfo[currentSelectSkinId]);
            }
        }
        // The name strip moves on every click, even when the picture did not change, so it stays
        // lined up with currentSelectSkinId.
        MoveClothNameText(isLeft);
    }
    //移动到第几个的标志位
    int currentMovePosition = -1;
    public Text textClothName;

    public Image imageClothLeftButton;

    public Image imageClothRightButton;

    /// <summary>
    /// Hidden at the start of each Initdata and shown only in the illustrated book.
    /// </summary>
    public GameObject goButtonSwichPic;

    /// <summary>
    /// Left clicks set the tween target to +637.7 on x and right clicks to -637.7, while
    /// currentMovePosition counts the steps.
    /// </summary>
    public void MoveClothNameText(bool isLeftOrRight)
    {
        currentMovePosition += isLeftOrRight ? -1 : 1;
        tweenClothNamePosition.to = new Vector3(isLeftOrRight ? 637.7f : -637.7f, 0, 0);
        //点击时播放标签滑动动画
        tweenClothNamePosition.Play();
    }

    public TweenPosition tweenClothNamePosition;


    /// <summary>
    /// 当切换选中不同服装的数据时清空旧图片，显示该服装的大图（新创建后的图片）
    /// </summary>
    /// <param name="info">Info.</param>
    public void ChangePic(GunSkinInfo info = null)
    {
        // Called with no skin, it does nothing when currentSelectSkinId equals currentShowSkinId.
        if (info == null && currentSelectSkinId == currentShowSkinId)
            return;
        // The first Image found under each picture container is destroyed so the new picture from
        // ShowBigPic does not stack on the old one.
        if (transformPicMask.childCount != 0)
        {
            var clothInstance = transformPicMask.GetComponentInChildren<Image>();
            Destroy(clothInstance.gameObject);
        }
        if (tweenIllusPicScale.transform.childCount != 0)
        {
            var clothIllusInstance = tweenIllusPicScale.transform.GetComponentInChildren<Image>();
            Destroy(clothIllusInstance.gameObject);
        }
        ShowBigPic();
    }

    /// <summary>
    /// Loads the label prefab and parents it under the sliding strip, keeping local layout.
    /// </summary>
    public void InstantiateClothName(string name, bool isLocked)
    {
        //clothName的实例
        var nameClothInstance =
            //实例化预制体
            Instantiate(ResManager.GetObjectByPath("UGUIPrefabs/GunState/Resources/ClothName", ".prefab")) as
                GameObject;

        // Labels are children of the tweened strip, so one tween moves them all together.
        nameClothInstance.transform.SetParent(tweenClothNamePosition.transform, false);

        //设置新实例的文本
        nameClothInstance.transform.GetChild(2).GetComponent<Text>().text = name;

        //设置是否上锁
        nameClothInstance.transform.Find("Lock").gameObject.SetActive(!isLocked);


    }

    /**<summary>刷新图片<summary>*/
    private void ShowBigPic()
    {
        //更新当前服装ID
        if (currentSelectSkinId <= -1 || !IsExistCurrentSelectSkin())
        {
            // The -1 test comes first, so IsExistCurrentSelectSkin never indexes with -1. An
            // unowned selection falls back to the default art.
            currentShowSkinId = 0;
        }
        else
        {
            currentShowSkinId = listCurrentGunSkinInfo[currentSelectSkinId].id;
        }
        switch (currentLoadLeve)
        {
            case "IllustratedBook":
                // The illustrated book loads from gunInfo into the illustration container and
                // resets the damaged toggle. Other scenes load from the gun into transformPicMask.
                picController = CommonController.LoadBigPic(gunInfo, tweenIllusPicScale.transform, currentShowSkinId);
                picController.SwitchDamaged(false);
                DmgPic = false;
                // The picture starts fully transparent and the fade tween brings it in. Extra then
                // rebuilds the Spine figure for the shown skin.
                picController.imagePic.color = new Color(1, 1, 1, 0);
                tweenFadeIllusImage.Play();
                Extra();
                break;
            default:
                picController = CommonController.LoadBigPic(gun, transformPicMask, currentShowSkinId);
                picController.imagePic.color = new Color(1, 1, 1, 0);
                tweenFadeImage.Play();
                Extra();
                break;
        }
        // The skin's voice plays only for a non-default selection that differs from the entry
        // selection while no wedding instance exists, so opening the panel stays silent.
        if (currentSelectSkinId != -1 && WeddingPlay.inst == null && currentSelectSkinId != initialSkinId)
        {
            CommonAudioController.PlayCharacterVoice(gunInfo.code, (VoiceType)listCurrentGunSkinInfo[currentSelectSkinId].voice);
        }
    }

    // little q 动作选择
    private SkeletonAnimation SpineAnime;
    /// <summary>
    /// Played in this order by SpineClick, skipping any name the skeleton lacks.
    /// </summary>
    private string[] SpineAnimeName = new string[] { "move", "attack", "skill", "reload", "die", "victory" };
    public Transform SpineTransform;
    /// <summary>
    /// Index of the next name to try, kept between clicks.
    /// </summary>
    int animeCunt = 0;
    /// <summary>
    /// True while the figure is on "wait". Each SpineClick flips it.
    /// </summary>
    bool animewait = true;

    /// <summary>
    /// When the figure fires an event named "loop", it switches to a looping "victoryloop".
    /// </summary>
    private void state_Event(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        switch (e.Data.Name)
        {
            case "loop":
                state.SetAnimation(0, "victoryloop", true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Alternates between clicks: one click plays the next action the skeleton has, the next
    /// returns to "wait". Example: a skeleton without "skill" goes move, attack, reload and so on.
    /// </summary>
    public void SpineClick()
    {
        if (animewait)
        {
            string anime;
            do
            {
                anime = SpineAnimeName[animeCunt];
                animeCunt++;
                if (animeCunt >= SpineAnimeName.Length)
                {
                    animeCunt = 0;
                }
            } while (SpineAnime.state.Data.SkeletonData.FindAnimation(anime) == null);
            // "die" plays once and holds its last frame instead of looping.
            if (anime == "die")
            {
                SpineAnime.state.SetAnimation(0, anime, false);
            }
            else if (anime == "victory")
            {
                // Without "victoryloop", "victory" itself loops. With it, "victory" plays once and
                // its "loop" event hands over to "victoryloop".
                if (SpineAnime.state.Data.SkeletonData.FindAnimation("victoryloop") == null)
                {
                    SpineAnime.state.SetAnimation(0, anime, true);
                }
                else
                {
                    SpineAnime.state.SetAnimation(0, anime, false);
                }

            }
            else
            {
                SpineAnime.state.SetAnimation(0, anime, true);
            }
            animewait = false;
        }
        else
        {
            SpineAnime.state.SetAnimation(0, "wait", true);
            animewait = true;
        }
    }
    #endregion ChangeCloth

    //大破小破交换
    bool DmgPic = false;
    /// <summary>
    /// Toggles between the damaged and undamaged art. ShowBigPic in the illustrated book resets
    /// this to undamaged.
    /// </summary>
    public void SwichPic()
    {
        DmgPic = !DmgPic;
        picController.SwitchDamaged(DmgPic);
        tweenPicFade.Play();
    }

    /// <summary>
    /// Needs a valid index of at least 0, so callers check for -1 first.
    /// </summary>
    private bool IsExistCurrentSelectSkin()
    {
        return listCurrentGunSkin.Exists(s => s.info.id == listCurrentGunSkinInfo[currentSelectSkinId].id);
    }

    /// <summary>
    /// Shows or hides the left and right skin arrows.
    /// </summary>
    private void ChangeButtonActive(bool left, bool right)
    {
        imageClothLeftButton.gameObject.SetActive(left);
        imageClothRightButton.gameObject.SetActive(right);
    }
}
