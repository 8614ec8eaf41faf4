/*
 * Displays one task inside the task menu. TaskButtonGroup creates the panel, then Load hands it
 * the task, the menu animation and the group. LoadTaskInfo hides every widget and then shows the
 * sub-page and buttons that fit the task's state and current step. The panel reloads on
 * TaskChanged, updates the time-left label every frame while the task is accepted, and routes
 * button clicks to step paging, award collection or closing; a sub-page may register an OK handler
 * that decides whether the panel closes.
 */
using UnityEngine;
using UnityEngine.UI;
using StaticData;

public class TaskInfoPanel : MonoBehaviour
{
    [System.Serializable]
    public class SubInfoPanelDeclaration {
        public string		m_Name;
        public GameObject	m_Object;
    }
    
    public SubInfoPanelDeclaration[]			m_SubInfoPanels;
    public GameObject							m_OkButton;
    
    private Task								mSingleTask = null;
    private Animation							mMenuUpAnimation;
    
    public Text									m_LeftTimeText;
    public Text									m_ProgressText;
    public GameObject							m_ProgressTextBg;
    public GameObject							m_LeftTimeBgObj;


    public GameObject							m_NextButton;
    public GameObject							m_PreviousButton;
    public GameObject							m_TakeAwardButton;

    #region Unity functions
    /// <summary>
    /// Instantiating the prefab runs OnEnable before Load sets the task, so this later Start call
    /// is what first fills the panel.
    /// </summary>
    void Start()
    {
        LoadTaskInfo();
    }
    
    void OnEnable()
    {
        LoadTaskInfo();
        EventMgr.AddEventHandler("TaskChanged", OnTaskChanged);
    }
    void OnDisable()
    {
        EventMgr.RemoveEventHandler("TaskChanged", OnTaskChanged);
    }

    void Update()
    {
        if (mSingleTask == null) {
            return;
        }
        if (mSingleTask.mState == ETaskState.Accepted) {
            UpdateTaskLeftTimeText();
        }
    }

    public void OnTaskChanged(System.Object param)
    {
        LoadTaskInfo();

    }
    void LoadTaskInfo() {
        foreach ( var subInfoPanel in m_SubInfoPanels ) {
           subInfoPanel.m_Object.SetActive(false);
        }
        m_OkButton.SetActive(false);
        m_NextButton.SetActive(false);
        m_PreviousButton.SetActive(false);
        m_TakeAwardButton.SetActive(false);
        m_LeftTimeBgObj.SetActive(false);
        m_ProgressText.gameObject.SetActive(false);
        m_ProgressTextBg.SetActive(false);
        Task task = mSingleTask;
        if (task == null) {
            return;
        }
        StaticData.Data.TaskStepData taskStepData = task.GetCurStepData();
        if (taskStepData != null) {
            // Only the first sub-panel whose name equals the step's page name is shown; if none
            // matches, none is shown.
            foreach (SubInfoPanelDeclaration subInfoPanel in m_SubInfoPanels) {
                if (subInfoPanel.m_Name == taskStepData.mPageName) {
                    subInfoPanel.m_Object.SetActive(true);
                    TaskInfoSubPage subInfoPage = subInfoPanel.m_Object.GetComponent<TaskInfoSubPage>();
                    subInfoPage.SetText(StringMgr.Get(taskStepData.mDispText));
                    break;
                }
            }
        }

        // CanAccept shows no buttons beyond the sub-page.
        if (task.mState == ETaskState.CanAccept) {
        }
        else if (task.mState == ETaskState.Accepted) {
            m_LeftTimeBgObj.SetActive(true);
            m_ProgressText.gameObject.SetActive(true);
            m_ProgressTextBg.SetActive(true);
            UpdateTaskProgressText();
            // A one-step task gets an OK button and progress text; a multi-step task gets paging
            // buttons instead, with Previous disabled on the first step.
            if (task.IsOnlyOneStep()) {
                m_OkButton.SetActive(true);
            }
            else {
                m_NextButton.SetActive(true);
                m_PreviousButton.SetActive(true);
                m_ProgressText.gameObject.SetActive(false);
                m_ProgressTextBg.SetActive(false);
                if (task.HasPreviousStep()) {
                    m_PreviousButton.GetComponent<Button>().interactable = true;
                } else {
                    m_PreviousButton.GetComponent<Button>().interactable = false;
                }
            }
        }
        else if (task.mState == ETaskState.WaitingForAward) {
            m_TakeAwardButton.SetActive(true);
        } else {
            m_OkButton.SetActive(true);
        }
    }
    public void Load(Task task,Animation menuUpAnimation, TaskButtonGroup buttonGroup) {
        mSingleTask = task;
        mMenuUpAnimation = menuUpAnimation;
        mTaskButtonGroup = buttonGroup;
    }
    #endregion

