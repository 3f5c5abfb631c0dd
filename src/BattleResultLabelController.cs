/*
 * Fills one gun's battle result card and animates its experience gain and favor change. UpdateInfo
 * draws the bars, portrait and badges, then repeats UpdateExp, which drains getExp step by step so
 * the shown experience climbs from its pre-battle value to gun.experience and plays level-up
 * effects as thresholds pass. getExp must be set before UpdateInfo runs; ShowtextAddition and
 * ShowFavor reveal the gain texts and play the favor effect afterwards.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BattleResultLabelController : CommonCharacterLabelControler {

    public TweenPosition tweenPostin;           //缩放方式[tweenPostin，tweenfade，null].
    public TweenFade tweenfade;

    public Text textLIFEnow;
    public Text textAMMOnow; 
    public Text textMREnow;

    public int currentLevel;                //当前等级.
    /// <summary>
    /// Drained to zero by UpdateExp; gun.experience minus this value is the experience currently
    /// shown.
    /// </summary>
    public int getExp;                      //得到的经验.
    private int lerpExp;                    //经验增加值.

    public ParticleSystem particleFavorUp;
    public ParticleSystem particleFavorDown;

    public Text textGetExp;
    public Text textNextExp;

    public GameObject objAddition;

    public GameObject objLeader;
    public GameObject objMVP;
    public Text textStaticNext;
    public Image imageLevelUp;

    /// <summary>
    /// Its sign picks the favor up or down effect; ShowFavor divides it by 10000 for the shown
    /// number.
    /// </summary>
    public int favorChange;                 //好感度变化量.

    /// <summary>
    /// 更新武器信息.
    /// </summary>
    public void UpdateInfo()
    {
        #region 默认状态.
        // Drop the portrait from an earlier call so repeated updates don't stack portraits.
        if( picController != null )
        {
            Destroy( picController.gameObject );
            picController = null;
        }

        // No gun means an empty slot: show the empty layout and skip everything else.
        if ( gun == null )
        {
            goNormal.SetActive( false );
            goEmpty.SetActive( true );
            return;
        }
        else
        {
            goNormal.SetActive( true );
            goEmpty.SetActive( false );
            objectStatus.SetActive( true );
        }
        #endregion

        textName.text = gun.info.name;

        #region LIFE.
        textLIFE.text = "/" + gun.maxLife;
        textLIFEnow.text = gun.life + "";
        imageLIFE.fillAmount = ( float )gun.life / ( float )gun.maxLife;
        // Bars above 20 percent get one color and lower bars the other; ammo and MRE use the same
        // rule.
        if( imageLIFE.fillAmount > 0.2 )
            imageLIFE.color = new Color( 0.43137255f, 0.8627451f, 0.78431374f, 0f );
        else
            imageLIFE.color = new Color( 0.8f, 1f, 1f, 0f );
        #endregion

        #region AMMO.
        // Simulation missions show dashes and a full bar instead of real ammo.
        if ( GameData.currentSelectedMissionInfo != null && GameData.currentSelectedMissionInfo.missionType == MissionType.simulation )
        {
            textAMMO.text = "/--";
            textAMMOnow.text = "--";
            imageAMMO.fillAmount = 1f;
        }
        else
        {
            textAMMO.text = "/" + gun.maxAmmo;
            textAMMOnow.text = gun.fakeAmmo + "";
            // Fill is ammo over 5, so 3 ammo fills 0.6 of the bar.
            imageAMMO.fillAmount = gun.ammo / 5f;
        }

        if ( imageAMMO.fillAmount > 0.2 )
            imageAMMO.color = new Color( 0.43137255f, 0.8627451f, 0.78431374f, 0f );
        else
            imageAMMO.color = new Color( 0.8f, 1f, 1f, 0f );
        #endregion

        #region MRE.
        if ( GameData.currentSelectedMissionInfo != null && GameData.currentSelectedMissionInfo.missionType == MissionType.simulation )
        {
            textMRE.text = "/--";
            textMREnow.text = "--";
            imageMRE.fillAmount = 1f;
        }
        else
        {
            textMRE.text = "/" + gun.maxMre;
            textMREnow.text = gun.fakeMre + "";
            imageMRE.fillAmount = gun.mre / 10f;
        }

        if ( imageMRE.fillAmount > 0.2 )
            imageMRE.color = new Color( 0.43137255f, 0.8627451f, 0.78431374f, 0f );
        else
            imageMRE.color = new Color( 0.8f, 1f, 1f, 0f );
        #endregion

        #region 其他.
        picController = CommonController.LoadSmallPic( gun, transformPicMask, new Vector2(), null );
        picController.imagePic.color = new Color( 1, 1, 1, 0 );

        Data.SetTextGunType( gun.info.type, textType );
        // Type values start at 1, so type 1 uses sprite index 0.
        imageType.sprite = arrSpriteType[(int)gun.info.type - 1];

        // Width grows 27 per rank, e.g. rank 3 gives 81 by 28.
        transformRank.sizeDelta = new Vector2( 27 * gun.info.rank, 28 );

        imageNumber.gameObject.SetActive( true );
        // Number 1 hides the badge and 2 to 5 map to sprites 0 to 3; any other value leaves the
        // badge visible with its previous sprite.
        switch( gun.number )
        {
            case 1:
                imageNumber.gameObject.SetActive( false );
                break;
            case 2:
                imageNumber.sprite = arrSpriteNumber[0];
                break;
            case 3:
                imageNumber.sprite = arrSpriteNumber[1];
                break;
            case 4:
                imageNumber.sprite = arrSpriteNumber[2];
                break;
            case 5:
                imageNumber.sprite = arrSpriteNumber[3];
                break;
        }
        #endregion

        #region 升级操作.
        // Start from the level held before this battle's experience was added.
        currentLevel = GameData.ExpToLevel( gun.experience - getExp );
        textLevel.text = currentLevel.ToString();
        
        // Step per tick is the gain over 100, rounded up, so the counter drains in at most about
        // 100 ticks; a gain of 250 gives steps of 3.
        lerpExp = Mathf.CeilToInt(getExp / 100f);

		if( gun != null )
        {
            UpdateExp();
            CommonController.InvokeRepeating( new UnityEngine.Events.UnityAction( UpdateExp ), 5f, 0.01f, this );
 
            #region 特化武器.
            float[] arrNumber = new float[] { 1f, 1.5f, 2f, 2.5f, 3f };
            if( gun.number > 1 )
            {
                // textGetExp still holds the full gain from the first UpdateExp call; it is shown
                // as base times multiplier, e.g. number 3 and 300 exp gives 150×2.
                textGetExp.text = ( Convert.ToInt32( textGetExp.text ) / arrNumber[gun.number - 1] ).ToString( "f0" ) + "<color=#FFBE00FF>×</color>" + ( arrNumber[gun.number - 1] );
            }
            #endregion

            // Gain texts stay hidden until ShowtextAddition turns them on.
            textGetExp.enabled = false;
            textNextExp.enabled = false;
        }
        #endregion

        #region 好感度动画.
        if( showLove ) 
            showLove.gameObject.SetActive( false );
        if( showWedding )
            showWedding.gameObject.SetActive( false );

        // Soul bond takes precedence; the max-favor effect shows only for guns without it.
        if( gun.soulBond )
        {
            ShowWedding( true );
        }
        else if( gun.favor >= gun.currentMaxFavor )
        {
            ShowLove();
        }
        #endregion
    }

    void UpdateExp()
    {
        // At level 100 show the cap, fill the bar orange and stop the repeating calls.
        if ( gun.level == 100 )
        {
            textLevel.text = "100";
            textGetExp.text = "0";
            textNextExp.text = "已达等级上限";
            textNextExp.color = new Color( ColorData.orange.r, ColorData.orange.g, ColorData.orange.b, textNextExp.color.a );

            barExp.fillAmount = 1f;
            barExp.color = new Color( ColorData.orange.r, ColorData.orange.g, ColorData.orange.b, barExp.color.a );
            textStaticNext.gameObject.SetActive( false );

            CommonController.CancelInvoke( this, null );
            return;
        }

        // Experience still missing to reach currentLevel's total; zero or less means the shown
        // experience has crossed into the next level.
        int next = ( GameData.LevelToSumExp( currentLevel ) - ( gun.experience - getExp ) );
        if( next <= 0 )
        {
            currentLevel = GameData.ExpToLevel( gun.experience - getExp );
            next = GameData.LevelToSumExp( currentLevel ) - ( gun.experience - getExp );

            textLevel.text = gun.level + "";

            textLIFE.text = "/" + gun.maxLife;
            textLIFEnow.text = gun.life + "";

            imageLevelUp.color = new Color( 1f, 1f, 1f, 0f );
            imageLevelUp.gameObject.SetActive( true );

            CommonAudioController.PlayUI( AudioUI.UI_LevelUp );
        }

        textGetExp.text = getExp + "";
        textNextExp.text = ( GameData.LevelToSumExp( currentLevel ) - ( gun.experience - getExp ) ).ToString();

        // Bar fill is the progress inside the current level: for example, with a previous-level
        // total of 1000, a span of 500 and 1250 shown, it is 0.5.
        int currentLevelSumExp = GameData.LevelToSumExp( currentLevel - 1 );
        int exp = gun.experience - getExp - currentLevelSumExp;
        int needExp = GameData.CurrentLeveMaxExp( currentLevel );

        float amountComplete = exp / ( (float)needExp );
        barExp.fillAmount = amountComplete;

        // Stop after a tick has drawn the full gain; the check comes before the decrement so the
        // final total is drawn once.
        if( getExp == 0 )
            CommonController.CancelInvoke( this, null );

        getExp -= lerpExp;
        // Clamp so the last step, like 1 minus 3, can't go below zero.
        if( getExp < 0 )
            getExp = 0;
    }

    public void ShowtextAddition()
    {
        objAddition.SetActive( true );
        textGetExp.enabled = true;
        textNextExp.enabled = true;
    }

    public void ShowFavor()
    {
        if ( favorChange > 0 )
        {
            // One particle for the favor gain, plus one each for leader and MVP.
            int particleMax = 1;

            if ( objLeader.activeSelf == true )
                particleMax += 1;
            if ( objMVP.activeSelf == true )
                particleMax += 1;

            particleFavorUp.maxParticles = particleMax;
            if( particleMax == 1 )
                particleFavorUp.transform.parent.GetComponent<ParticleSystem>().playOnAwake = false;

            CommonAudioController.PlayUI( AudioUI.UI_favor_up );
            particleFavorUp.transform.parent.gameObject.SetActive( true );
        }
        else if ( favorChange < 0 )
        {
            CommonAudioController.PlayUI( AudioUI.UI_favor_down );
            particleFavorDown.transform.parent.gameObject.SetActive( true );

            // Integer division drops the remainder, so -25000 shows -2.
            GetComponentInChildren<BattleResultLabelFavorDownTextController>().Play( favorChange / 10000 );
        }
    }
}
