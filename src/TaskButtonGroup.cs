/*
 * Controls the task button and the drop-down task menu. Enabling the component and TaskChanged
 * events refresh the button's visibility from TaskMgr's current task list. Clicking the button
 * rebuilds one TaskInfoPanel per listed task and plays the menu-down animation, and the close
 * button plays it back up.
 */
using UnityEngine;
using UnityEngine.UI;
using StaticData.Data;
using StaticData;

public class TaskButtonGroup : MonoBehaviour
{
    public GameObject			m_TaskButtonRootObj;
    public Animation			m_ButtonAnim;
    public Animation			m_MenuUpAnimation;
    public GameObject			m_TaskMenu;
    public RectTransform		m_ItemRootTrans;
    public GameObject			m_Closebtn;

    #region
    void Start()
    {
    }

    void OnEnable()
    {
        EventMgr.AddEventHandler("TaskChanged", OnTaskChanged);
        UpdateTaskButton();
    }

    void OnDisable()
    {
        EventMgr.RemoveEventHandler("TaskChanged", OnTaskChanged);
    }

    void Update()
    {
    }

    public void OnTaskChanged(System.Object param)
    {
        UpdateTaskButton();
    }
    public void UpdateTaskButton() {// update the state of TaskButton
        // Each listed task overwrites the button's active state, so the last one decides, and an
        // empty list leaves it unchanged. Reading CurAvailableTaskList also rebuilds that list.
        foreach (Task task in TaskMgr.CurAvailableTaskList) {
            if (task == null) {
                m_TaskButtonRootObj.SetActive(false);
            }
            else if (task.mState == ETaskState.NotAccepted || task.mState == ETaskState.Finished || task.mState == ETaskState.Failed) {
                m_TaskButtonRootObj.SetActive(false);
            }           
            else if (task.mState == ETaskState.CanAccept) {
                m_TaskButtonRootObj.SetActive(true);
            }                    
            else if (task.mState == ETaskState.Accepted) {
                m_TaskButtonRootObj.SetActive(true);
            }                      
            else if (task.mState == ETaskState.WaitingForAward) {
                m_TaskButtonRootObj.SetActive(true);
                // WaitingForAward also plays the waiting animation, which TaskInfoPanel stops
                // after the award is taken.
                m_ButtonAnim.Play("TaskButtonWaitForAward");
            }
        }
    }
    #endregion

    public void OnTaskButtonClicked()
    {
        // Old entries are removed before new ones are built, so the menu matches the current list.
        DeleteTaskMenu();
        UpdateTaskMenuTrans();
        m_Closebtn.SetActive(true);
        m_MenuUpAnimation.Play("TaskMenuDown");
    }
    public void UpdateTaskMenuTrans(){
                int i = 0;
                float itemHeight = 0;
                foreach (Task task in TaskMgr.CurAvailableTaskList) {
                   GameObject obj = GameObject.Instantiate(m_TaskMenu);
                    obj.name = "TaskMenuPrefab" + i;
                    TaskInfoPanel panelComponent = obj.GetComponent<TaskInfoPanel>();
                    panelComponent.Load(task,m_MenuUpAnimation,mRefreshTaskMenu);
                    RectTransform trans = obj.transform as RectTransform;
                    trans.SetParent(m_ItemRootTrans);
                    // All entries are laid out using the first entry's height.
                    if (itemHeight == 0) {
                        itemHeight = trans.rect.height;
                    }
                    trans.localScale = Vector3.one;                
                    // Entry i is centred at -(i + 0.5) times the height, and the root grows to
                    // cover it. With a height of 200, entries sit at -100, -300 and -500, and the
                    // root ends up 600 tall.
                    Vector3 vec = new Vector3(0, -(i + 0.5f) * itemHeight);
                    trans.anchoredPosition3D = vec;
                    m_ItemRootTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, itemHeight * (i + 1));
                    ++i;           
                }
    }
    public void DeleteTaskMenu() {
        foreach (Transform trans in m_ItemRootTrans.transform) {
            Destroy(trans.gameObject);
        }
    }
    public void OnCloseBtn() {
        m_Closebtn.SetActive(false);
        m_MenuUpAnimation.Play("TaskMenuUp");
    }
    public TaskButtonGroup mRefreshTaskMenu;

}
