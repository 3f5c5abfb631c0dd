/*
 * Builds and runs a 3x3 formation editor for one team. Init creates nine tiles, each with its own
 * HUD, and places every team gun's spine on the tile matching its stored position. Tiles report
 * clicks and drops back through the singleton Instance: SelectCharacter highlights the tiles a
 * gun's grid effects reach, and ExchangeCharacter swaps guns and spines between two tiles. After
 * each change, UpdateData copies every tile's position into its gun as a temporary position and
 * recomputes the point totals. OK commits those temporary positions and sends them to the server,
 * while Cancel reverts them; the main canvas stays disabled until either path closes the screen.
 */
using System.Collections.Generic;
using System.Text;

using UnityEngine;
using UnityEngine.UI;

using GF.Battle;

using LitJson;


public class FormationSettingController : _tBaseUIInstanceDynamic<FormationSettingController>
{
    public Text textTotalPoint;
    public Text textBasePoint;
    public Text textAddPoint;
    public Text textNightPoint;

    public List<FormationTileController> listTile = new List<FormationTileController>();

    public TilePrefabController tilePrefabController;

    /// <summary>
    /// Backing field for the selection. ExchangeCharacter clears it directly, which skips the
    /// setter and so leaves all animations as they are.
    /// </summary>
    private FormationTileController currentSelectedTile;
    public FormationTileController CurrentSelectedTile
    {
        get { return this.currentSelectedTile; }
        // Every other tile's spine is set to loop "wait" and the new tile's spine to loop
        // "attack". The value's spine is read after the loop, so the setter expects a non-null
        // tile.
        set
        {
            this.currentSelectedTile = value;

            List<FormationTileController> list =
                listTile.FindAll((FormationTileController t) => { return t != this.currentSelectedTile; });

            foreach (FormationTileController tile in list)
            {
                if (tile.spine != null)
                {
                    tile.spine.state.SetAnimation(0, "wait", true);
                }
            }

            if (this.currentSelectedTile.spine != null)
            {
                this.currentSelectedTile.spine.state.SetAnimation(0, "attack", true);
            }
        }
    }

    public ExButton btnReturn { get { return this.uiHolder.GetUIElement<ExButton>("TileCanvas/Right/Button取消"); } }

    protected override void InitUIElements()
    {
        this.btnReturn.AddOnClickBack(this.OnClickCancel, AudioUI.UI_cancel);
    }

    public Canvas canvasTile;
    public Canvas canvasHud;

    /// <summary>
    /// width * height gives the nine tiles built in Init. Other methods hardcode 9, and Init's
    /// position wrap uses 10, so these values must stay at 3.
    /// </summary>
    private readonly int width = 3;
    private readonly int height = 3;

    public int teamId;
    /// <summary>
    /// Init sets these to the same values as the m_ copies below. InitCallbackHandler reads only
    /// the m_ copies.
    /// </summary>
    private SubGunType subGunType;
    private int m_teamId;
    private SubGunType m_subGunType;
    public Transform tileHolder;
    public Transform hudHolder;
    public GameObject prefabTile;
    public GameObject prefabHUD;

    /// <summary>
    /// Swaps the gun and spine of two tiles. Each spine is reparented without keeping its world
    /// transform, then AlignSpine resets its local offset. Clearing the selection and calling
    /// UpdateData makes each gun's temporary position match its new tile. During a guide step, the
    /// guide advances once and the flag is cleared.
    /// </summary>
    public void ExchangeCharacter(FormationTileController from, FormationTileController to)
    {
        Gun gun = from.gun;
        from.gun = to.gun;
        to.gun = gun;

        // Holds from's spine before the swap overwrites it.
        SkeletonAnimation spine = from.spine;

        if (from.spine != null)
        {
            from.spine.transform.SetParent(to.transform, false);
        }

        if (to.spine != null)
        {
            to.spine.transform.SetParent(from.transform, false);
        }

        from.spine = to.spine;
        to.spine = spine;

        from.AlignSpine();
        to.AlignSpine();

        this.currentSelectedTile = null;

        this.UpdateData();

        to.ShowRightTopSmallTile();
        from.ShowRightTopSmallTile();

        this.goRightDescriptionBackground.SetActive(false);

        if (this.isGuide)
        {
            this.isGuide = false;
            GuideManagerController.Instance.OnClickTargetButton();
        }
    }

