/*
 * Sets up the pre-level screen. It places the map's background prefab under m_SceneBg, fills in
 * the fish, star total and level number, and reports the level start. One second after the state
 * is entered, it hands over to the Game state.
 */
using UnityEngine;
using UnityEngine.UI;

public class GS_Ready : LogicStateBase
{
    public SpriteRenderer m_SceneBg;
    public Text m_TotalStarText;

    public Text m_LevelNumber;
	// Use this for initialization
	void Start () 
    {
        GameObject prefab = H.GetResource(GameLogic.sLevelData.mMapName, "SceneBg") as GameObject;
        GameObject go = Object.Instantiate(prefab);
        go.transform.parent = m_SceneBg.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;

        m_SceneBg.GetComponent<SceneBg>().InitFishes();


        m_TotalStarText.text = GlobalData.StarCount.ToString();
		string _lvNum = GlobalData.sCurLevel.ToString();
		// Pads the level number to three digits: 7 becomes 007, 42 becomes 042, and 123 stays as
		// is.
		if(GlobalData.sCurLevel < 10){
			_lvNum = "00" + _lvNum;
		}else if (GlobalData.sCurLevel < 100) {
			_lvNum = "0" + _lvNum;
		}
		m_LevelNumber.text = _lvNum;

		UmengMgr.StartLevel ("Level_"+GlobalData.sCurLevel);
    }

    // Update is called once per frame
    void Update () 
    {
	
    }


    public override void OnStateEnter(string param)
    {
        Invoke("SwitchToGameState", 1.0f);
    }


    public override void OnStateExit(string param)
    {
    }



    public void SwitchToGameState()
    {
        mStateMachine.ChangeState("Game", string.Empty);
    }
}
