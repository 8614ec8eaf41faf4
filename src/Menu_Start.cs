/*
 * Start-menu state: shows the serial number, shows or hides its UI root along with the component's
 * enabled state, and closes the ad banner on enable.
 */
using UnityEngine;
using StaticData;
using UnityEngine.UI;

public class Menu_Start : LogicStateBase
{
    public GameObject m_UIRoot;
    public Text m_SerialNumber;

    void Start()
    {
        m_SerialNumber.text = GlobalData.sSerialNumber;
    }

    void Update()
    {
    }

    void OnEnable()
    {
        if (m_UIRoot != null) {
            m_UIRoot.SetActive(true);
        }

        AdManager.CloseBanner();
    }

    void OnDisable()
    {
        if (m_UIRoot != null) {
            m_UIRoot.SetActive(false);
        }
    }

    /// <summary>
    /// Buttons fade to the Level state, open the leaderboard or show the quit prompt.
    /// </summary>
    public void OnStartBtn()
    {
        ScreenSwitchBlackout.Show(1.5f, () => {
            mStateMachine.ChangeState("Level", string.Empty);
        });
    }

    public override void OnStateEnter(string param)
    {
    }

    public override void OnStateExit(string param)
    {
    }

    public void OnClickGameCenterBtn()
    {
        GameCenterMgr.ShowLeaderBoardUI();
    }

    public void OnQuitBtn()
    {
        IAPManager.ShowQuit();
    }
}