    public Text textTeam;
    public GameObject goRightDescriptionBackground;
    public Text goRightSkillDescription;
    public bool isGuide;

    public void Init(int teamId, SubGunType gunType = SubGunType.None)
    {
        this.canvasTile.worldCamera = Camera.main;
        this.canvasHud.worldCamera = Camera.main;

        this.teamId = teamId;

        subGunType = gunType;
        m_teamId = teamId;
        m_subGunType = gunType;

        // The label is two language strings placed around the team number, cast to ChineseNumber.
        this.textTeam.text = Data.GetLang(1003) + ((ChineseNumber)this.teamId) + Data.GetLang(1004);
        // The team label is hidden in the Simultor mode.
        textTeam.gameObject.SetActive(gunType != SubGunType.Simultor);

        // The main canvas stays off while this screen is open. OnClickCancel and a successful
        // RequestSetPositionHandle turn it back on.
        CommonController.MainCanvas.GetComponent<Canvas>().enabled = false;

        for (int i = 0; i < this.width * this.height; i++)
        {
            FormationTileController tile = GameObject.Instantiate(this.prefabTile).GetComponent<FormationTileController>();
            // Tiles get ids 1 to 9 in creation order, so listTile[i] has id i + 1 and is also the
            // i-th child of tileHolder.
            tile.pos = new GridPos(i + 1, GridPos.GridType.grid3x3);
            tile.transform.SetParent(this.tileHolder, false);
            tile.name = tile.pos.ToString();
            this.listTile.Add(tile);

            FormationTileHUDController hud = GameObject.Instantiate(this.prefabHUD).GetComponent<FormationTileHUDController>();
            hud.transform.SetParent(this.hudHolder, false);
            tile.effectedHud = hud;
            hud.parentController = tile;
        }

        // The TileCanvas sorting order is copied to each spine's MeshRenderer so the spines draw
        // on that canvas layer.
        int order = this.transform.Find("TileCanvas").GetComponent<Canvas>().sortingOrder;

        List<Gun> list = GameData.listGun.FindAll(delegate (Gun g) { return ((ExGun)g).GetTeamId(subGunType) == teamId; });

        foreach (Gun gun in list)
        {
            int posId = ((ExGun)gun).GetPos(subGunType).ToId();

            FormationTileController tile = this.listTile.Find(delegate (FormationTileController t) { return t.pos.ToId() == posId; });

            // If the stored tile is taken, the next id is tried, wrapping 9 to 1. For example, if
            // 9 is occupied, 10 wraps to 1. The loop relies on a free tile existing.
            while (tile.gun != null)
            {
                posId++;
                posId = posId == 10 ? 1 : posId;

                tile = this.listTile.Find(delegate (FormationTileController t) { return t.pos.ToId() == posId; });
            }

            GameObject go = CommonController.GetSpinePrefab(gun.info.code, gun.currentSkinId);
            SkeletonAnimation spine = GameObject.Instantiate(go).GetComponent<SkeletonAnimation>();
            spine.state.SetAnimation(0, "wait", true);
            spine.transform.SetParent(tile.transform);

            // This offset matches the one in FormationTileController.AlignSpine, which puts spines
            // back here after drags and swaps.
            spine.transform.localPosition = new Vector3(0, -120, -100);
            spine.transform.localScale = new Vector3(100, 100, 1);
            spine.transform.localScale = new Vector3(150, 150);

            spine.GetComponent<MeshRenderer>().sortingOrder = order;

            tile.spine = spine;
            tile.gun = gun;

            tile.ShowRightTopSmallTile();
        }

        this.goRightDescriptionBackground.SetActive(false);

        this.UpdateData();
    }

