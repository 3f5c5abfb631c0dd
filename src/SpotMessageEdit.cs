/*
 * Edits the properties of one selected map spot in a floating panel. Awake fills three dropdowns,
 * and Show places the panel beside the chosen SpotEdit, fades it in and calls Init to copy that
 * spot's spotInfo into the fields. Init detaches every change listener while it writes field
 * values and reattaches them afterwards. The handlers then check user input, color the field's
 * Image red or white, write accepted values back into spotInfo and mostly call spotedit.Show to
 * redraw the spot. Type and random-mode changes rerun Init, and RefreshUI hides the fields that do
 * not apply to the current type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SpotMessageEdit : MonoBehaviour
{
    public InputField id;
    public Text mission_id;
    public Dropdown type;
    public Toggle israndom;
    public InputField enemy_team_id;
    public Dropdown belong;
    public Dropdown map_type;
    public InputField grow_enemy_team_pool;
    public InputField random_get;
    public InputField random_get_probability;
    public InputField active_cycle;
    public InputField durability;

    /// <summary>
    /// In the shown code this queue never holds more than one spot: Show dequeues any previous spot
    /// before enqueuing the new one, and Close dequeues it. The dequeued spot has its opacity
    /// restored with SetSelfFade.
    /// </summary>
    public Queue<SpotEdit> spotedits = new Queue<SpotEdit>();
    /// <summary>
    /// The spot being edited. Every handler reads and writes its spotInfo, so handlers must not run
    /// before Show has set it.
    /// </summary>
    public SpotEdit spotedit;
    private void Awake()
    {
        // The order in which options are added sets their indices. Those indices must match the
        // switches in Init and the if-chains in ChangeType, ChangeBelong and ChangeMapType.
        // Reordering or inserting an option shifts every later index, so all of those places would
        // have to change together.
        Dropdown.OptionData data1 = new Dropdown.OptionData();
        data1.text = Data.GetLang(LanguageConfig.ELANS_TYPE_OTHER.指挥部hq_84);

        Dropdown.OptionData data2 = new Dropdown.OptionData();
        data2.text = Data.GetLang(LanguageConfig.ELANS_TYPE_OTHER.飞机场dta_85);

        Dropdown.OptionData data3 = new Dropdown.OptionData();
        data3.text = Data.GetLang(LanguageConfig.ELANS_TYPE_OTHER.路径点ca_86);

        Dropdown.OptionData data4 = new Dropdown.OptionData();
        data4.text = Data.GetLang(LanguageConfig.ELANS_TYPE_OTHER.雷达点radar_87);

        Dropdown.OptionData data5 = new Dropdown.OptionData();
        data5.text = Data.GetLang(LanguageConfig.ELANS_TYPE_OTHER.间隔飞机场_88);

        Dropdown.OptionData data6 = new Dropdown.OptionData();
        data6.text = Data.GetLang(LanguageConfig.ELANS_TYPE_OTHER.有限补给点_89);

        // Clear removes any options set on the prefab, so the type dropdown holds exactly these
        // six entries at indices 0 to 5.
        this.type.options.Clear();
        this.type.options.Add(data1);
        this.type.options.Add(data2);
        this.type.options.Add(data3);
        this.type.options.Add(data4);
        this.type.options.Add(data5);
        this.type.options.Add(data6);

        Dropdown.OptionData data7 = new Dropdown.OptionData();
        data7.text = Data.GetLang(LanguageConfig.ELANS_TYPE_OTHER.中立点_90);

        Dropdown.OptionData data8 = new Dropdown.OptionData();
        data8.text = Data.GetLang(LanguageConfig.ELANS_TYPE_OTHER.友方点_91);

        Dropdown.OptionData data9 = new Dropdown.OptionData();
        data9.text = Data.GetLang(LanguageConfig.ELANS_TYPE_OTHER.敌方点_92);

        // Belong indices: 0 is neutral, 1 is friendly and 2 is enemy, matching Init and
        // ChangeBelong.
        this.belong.options.Clear();
        this.belong.options.Add(data7);
        this.belong.options.Add(data8);
        this.belong.options.Add(data9);


        // These labels are fixed strings rather than Data.GetLang lookups. Each label matches the
        // MapType name that Init and ChangeMapType use at the same index; for example "airport" is
        // added tenth, so it has index 9.
        Dropdown.OptionData data10 = new Dropdown.OptionData();
        data10.text = "village";

        Dropdown.OptionData data11 = new Dropdown.OptionData();
        data11.text = "road";

        Dropdown.OptionData data12 = new Dropdown.OptionData();
        data12.text = "bridge";

        Dropdown.OptionData data13 = new Dropdown.OptionData();
        data13.text = "forest";

        Dropdown.OptionData data14 = new Dropdown.OptionData();
        data14.text = "city";

        Dropdown.OptionData data15 = new Dropdown.OptionData();
        data15.text = "snowland";

        Dropdown.OptionData data16 = new Dropdown.OptionData();
        data16.text = "snowvillage";

        Dropdown.OptionData data17 = new Dropdown.OptionData();
        data17.text = "snowforest";

        Dropdown.OptionData data18 = new Dropdown.OptionData();
        data18.text = "forest2";

        Dropdown.OptionData data19 = new Dropdown.OptionData();
        data19.text = "airport";

        Dropdown.OptionData data20 = new Dropdown.OptionData();
        data20.text = "grasslands";

        Dropdown.OptionData data21 = new Dropdown.OptionData();
        data21.text = "village2";

        Dropdown.OptionData data22 = new Dropdown.OptionData();
        data22.text = "abandonedvillage";

        Dropdown.OptionData data23 = new Dropdown.OptionData();
        data23.text = "valley";

        Dropdown.OptionData data24 = new Dropdown.OptionData();
        data24.text = "wasteland";

        Dropdown.OptionData data25 = new Dropdown.OptionData();
        data25.text = "sim";

        this.map_type.options.Clear();
        this.map_type.options.Add(data10);
        this.map_type.options.Add(data11);
        this.map_type.options.Add(data12);
        this.map_type.options.Add(data13);
        this.map_type.options.Add(data14);
        this.map_type.options.Add(data15);
        this.map_type.options.Add(data16);
        this.map_type.options.Add(data17);
        this.map_type.options.Add(data18);
        this.map_type.options.Add(data19);
        this.map_type.options.Add(data20);
        this.map_type.options.Add(data21);
        this.map_type.options.Add(data22);
        this.map_type.options.Add(data23);
        this.map_type.options.Add(data24);
        this.map_type.options.Add(data25);
    }

    void Start()
    {
    }

    /// <summary>
    /// Created lazily. On first access the SpotMessage prefab is instantiated and parented under
    /// the object found at "CanvasMap/Map". Because the field is public, it can also be assigned
    /// directly.
    /// </summary>
    public static SpotMessageEdit instance;
    public static SpotMessageEdit Instance
    {
        get
        {
            if (instance == null)
            {
                instance = GameObject.Instantiate(ResManager.GetObjectByPath("UGUIPrefabs/Deployment/SpotMessage", ".prefab") as GameObject).GetComponent<SpotMessageEdit>();
                instance.transform.SetParent(GameObject.Find("CanvasMap/Map").transform);
                // SetParent keeps world placement by default, which can change local scale, so the
                // scale is reset to one.
                instance.transform.localScale = Vector3.one;
            }
            return instance;
        }
    }

    public void Show(SpotEdit spotedit)
    {
        // Restores full opacity to the previously shown spot, whose fade was started by an earlier
        // Show, before the new spot is tracked.
        if (spotedits.Count > 0)
            UITweenManager.SetSelfFade(spotedits.Dequeue().transform, 1);
        this.gameObject.SetActive(true);
        this.spotedit = spotedit;
        spotedits.Enqueue(spotedit);
        Vector3 localPos = spotedit.transform.localPosition;
        Vector2 mapsize = MapEdit.Instance.currentMapData.mapsize;
        Vector2 offset = MapEdit.Instance.currentMapData.offset;
        // The map centre comes from offset and mapsize. For example, offset (0,0) and mapsize
        // (2000,1000) give a centre of (1000,-500).
        Vector3 mapPoint = new Vector3(offset.x + mapsize.x * 0.5f, offset.y - mapsize.y * 0.5f, 0);
        NDebug.Log(Screen.width, string.Empty);
        NDebug.Log(Screen.height, string.Empty);
        // The panel is first placed on the spot in world space and then shifted in local space by
        // quadrant. Take the spot at localPos (400,200) with the example centre: 700 < 1000 and
        // -300 > -500, so the first branch moves the panel by (150,-250).
        this.transform.position = spotedit.transform.position;
        if (localPos.x+300 < mapPoint.x&&localPos.y-500 > mapPoint.y)
        {
            this.transform.localPosition += new Vector3(150, -250, 0);
        }
        else if (localPos.x+300 >= mapPoint.x && localPos.y-500 > mapPoint.y)
        {
            this.transform.localPosition += new Vector3(-150, -250, 0);
        }
        else if (localPos.x+300 >= mapPoint.x && localPos.y-500 <= mapPoint.y)
        {
            this.transform.localPosition += new Vector3(-150, +250, 0);
        }
        else
        {
            this.transform.localPosition += new Vector3(150, 250, 0);
        }
        // DOTween.Clear(true) kills every running tween, not only this panel's, before the new
        // fades start.
        DOTween.Clear(true);
        UITweenManager.PlayFadeTweens(this.transform, 0, 1, 0.5f);
        // The spot's own fade is undone later by SetSelfFade, either in the next Show or in Close.
        UITweenManager.PlayFadePingPangTween(spotedit.transform, 1, 0, 0.3f);
        // Init runs last because it reads the spotedit that was assigned above.
        Init();
    }
    void Init()
    {
        // Listeners are removed first for two reasons. Init runs on every Show and also from
        // ChangeType and ChangeRandomType, so without removal each run would add another copy of
        // every handler. Also, the text and value assignments below would otherwise fire handlers
        // partway through loading; setting type.value, for example, would call ChangeType, which
        // calls Init again.
        id.onValueChange.RemoveListener(ChangeID);
        type.onValueChanged.RemoveListener(ChangeType);
        belong.onValueChanged.RemoveListener(ChangeBelong);
        map_type.onValueChanged.RemoveListener(ChangeMapType);
        enemy_team_id.onValueChange.RemoveListener(ChangeEnemyTeamId);
        grow_enemy_team_pool.onValueChange.RemoveListener(ChangeGrowEnemyTeamPool);
        random_get.onValueChange.RemoveListener(ChangeRandomGet);
        random_get_probability.onValueChange.RemoveListener(ChangeRandomGetProbability);
        israndom.onValueChanged.RemoveListener(ChangeRandomType);
        active_cycle.onValueChange.RemoveListener(ChangeActive_cycle);
        durability.onValueChange.RemoveListener(ChangeDurability);


        id.text = spotedit.spotInfo.id.ToString();
        mission_id.text = spotedit.spotInfo.missionid.ToString();
        enemy_team_id.text = spotedit.spotInfo.enemyTeamInfoID.ToString();

        // If belong matches none of these cases, the dropdown keeps whatever value the previous
        // spot left in it.
        switch (spotedit.spotInfo.belong)
        {
            case Belong.neutral:
                belong.value = 0;
                break;
            case Belong.friendly:
                belong.value = 1;
                break;
            case Belong.enemy:
                belong.value = 2;
                break;
        }

        switch (spotedit.spotInfo.mapType)
        {
            case MapType.village:
            map_type.value = 0;
            break;
            case MapType.road:
            map_type.value = 1;
            break;
            case MapType.bridge:
            map_type.value = 2;
            break;
            case MapType.forest:
            map_type.value = 3;
            break;
            case MapType.city:
            map_type.value = 4;
            break;
            case MapType.snowland:
            map_type.value = 5;
            break;
            case MapType.snowvillage:
            map_type.value = 6;
            break;
            case MapType.snowforest:
            map_type.value = 7;
            break;
            case MapType.forest2:
            map_type.value = 8;
            break;
            case MapType.airport:
            map_type.value = 9;
            break;
            case MapType.grasslands:
            map_type.value = 10;
            break;
            case MapType.village2:
            map_type.value = 11;
            break;
            case MapType.abandonedvillage:
            map_type.value = 12;
            break;
            case MapType.valley:
            map_type.value = 13;
            break;
            case MapType.wasteland:
            map_type.value = 14;
            break;
            case MapType.sim:
            map_type.value = 15;
            break;
        }

        // These fields are filled while detached, so their values are checked only by the explicit
        // handler calls below.
        grow_enemy_team_pool.text = spotedit.spotInfo.grow_enemy_team_pool;
        random_get.text = spotedit.spotInfo.random_get;
        random_get_probability.text = spotedit.spotInfo.random_get_probability;
        active_cycle.text = spotedit.spotInfo.DTATimeConfig;
        durability.text = spotedit.spotInfo.supplyTime.ToString();

        // For DTA, TimeDTA and LimitedSupply, the matching handler runs on the loaded text so the
        // field color reflects it. For the other types, field colors stay as the previous spot
        // left them.
        switch (spotedit.spotInfo.type)
        {
            case SpotType.headQuarter:
                type.value = 0;
                break;
            case SpotType.DTA:
                type.value = 1;
                ChangeGrowEnemyTeamPool(grow_enemy_team_pool.text);
                break;
            case SpotType.CA:
                type.value = 2;
                break;
            case SpotType.Radar:
                type.value = 3;
                break;
            case SpotType.TimeDTA:
                ChangeActive_cycle(active_cycle.text);
                type.value = 4;
                break;
            case SpotType.LimitedSupply:
                ChangeDurability(durability.text);
                type.value = 5;
                break;
        }

        // Assigned while the toggle's listener is detached, so ChangeRandomType, which itself
        // calls Init, is not re-entered.
        israndom.isOn = spotedit.spotInfo.isRandom;
        if (israndom.isOn)
        {
            ChangeRandomGet(random_get.text);
            ChangeRandomGetProbability(random_get_probability.text);
        }

        id.onValueChange.AddListener(ChangeID);
        type.onValueChanged.AddListener(ChangeType);
        israndom.onValueChanged.AddListener(ChangeRandomType);
        belong.onValueChanged.AddListener(ChangeBelong);
        map_type.onValueChanged.AddListener(ChangeMapType);
        enemy_team_id.onValueChange.AddListener(ChangeEnemyTeamId);
        grow_enemy_team_pool.onValueChange.AddListener(ChangeGrowEnemyTeamPool);
        random_get.onValueChange.AddListener(ChangeRandomGet);
        random_get_probability.onValueChange.AddListener(ChangeRandomGetProbability);
        active_cycle.onValueChange.AddListener(ChangeActive_cycle);
        durability.onValueChange.AddListener(ChangeDurability);

        // Runs after the listeners are back so the visible fields match the type and toggle just
        // loaded.
        RefreshUI();
    }

    void RefreshUI()
    {
        // Each call toggles the field's parent GameObject. active_cycle shows only for TimeDTA,
        // durability only for LimitedSupply, and the pool for DTA or TimeDTA. Both random fields
        // show only when the toggle is on and the type is CA, DTA or Radar; for example, CA with
        // the toggle on shows both.
        active_cycle.transform.parent.gameObject.SetActive(spotedit.spotInfo.type == SpotType.TimeDTA);
        durability.transform.parent.gameObject.SetActive(spotedit.spotInfo.type == SpotType.LimitedSupply);
        grow_enemy_team_pool.transform.parent.gameObject.SetActive(spotedit.spotInfo.type == SpotType.DTA||spotedit.spotInfo.type == SpotType.TimeDTA);
        random_get.transform.parent.gameObject.SetActive(israndom.isOn&&spotedit.spotInfo.type != SpotType.headQuarter&&spotedit.spotInfo.type != SpotType.TimeDTA && spotedit.spotInfo.type != SpotType.LimitedSupply);
        random_get_probability.transform.parent.gameObject.SetActive(israndom.isOn && spotedit.spotInfo.type != SpotType.headQuarter && spotedit.spotInfo.type != SpotType.TimeDTA && spotedit.spotInfo.type != SpotType.LimitedSupply);
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {

    }

    public void Close()
    {
        // Same opacity reset as in Show; this empties the queue.
        if (spotedits.Count > 0)
            UITweenManager.SetSelfFade(spotedits.Dequeue().transform, 1);
        DOTween.Clear(true);
        // Deactivation is deferred to the end of the fade-out. If the panel is already inactive,
        // no tween plays and this callback never runs.
        TweenCallback tweenCallback = delegate
        {
            this.gameObject.SetActive(false);
        };
        if (this.gameObject.activeSelf)
        {
            UITweenManager.PlayFadeTweens(this.transform, 1, 0, 0.3f, false, tweenCallback);

        }
    }

    /// <summary>
    /// Edits are ignored while the panel is hidden, and empty text leaves the stored id unchanged.
    /// The text is expected to hold an integer, since int.Parse throws on anything else.
    /// </summary>
    void ChangeID(string text)
    {
        if (!this.gameObject.activeSelf)
            return;
        if (text.Length == 0)
            return;
        // An id already in MapEdit.allIDs turns the field red and is not stored.
        if (MapEdit.allIDs.Contains(int.Parse(text)))
        {
            NDebug.LogWaring("输入ID重复，请重新再试");
            id.GetComponent<Image>().color = Color.red;
            return;
        }
        id.GetComponent<Image>().color = Color.white;
        spotedit.spotInfo.id = int.Parse(text);
        spotedit.Show();
    }
    /// <summary>
    /// Dropdown index maps to SpotType in the same order as Init. An index above 5 leaves the type
    /// unchanged.
    /// </summary>
    void ChangeType(int order)
    {
        NDebug.Log(order, string.Empty);
        if (order == 0)
        {
            this.spotedit.spotInfo.type = SpotType.headQuarter;
        }
        else if (order == 1)
        {
            this.spotedit.spotInfo.type = SpotType.DTA;
        }
        else if (order == 2)
        {
            this.spotedit.spotInfo.type = SpotType.CA;
        }
        else if (order == 3)
        {
            this.spotedit.spotInfo.type = SpotType.Radar;
        }
        else if (order == 4)
        {
            // TimeDTA and LimitedSupply force isRandom off. ChangeRandomType moves these two types
            // to CA when random is switched on, so neither type is ever left combined with random.
            this.spotedit.spotInfo.type = SpotType.TimeDTA;
            this.spotedit.spotInfo.isRandom = false;
        }
        else if (order == 5)
        {
            this.spotedit.spotInfo.type = SpotType.LimitedSupply;
            this.spotedit.spotInfo.isRandom = false;
        }
        // Init reloads the panel so the toggle, the colors and the visible fields follow the new
        // type.
        Init();
        spotedit.Show();
    }

    void ChangeEnemyTeamId(string id)
    {
        // Empty text is skipped so clearing the field does not reach int.Parse; the previous id
        // stays stored.
        if (id.Length == 0)
            return;
        this.spotedit.spotInfo.enemyTeamInfoID = int.Parse(id);
        spotedit.Show();
    }
    void ChangeBelong(int order)
    {
        if (order == 0)
        {
            this.spotedit.spotInfo.belong = Belong.neutral;
        }
        else if (order == 1)
        {
            this.spotedit.spotInfo.belong = Belong.friendly;
        }
        else if (order == 2)
        {
            this.spotedit.spotInfo.belong = Belong.enemy;
        }
        spotedit.Show();
    }

    /// <summary>
    /// Unlike the other handlers, this one does not call spotedit.Show.
    /// </summary>
    void ChangeMapType(int order)
    {

        if (order == 0)
        {
            this.spotedit.spotInfo.mapType = MapType.village;
        }
        else if (order == 1)
        {
            this.spotedit.spotInfo.mapType = MapType.road;
        }
        else if (order == 2)
        {
            this.spotedit.spotInfo.mapType = MapType.bridge;
        }
        else if (order == 3)
        {
            this.spotedit.spotInfo.mapType = MapType.forest;
        }
        else if (order == 4)
        {
            this.spotedit.spotInfo.mapType = MapType.city;
        }
        else if (order == 5)
        {
            this.spotedit.spotInfo.mapType = MapType.snowland;
        }
        else if (order == 6)
        {
            this.spotedit.spotInfo.mapType = MapType.snowvillage;
        }
        else if (order == 7)
        {
            this.spotedit.spotInfo.mapType = MapType.snowforest;
        }
        else if (order == 8)
        {
            this.spotedit.spotInfo.mapType = MapType.forest2;
        }
        else if (order == 9)
        {
            this.spotedit.spotInfo.mapType = MapType.airport;
        }
        else if (order == 10)
        {
            this.spotedit.spotInfo.mapType = MapType.grasslands;
        }
        else if (order == 11)
        {
            this.spotedit.spotInfo.mapType = MapType.village2;
        }
        else if (order == 12)
        {
            this.spotedit.spotInfo.mapType = MapType.abandonedvillage;
        }
        else if (order == 13)
        {
            this.spotedit.spotInfo.mapType = MapType.valley;
        }
        else if (order == 14)
        {
            this.spotedit.spotInfo.mapType = MapType.wasteland;
        }
        else if (order == 15)
        {
            this.spotedit.spotInfo.mapType = MapType.sim;
        }
    }
    /// <summary>
    /// Any exception from the check or the color change is swallowed. Invalid text leaves the
    /// stored pool unchanged.
    /// </summary>
    void ChangeGrowEnemyTeamPool(string txt)
    {
        try
        {
            if (CheckForm(txt))
            {
                grow_enemy_team_pool.GetComponent<Image>().color = Color.white;
                this.spotedit.spotInfo.grow_enemy_team_pool = txt;
            }
            else
            {
                grow_enemy_team_pool.GetComponent<Image>().color = Color.red;
            }
        }
        catch (Exception) { }
    }
    /// <summary>
    /// Accepts empty text, or comma-separated pairs of integers joined by one dash. "1-3,5-8"
    /// passes. "1-3,5" fails because "5" splits into one part, and "1-3," fails because the
    /// trailing empty item also splits into one part. "-1-3" fails because it splits into three
    /// parts.
    /// </summary>
    bool CheckForm(string text)
    {
        if (text.Length == 0)
            return true;
        string[] strs;
        string[] strs_2;

        strs = text.Split(new char[] { ',' });
        for (int i = 0; i < strs.Length; i++)
        {
            strs_2 = strs[i].Split(new char[] { '-' });
            if (strs_2.Length != 2)
                return false;
            for (int j = 0; j < strs_2.Length; j++)
            {
                try
                {
                    int.Parse(strs_2[j]);
                }
                catch
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Turning random on moves TimeDTA or LimitedSupply to CA and rechecks the stored strings;
    /// empty ones now fail and turn red. Turning it off passes empty strings, which are accepted
    /// and clear both stored values. Init then reloads the type dropdown and the fields.
    /// </summary>
    void ChangeRandomType(bool random)
    {
        this.spotedit.spotInfo.isRandom = random;
        if (random)
        {
            if (this.spotedit.spotInfo.type == SpotType.TimeDTA || this.spotedit.spotInfo.type == SpotType.LimitedSupply)
                this.spotedit.spotInfo.type = SpotType.CA;
            ChangeRandomGet(this.spotedit.spotInfo.random_get);
            ChangeRandomGetProbability(this.spotedit.spotInfo.random_get_probability);
        }
        else
        {
            ChangeRandomGet(string.Empty);
            ChangeRandomGetProbability(string.Empty);
        }
        spotedit.Show();
        Init();
    }

    /// <summary>
    /// Invalid text only turns the field red. DTATimeConfig keeps its last accepted value.
    /// </summary>
    void ChangeActive_cycle(string txt)
    {
        if (CheckActiveCycle(txt))
        {
            active_cycle.GetComponent<Image>().color = Color.white;
            spotedit.spotInfo.DTATimeConfig = txt;
        }
        else
        {
            active_cycle.GetComponent<Image>().color = Color.red;
        }
    }
    /// <summary>
    /// Requires exactly two comma-separated integers, each at least 1. "3,2" passes; "0,2", "3",
    /// "1,2,3" and null fail.
    /// </summary>
    public static bool CheckActiveCycle(string txt)
    {
        if (txt == null || !txt.Contains(","))
            return false;
        string[] strs = txt.Split(new char[] { ',' });
        if (strs.Length != 2)
            return false;
        for (int i = 0; i < strs.Length; i++)
        {
            try
            {
                int num = int.Parse(strs[i]);
                if (num < 1)
                    return false;
            }
            catch
            {
                return false;
            }
        }
        return true;
    }
    void ChangeDurability(string txt)
    {
        if (CheckDurability(txt))
        {
            durability.GetComponent<Image>().color = Color.white;
            spotedit.spotInfo.supplyTime = int.Parse(txt);
        }
        else
        {
            durability.GetComponent<Image>().color = Color.red;
        }
    }
    /// <summary>
    /// Accepts only a positive integer. "0", "-5", empty text and null all fail because either the
    /// parse or the range check rejects them.
    /// </summary>
    public static bool CheckDurability(string txt)
    {
        try
        {
            int num = int.Parse(txt);
            if (num <= 0)
                return false;
            return true;
        }
        catch
        {
            return false;
        }
    }


    void ChangeRandomGet(string txt)
    {
        if (CheckRandomGet(txt))
        {
            random_get.GetComponent<Image>().color = Color.white;
            this.spotedit.spotInfo.random_get = txt;
        }
        else
        {
            random_get.GetComponent<Image>().color = Color.red;
        }
        // The probability check depends on how many entries random_get holds, so it is rerun after
        // every random_get edit.
        ChangeRandomGetProbability(random_get_probability.text);
    }
    bool CheckRandomGet(string text)
    {
        // Empty text is valid only when the spot is not random. This is what lets ChangeRandomType
        // clear the value when random is turned off.
        if (text.Length == 0)
        {
            if (spotedit.spotInfo.isRandom)
                return false;
            else
                return true;
        }
        string[] strs;
        strs = text.Split(new char[] { ',' });
        // Each comma-separated item must parse as an integer. "101,102" passes, while "101," fails
        // on its empty last item.
        for (int i = 0; i < strs.Length; i++)
        {
            try
            {
                int.Parse(strs[i]);
            }
            catch
            {
                return false;
            }
        }
        return true;
    }


    void ChangeRandomGetProbability(string txt)
    {
        if (CheckRandomProbility(txt))
        {
            random_get_probability.GetComponent<Image>().color = Color.white;
            this.spotedit.spotInfo.random_get_probability = txt;
        }
        else
        {
            random_get_probability.GetComponent<Image>().color = Color.red;
        }
    }
    bool CheckRandomProbility(string text)
    {
        if (text.Length == 0)
        {
            if (spotedit.spotInfo.isRandom)
                return false;
            else
                return true;
        }
        // The count is compared with the stored random_get, not the field text, so it uses the
        // last accepted list. With "101,102" stored, "5000,5000" passes and "5000" fails.
        string[] strs = spotedit.spotInfo.random_get.Split(new char[] { ',' });
        string[] strs_2;
        strs_2 = text.Split(new char[] { ',' });
        if (strs_2.Length != strs.Length)
            return false;
        for (int i = 0; i < strs_2.Length; i++)
        {
            try
            {
                int num = int.Parse(strs_2[i]);
                // Each value may be at most 10000; this check sets no lower bound.
                if (num > 10000)
                    return false;
            }
            catch
            {
                return false;
            }
        }
        return true;
    }
}