    #region UI Event Callbacks
    TaskButtonGroup mTaskButtonGroup;
    public void OnOkBtn()
    {
        Task task = mSingleTask;
        if (task == null) {
            gameObject.SetActive(false);
            return;
        }
        // For an accepted task, a registered handler decides, and the panel hides only when it
        // returns true. Without a handler, the menu rolls up and the group's close button is
        // hidden.
        if (task.mState == ETaskState.Accepted) {
            if (m_TaskInfoPageOkButtonHandler != null){
				if (m_TaskInfoPageOkButtonHandler()) {
					gameObject.SetActive(false);
				}
            }else{
            mMenuUpAnimation.Play("TaskMenuUp");
                mTaskButtonGroup.m_Closebtn.SetActive(false);}
        } else {
           gameObject.SetActive(false);
        }
    }
    #endregion
    void UpdateTaskProgressText() {
        if (m_ProgressText.gameObject.activeInHierarchy == false) {
            return;
        }
        Task task = mSingleTask;
        if (task == null) {
            return;
        }
        try {
            // Only the level progress type is shown, as passed levels over the target parsed from
            // the finish parameter, such as 3/10; a parse failure hides the progress widgets. The
            // text is refreshed only when the panel reloads.
            if (task.mTaskProgressType == "level") {
                int targetLevel = int.Parse(task.mTaskFinishEventParam);
                m_ProgressText.text = GlobalData.sCurPassedLevel + "/" + targetLevel;
            }
        } catch (System.Exception e) {
            Debug.LogError(e.ToString());
            m_ProgressText.gameObject.SetActive(false);
            m_ProgressTextBg.SetActive(false);
        }
    }

    void UpdateTaskLeftTimeText() {
        if (m_LeftTimeText.gameObject.activeInHierarchy == false) {
            return;
        }
        Task task = mSingleTask;
        if (task == null) {
            m_LeftTimeBgObj.gameObject.SetActive(false);
            return;
        }
        if (task.mLeftTime < 0) {
            m_LeftTimeBgObj.gameObject.SetActive(false);
        }
        // The remaining time is truncated to whole seconds.
        long leftSeconds = (long)task.mLeftTime;
        // Over one day, whole days are shown rounded up: 90000 seconds gives (90000 + 86399) /
        // 86400 = 2. Exactly 86400 seconds uses the time string instead.
        if (leftSeconds > 24 * 60 * 60) { 
            long days = (leftSeconds + 24 * 60 * 60 - 1) / (24 * 60 *60);
            m_LeftTimeText.text = days.ToString() + (StringMgr.IsChinese? "天":"Day(s)");
        }
        else {
            string leftTimeStr = H.GetTimeString((int)leftSeconds);
            m_LeftTimeText.text = leftTimeStr;    
        }
    }

    public void OnNextBtn()
    {
        Task task = mSingleTask;
        if (task != null) {
            if (task.HasNextStep()) {
                task.ForwardCurStep();
                LoadTaskInfo();
            } else {
                OnOkBtn();
            }
        }
    }

    public void OnPreviousBtn()
    {
        Task task = mSingleTask;
        if (task != null) {
            if (task.HasPreviousStep()) {
                task.BackwardCurStep();
                LoadTaskInfo();
            }
        }
    }

    public void OnTakeAwardBtn()
    {
        Task task = mSingleTask;
        if (task != null) {
            if (task.mState == ETaskState.WaitingForAward) {
                task.GetTaskAward();
                // Collecting the award stops the button's waiting animation; the menu is rebuilt
                // in every case so its entries follow the new task list.
                mTaskButtonGroup.m_ButtonAnim.Stop();


            }
        }
        mTaskButtonGroup.DeleteTaskMenu();
        mTaskButtonGroup.UpdateTaskMenuTrans();
    }

    public void OnCloseBtn() {
        gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Returning true lets OnOkBtn hide the panel for an accepted task.
    /// </summary>
    public delegate bool TaskInfoPageOkButtonHandler();
    public TaskInfoPageOkButtonHandler m_TaskInfoPageOkButtonHandler = null;
}