    /// <summary>
    /// Re-runs Init with the stored team and type fields, which Init records each time it is
    /// called.
    /// </summary>
    public void InitCallbackHandler()
    {
        this.Init(m_teamId, m_subGunType);
    }

    /// <summary>
    /// The setter sets the animations, then UpdateData resets every tile. For an empty tile only
    /// the description panel is hidden. For a gun, each listEffectGridPos offset is mapped from the
    /// tile's position. A result of (-1,-1) lies off the board and is skipped; any other target
    /// tile turns yellow and shows the effect on its HUD.
    /// </summary>
    public void SelectCharacter(FormationTileController tile)
    {
        this.CurrentSelectedTile = tile;
        
        // This must run before the highlighting, because it calls Reset on every tile and HUD,
        // which would wipe the highlights.
        this.UpdateData();

        if (tile.gun == null)
        {
            this.goRightDescriptionBackground.SetActive(false);
            return;
        }

        this.goRightDescriptionBackground.SetActive(true);
        this.tilePrefabController.Init(tile.gun.info);
        this.goRightSkillDescription.text = tile.gun.info.GetEffectGridDescription(tile.gun.GetEffectGridNumberAddition());

        tile.imageCurrentSelected.color = Color.white;

        foreach (GridPos listPos in tile.gun.info.listEffectGridPos)
        {
            GridPos gridPos = GridPos.GetEffectedGrid(tile.pos, listPos);

            if (gridPos == new GridPos(-1, -1, GridPos.GridType.grid3x3))
            {
                continue;
            }

            FormationTileController effectTile = listTile.Find(delegate (FormationTileController t) { return t.pos == gridPos; });

            effectTile.UpdateEffect(tile.gun);
        }

        this.tilePrefabController.Init(tile.gun.info);
    }

    /// <summary>
    /// The first pass records the on-screen layout as each gun's temporary position. The second
    /// pass clears highlights; a HUD Reset also redraws current buffs. The last pass sums three
    /// GetPoint variants over the team's guns. The added value is total minus base, so 1200 and
    /// 1000 show 200.
    /// </summary>
    public void UpdateData()
    {
        foreach (FormationTileController tile in this.listTile)
        {
            if (tile.gun != null)
            {
                ((ExGun)tile.gun).SetTmpPos(tile.pos, subGunType);
            }
        }

        foreach (FormationTileController tile in this.listTile)
        {
            tile.Reset();
            tile.effectedHud.Reset();
        }

        int totalPoint = 0;
        int basePoint = 0;
        int nightPoint = 0;

        foreach (Gun gun in GameData.listGun.FindAll(delegate (Gun g) { return ((ExGun)g).GetTeamId(subGunType) == teamId; }))
        {
            totalPoint += gun.GetPoint(true, false, false, subGunType);
            basePoint += gun.GetPoint(true, true, false, subGunType);
            nightPoint += gun.GetPoint(true, false, true, subGunType);
        }

        this.textTotalPoint.text = totalPoint.ToString();
        this.textBasePoint.text = basePoint.ToString();
        this.textAddPoint.text = (totalPoint - basePoint).ToString();
        this.textNightPoint.text = nightPoint.ToString();
    }

    /// <summary>
    /// Each gun's temporary position is reset to its stored GetPos, which drops the unconfirmed
    /// layout. The screen is then destroyed and the main canvas restored. Outside the simulator,
    /// the formation screen's layer 2 is brought to the top.
    /// </summary>
    public void OnClickCancel()
    {
        for (int i = 0; i < 9; i++)
        {
            if (this.listTile[i].gun != null)
            {
                ((ExGun)this.listTile[i].gun).SetTmpPos(((ExGun)this.listTile[i].gun).GetPos(subGunType), subGunType);
            }
        }
        
        Utility.Destroy(this.gameObject);

        CommonController.MainCanvas.GetComponent<Canvas>().enabled = true;

        if(!UISimulatorFormation.isExist)
        {
            FormationController.Instance.SetTopLayer(2);
        }
    }

