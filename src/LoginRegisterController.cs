/*
 * Drives a registration panel: an agree/disagree toggle, the agreement text, clearing the inputs,
 * and a 60-second countdown that locks the get-code button after a successful SMS request.
 * restTime is shared by RequestSMSCodeHandle, UpdateTimeCountdown and Init. Init subtracts the
 * seconds elapsed since the timestamp in currentTime, so a running countdown carries on when the
 * panel is reopened.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginRegisterController : MonoBehaviour
{
    #region 公开参数
    public GameObject goRegisterPanel;
    public GameObject goUserAgreement;
    public GameObject buttonDisagree;
    public Button buttonGetCode;

    public TextAsset txtRegister;

    /// <summary>
    /// 服务协议&隐私政策/账号/密码 输入栏
    /// </summary>
    public Text textInputAccount;
    public Text textInputPassword;
    public Text textUserAgreement;
    public Text textRestTime;

    public InputField inputAccount;
    public InputField inputPassword;
    public InputField inputRepeatPassword;
    public InputField inputInputSMSCode;


    #endregion

    private string account
    {
        get { return inputAccount.text; }
        set { inputAccount.text = value; }
    }
    private string password
    {
        get { return inputPassword.text; }
        set { inputPassword.text = value; }
    }

    private string verification
    {
        get { return inputInputSMSCode.text; }
        set { inputInputSMSCode.text = value; }
    }


    public int currentTime;
    private int restTime;
    bool isAgree = true;

    /// <summary>
    /// If a countdown was running, elapsed seconds are taken off before resuming. For example,
    /// restTime 40 with 15 s elapsed becomes 25, and the immediate tick shows 24. If more time
    /// passed than remained, that first tick re-enables the button. currentTime is then cleared.
    /// </summary>
    public void Init(LoginController loginController)
    {
        gameObject.SetActive(true);
        // The disagree button is shown only while the user is in the agreed state.
        buttonDisagree.gameObject.SetActive(isAgree);
        if (restTime != 0)
        {
            int currentTimeStamp = GameData.GetCurrentTimeStamp();
            restTime -= (currentTimeStamp - currentTime);
            UpdateTimeCountdown();
            CommonController.InvokeRepeating(UpdateTimeCountdown, 1f, 1f, this);
            currentTime = 0;
        }
    }
    public void OnClick(string type)
    {
        switch (type)
        {
            case "Disagree":
                isAgree = false;
                buttonDisagree.gameObject.SetActive(isAgree);
                break;
            case "Agree":
                isAgree = true;
                buttonDisagree.gameObject.SetActive(isAgree);
                break;
            case "ShowUserAgreement":
                ShowUserAgreement();
                break;
            case "Return":
                Return();
                break;
        }
    }
    void ShowUserAgreement()
    {
        gameObject.SetActive(true);
        // The agreement text is loaded from resources, and the serialized txtRegister asset is
        // used when that load returns null.
        TextAsset txt = ResManager.GetObjectByPath("ProfilesConfig/UserAgreement", ".txt") as TextAsset;

        if (txt != null)
        {
            textUserAgreement.text = txt.text;
        }
        else
        {
            textUserAgreement.text = txtRegister.text;
        }
    }

    void Return()
    {
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Re-enables the get-code button, empties every input and hides the panel.
    /// </summary>
    private void RegisterSuccessAndLogin()
    {

        IsShowButtonGetCode(true);
        ResetRegisterUI();
        gameObject.SetActive(false);
    }
    void ResetRegisterUI()
    {
        account = string.Empty;
        password = string.Empty;
        inputRepeatPassword.text = string.Empty;
        inputInputSMSCode.text = string.Empty;
    }
    public void RequestSMSCodeHandle(bool isSuccess)
    {
        ConnectionController.CloseConsole();
        if (isSuccess)
        {
            // The first tick runs after one second, so the label starts at 59.
            CommonController.InvokeRepeating(UpdateTimeCountdown, 1f, 1f, this);
            IsShowButtonGetCode(false);
            restTime = 60;
        }
    }

    void UpdateTimeCountdown()
    {
        // The value is decremented before the check, so the label shows 59 down to 1, and reaching
        // 0 restores the button instead of showing "(0)".
        restTime--;
        if (restTime <= 0)
        {
            StopAllCoroutines();
            IsShowButtonGetCode(true);
            return;
        }
        textRestTime.text = "(" + restTime.ToString() + ")";
    }
    /// <summary>
    /// Enabling the button puts localized text back in the countdown label. Disabling it resets
    /// restTime to 60.
    /// </summary>
    void IsShowButtonGetCode(bool IsTrue)
    {
        buttonGetCode.interactable = IsTrue;
        if (IsTrue)
            textRestTime.text = Data.GetLang(36060);
        else
            restTime = 60;
    }
}
