/*
 * Shows one shared text-input panel, reached through a static instance set in Awake and cleared in
 * OnDestroy. Show sets the prompt, clears and focuses the field, and stores the callbacks. Return,
 * Escape or the button handlers pass the field text to the matching callback and then hide the
 * panel. Static calls do nothing while no instance exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class EditorInput:MonoBehaviour
{
    public GameObject m_InputPanel;
    public InputField m_InputField;
    public Text m_Tip;

    private InputCallback mOkCallBack;
    private InputCallback mCancelCallBack;

    private static EditorInput mInstance = null;

    // Use this for initialization
    void Awake()
    {
        mInstance = this;
    }

    void OnDestroy()
    {
        mInstance = null;
    }

    void Start()
    {
        m_InputPanel.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // Key checks run only while the panel is shown.
        if (!mInstance.m_InputPanel.activeInHierarchy) return;
        if (Input.GetKeyUp(KeyCode.Return))
        {
            OnOkBtn();
        }
        else if(Input.GetKeyUp(KeyCode.Escape))
        {
            OnCancelBtn();
        }
    }

    public static void Show(string tip, InputCallback okCallback, InputCallback cancelCallback = null)
    {
        if (mInstance == null) return;
        mInstance.m_InputPanel.SetActive(true);
        mInstance.m_InputField.text = string.Empty;
        mInstance.m_InputField.ActivateInputField();
        mInstance.m_Tip.text = tip;
        // Each Show replaces both callbacks, so a cancel callback left out becomes null rather
        // than keeping the previous one.
        mInstance.mOkCallBack = okCallback;
        mInstance.mCancelCallBack = cancelCallback;
    }

    public static void Hide()
    {
        if (mInstance == null) return;
        mInstance.m_InputPanel.SetActive(false);
    }

    public static bool IsVisible()
    {
        if (mInstance == null) return false;
        return mInstance.m_InputPanel.activeInHierarchy;
    }

    public void OnOkBtn()
    {
        if (mOkCallBack != null)
        {
            mOkCallBack(m_InputField.text);
        }
        // Hide runs after the callback, so a callback that calls Show again has its panel hidden
        // at once.
        Hide();
    }

    public void OnCancelBtn()
    {
        if (mCancelCallBack != null)
        {
            mCancelCallBack(m_InputField.text);
        }
        Hide();
    }

    public void OnEndInput()
    {
        // Confirms only if Enter or keypad Enter went down this frame, so ending the edit by
        // clicking elsewhere does not confirm.
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
        {
            OnOkBtn();
        }
    }
}
