/*
 * Checks an invite code for the task panel's OK button, registering its handler only while
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class TaskInputInviteCode : MonoBehaviour
{
    public InputField			m_CodeInputField;
    public TaskInfoPanel		m_TaskInfoPanel;
    public GameObject			m_InvalideCodeTip;
    
    void OnEnable()
    {
        m_TaskInfoPanel.m_TaskInfoPageOkButtonHandler = new TaskInfoPanel.TaskInfoPageOkButtonHandler(OnTaskInfoPanelOkBtn);
        m_InvalideCodeTip.SetActive(false);
    }

    void OnDisable()
    {
        m_TaskInfoPanel.m_TaskInfoPageOkButtonHandler = null;
    }

    public bool OnTaskInfoPanelOkBtn() {
        string inputStr = m_CodeInputField.text;
        // A code is accepted if it differs from GlobalData.sSerialNumber and passes
        // SerialNumber.Check. Either way the handler returns false, so the panel stays open.
        if (inputStr.CompareTo(GlobalData.sSerialNumber)!= 0 && SerialNumber.Check(inputStr)) {
            TaskMgr.OnEvent("InviteCodeChekedOk", string.Empty);
            return false;
        }
        m_InvalideCodeTip.SetActive(true);
        return false;
    }
}