    /// <summary>
    /// This does not close the screen; RequestSetPositionHandle destroys it once the server
    /// accepts.
    /// </summary>
    public void OnClickOK()
    {
        this.RequestSetPosition(UISimulatorFormation.isExist);

        if (!UISimulatorFormation.isExist)
        {
            FormationController.Instance.SetTopLayer(2);
        }
    }

    /// <summary>
    /// In both modes, temporary positions are first written into the stored positions locally,
    /// before the request is sent. Each position is taken from the tile's sibling index + 1 through
    /// map9to25. Because tiles are created in id order and are not reordered here, that value
    /// equals the tile's id.
    /// </summary>
    void RequestSetPosition(bool isSimulator)
    {
        StringBuilder sb = new StringBuilder();
        JsonWriter jw = new JsonWriter(sb);

        if (isSimulator)
        {
            // The simulator body is
            // {"team_change":{"1":{"gun_with_user_id":"<id>","position":p},...}}, with keys
            // counting from 1 over occupied tiles only.
            jw.WriteObjectStart();
            jw.WritePropertyName("team_change");
            jw.WriteObjectStart();
            int index = 0;

            for (int i = 0; i < 9; i++)
            {
                if (this.listTile[i].gun != null)
                {
                    ((ExGun)this.listTile[i].gun).SetPos(((ExGun)this.listTile[i].gun).GetTmpPos(subGunType), subGunType);
                }
            }

            for (int i = 0; i < 9; i++)
            {
                if (this.listTile[i].gun != null)
                {
                    index++;
                    jw.WritePropertyName(index.ToString());
                    jw.WriteObjectStart();
                    jw.WritePropertyName("gun_with_user_id");
                    jw.Write(this.listTile[i].gun.id.ToString());
                    jw.WritePropertyName("position");
                    jw.Write(GridPos.map9to25[this.listTile[i].transform.GetSiblingIndex() + 1]);
                    jw.WriteObjectEnd();
                }
            }

            jw.WriteObjectEnd();
            jw.WriteObjectEnd();

            ConnectionController.CreateConnection(
                RequestUrls.CoinTeamChanged,
                Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.开始编队_32),
                sb,
                this.RequestSetPositionHandle);

            return;
        }

        for (int i = 0; i < 9; i++)
        {
            if (this.listTile[i].gun != null)
            {
                ((ExGun)this.listTile[i].gun).SetPos(((ExGun)this.listTile[i].gun).GetTmpPos(subGunType), subGunType);
            }
        }

        // The normal body is a flat object mapping each gun id string to its converted position.
        jw.WriteObjectStart();

        for (int i = 0; i < 9; i++)
        {
            if (this.listTile[i].gun != null)
            {
                jw.WritePropertyName(this.listTile[i].gun.id.ToString());
                jw.Write(GridPos.map9to25[this.listTile[i].transform.GetSiblingIndex() + 1]);
            }
        }

        jw.WriteObjectEnd();

        ConnectionController.CreateConnection(
            RequestUrls.SetPosition,
            Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.请求变阵中_33),
            sb,
            this.RequestSetPositionHandle);
    }

    /// <summary>
    /// Only when CheckONE passes is the screen closed, the main canvas re-enabled and the total
    /// refreshed on whichever formation screen exists. Otherwise the editor stays open.
    /// </summary>
    private void RequestSetPositionHandle(WWW www)
    {
        if (ConnectionController.CheckONE(www.text))
        {
            Utility.Destroy(this.gameObject);
            CommonController.MainCanvas.GetComponent<Canvas>().enabled = true;

            if (UISimulatorFormation.isExist)
            {
                UISimulatorFormation.Instance.UpdateTotalPoint();
            }
            else
            {
                FormationController.Instance.UpdateTotalPoint();
            }
        }
    }
}
