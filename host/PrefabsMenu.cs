// The menu's prefab: TaskButtonGroup.m_TaskMenu, one task's row in the task menu (TaskInfoPanel).
using UnityEngine;
using UnityEngine.UI;

public static partial class Prefabs
{
	/// <summary>
	/// Only the factory is registered here. The lambda runs on the first Resources load of
	/// "Menu/TaskMenu", and every object it makes starts with no parent, so the row stays a root
	/// object until something places it.
	/// </summary>
	static void RegisterMenu()
	{
		// Pages are named as TaskStep rows name them ("Normal", "InviteCode"); the invite page takes over the OK
		// button of its row. The buttons call the row's panel (Instantiate points them at the clone's).
		Resources.RegisterPrefab("Menu/TaskMenu", () => {
			// The row is 600 by 220 pixels, and its own Image has raycastTarget off, so a press on
			// an empty part of the row does not stop at it.
			GameObject row = Kit.Ui("TaskMenu", null, 0, 0, 600, 220);
			row.AddComponent<Image>().raycastTarget = false;
			TaskInfoPanel panel = row.AddComponent<TaskInfoPanel>();

			// Both sub-pages are 560 by 100 at the same spot, (0, 40), and both start inactive;
			// nothing here activates either one.
			TaskInfoSubPage normal = Kit.Ui("NormalPage", row.transform, 0, 40, 560, 100).AddComponent<TaskInfoSubPage>();
			normal.m_TaskText = Kit.Label("TaskText", normal.transform, 0, 0);
			normal.gameObject.SetActive(false);

			GameObject invite = Kit.Ui("InviteCodePage", row.transform, 0, 40, 560, 100);
			TaskInfoSubPage invitePage = invite.AddComponent<TaskInfoSubPage>();
			invitePage.m_TaskText = Kit.Label("TaskText", invite.transform, 0, 30);
			TaskInputInviteCode code = invite.AddComponent<TaskInputInviteCode>();
			code.m_TaskInfoPanel = panel;
			// The field is built on a Panel that takes the pointer, so a press on it can reach the
			// InputField; Player's type command writes into whichever field is focused.
			code.m_CodeInputField = Kit.Panel("CodeInput", invite.transform, 0, -15, 300, 40, true).gameObject.AddComponent<InputField>();
			code.m_CodeInputField.textComponent = Kit.Label("Text", code.m_CodeInputField.transform, 0, 0);
			code.m_InvalideCodeTip = Kit.Label("InvalidCodeTip", invite.transform, 0, -50, "Invalid invite code").gameObject;
			invite.SetActive(false);

			panel.m_SubInfoPanels = new TaskInfoPanel.SubInfoPanelDeclaration[] {
				new TaskInfoPanel.SubInfoPanelDeclaration { m_Name = "Normal", m_Object = normal.gameObject },
				new TaskInfoPanel.SubInfoPanelDeclaration { m_Name = "InviteCode", m_Object = invite },
			};
			// All four buttons sit on y -80 at 100 by 50 (RowButton). OK and take-award share x
			// 220, so they overlap.
			panel.m_OkButton = RowButton("OkBtn", row.transform, 220, panel.OnOkBtn);
			panel.m_TakeAwardButton = RowButton("TakeAwardBtn", row.transform, 220, panel.OnTakeAwardBtn);
			panel.m_NextButton = RowButton("NextBtn", row.transform, 100, panel.OnNextBtn);
			panel.m_PreviousButton = RowButton("PreviousBtn", row.transform, -20, panel.OnPreviousBtn);
			panel.m_LeftTimeBgObj = Kit.Panel("LeftTimeBg", row.transform, -200, -80, 160, 40).gameObject;
			panel.m_LeftTimeText = Kit.Label("LeftTime", panel.m_LeftTimeBgObj.transform, 0, 0);
			panel.m_ProgressTextBg = Kit.Panel("ProgressBg", row.transform, 200, 80, 160, 40).gameObject;
			panel.m_ProgressText = Kit.Label("Progress", panel.m_ProgressTextBg.transform, 0, 0);
			return row;
		});
	}

	/// <summary>
	/// The listener is added at run time, not as a persistent call, so Player.Call, which matches
	/// only persistent onClick targets, does not find these buttons; a test has to click their
	/// coordinates.
	/// </summary>
	static GameObject RowButton(string name, Transform row, float x, UnityEngine.Events.UnityAction action)
	{
		Button b = Kit.Button(name, row, x, -80, 100, 50);
		b.onClick.AddListener(action);
		return b.gameObject;
	}
}
