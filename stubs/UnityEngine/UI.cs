// Plain stand-in for Unity's UI (Canvas, UnityEngine.UI): holds state (text, sprite, colour, value, options), draws nothing.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

	public class Canvas : Behaviour
	{
		public RenderMode renderMode;
		public Camera worldCamera;
		public int sortingOrder;
		public string sortingLayerName = "Default";
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;
		/// <summary>
		/// A plain field that stays null until it is set, where Unity's property falls back to the
		/// default UI material.
		/// </summary>
		public Material material;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
	}

	public class MaskableGraphic : Graphic
	{
	}

	public class Text : MaskableGraphic
	{
		public string text = "";
		public int fontSize = 14;
		public TextAnchor alignment;
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
		public Sprite sprite;
		public Type type;
		public float alphaHitTestMinimumThreshold;
		Sprite mOverrideSprite;
		public Sprite overrideSprite { get { return mOverrideSprite != null ? mOverrideSprite : sprite; } set { mOverrideSprite = value; } }
		/// <summary>
		/// Uses the sprite's pixel rect unscaled, while Unity divides by the sprite's pixels per
		/// unit over the canvas's reference pixels per unit, which gives the same size when both
		/// are 100.
		/// </summary>
		public void SetNativeSize() { RectTransform rt = rectTransform; Sprite s = overrideSprite; if (rt != null && s != null) rt.sizeDelta = s.rect.size; }
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }
		public float minValue = 0f;
		public float maxValue = 1f;
		public bool wholeNumbers;
		float mValue;
		public SliderEvent onValueChanged = new SliderEvent();
		public float value { get { return wholeNumbers ? Mathf.Round(mValue) : mValue; } set { Set(value, true); } }
		public void SetValueWithoutNotify(float input) { Set(input, false); }
		void Set(float input, bool sendCallback)
		{
			float v = Mathf.Clamp(input, Mathf.Min(minValue, maxValue), Mathf.Max(minValue, maxValue));
			if (wholeNumbers) v = Mathf.Round(v);
			if (mValue == v) return;
			mValue = v;
			if (sendCallback) onValueChanged.Invoke(v);
		}
	}

	public class InputField : Selectable
	{
		public class OnChangeEvent : UnityEvent<string> { }
		static InputField sFocused;
		public int characterLimit;
		public Text textComponent;
		public Graphic placeholder;
		string mText = "";
		public OnChangeEvent onValueChanged = new OnChangeEvent();
		public string text
		{
			get { return mText; }
			set
			{
				string v = value ?? "";
				if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
				if (mText == v) return;
				mText = v;
				if (textComponent != null) textComponent.text = v;
				onValueChanged.Invoke(v);
			}
		}
		// The one field that has keyboard focus (as the EventSystem's selection).
		public bool isFocused { get { return sFocused == this && isActiveAndEnabled; } }
		/// <summary>
		/// Focus moves only when another field calls this and nothing here clears it, unlike Unity,
		/// where selecting something else takes focus away.
		/// </summary>
		public void ActivateInputField() { sFocused = this; }
	}

	public class Dropdown : Selectable
	{
		public class OptionData
		{
			public string text;
			public Sprite image;
			public OptionData() { }
			public OptionData(string text) { this.text = text; }
			public OptionData(Sprite image) { this.image = image; }
			public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
		}
		public class DropdownEvent : UnityEvent<int> { }

		public Text captionText;
		public Image captionImage;
		public List<OptionData> options = new List<OptionData>();
		int mValue;
		public DropdownEvent onValueChanged = new DropdownEvent();
		public int value
		{
			get { return mValue; }
			set
			{
				int v = Mathf.Clamp(value, 0, options.Count - 1);
				if (v < 0) v = 0;
				if (mValue == v) return;
				mValue = v;
				RefreshShownValue();
				onValueChanged.Invoke(v);
			}
		}
		public void SetValueWithoutNotify(int input) { mValue = Mathf.Max(0, Mathf.Clamp(input, 0, options.Count - 1)); RefreshShownValue(); }
		public void RefreshShownValue()
		{
			OptionData d = mValue < options.Count ? options[mValue] : null;
			if (captionText != null) captionText.text = d != null && d.text != null ? d.text : "";
			if (captionImage != null) captionImage.sprite = d != null ? d.image : null;
		}
		public void AddOptions(List<OptionData> list) { options.AddRange(list); RefreshShownValue(); }
		public void AddOptions(List<string> list) { foreach (string s in list) options.Add(new OptionData(s)); RefreshShownValue(); }
		public void AddOptions(List<Sprite> list) { foreach (Sprite s in list) options.Add(new OptionData(s)); RefreshShownValue(); }
		public void ClearOptions() { options.Clear(); mValue = 0; RefreshShownValue(); }
	}
}
