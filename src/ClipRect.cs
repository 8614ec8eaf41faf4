/*
 * ClipRect works out its own screen area and scales it to fractions of the screen size, in the 0
 * to 1 range. It reads that area from a GUITexture if one is present, or else from the
 * SpriteRenderer bounds seen by the main camera. It hands the result to its root ClipObj. Each
 * ClipObj writes the left, right, top and bottom edges into its renderer's material, then passes
 * the same rectangle on to any child that has a ClipObj.
 */
using UnityEngine;

public class ClipObj : MonoBehaviour
{
	void Start()
	{
	}

	public void SetClipScreenRect(Rect rect)
	{
		SpriteRenderer spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
		if (spriteRenderer != null)
		{
			spriteRenderer.material.SetFloat("_ClipLeft", rect.x);
			spriteRenderer.material.SetFloat("_ClipRight", rect.x + rect.width);
			// Screen y grows upward, so the top edge is y + height and the bottom edge is y.
			spriteRenderer.material.SetFloat("_ClipTop", rect.y + rect.height);
			spriteRenderer.material.SetFloat("_ClipBottom", rect.y);
		}
		else
		{
			MeshRenderer meshRenderer = gameObject.GetComponent<MeshRenderer>();
			if (meshRenderer != null)
			{
				meshRenderer.material.SetFloat("_ClipLeft", rect.x);
				meshRenderer.material.SetFloat("_ClipRight", rect.x + rect.width);
				meshRenderer.material.SetFloat("_ClipTop", rect.y + rect.height);
				meshRenderer.material.SetFloat("_ClipBottom", rect.y);
			}
		}
		for (int i = 0; i < gameObject.transform.childCount; i++)
		{
			GameObject child = gameObject.transform.GetChild(i).gameObject;
			ClipObj childClip = child.GetComponent<ClipObj>();
			// A child without a ClipObj is skipped, and so are all of its descendants, because the
			// recursion only continues through ClipObj components.
			if (childClip != null)
			{
				childClip.SetClipScreenRect(rect);
			}
		}
	}
}

public class ClipRect : MonoBehaviour
{
	public ClipObj clipRootObj;
	private bool disableUpdateFromStart = false;

	void Start()
	{
		SpriteRenderer spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
		if (spriteRenderer != null)
		{
			// Alpha 0 hides the marker sprite, but its bounds can still be measured for clipping.
			spriteRenderer.color = new Color(1f, 1f, 1f, 0f);
		}
		if (!disableUpdateFromStart)
		{
			UpdateClipRect();
		}
	}

	void UpdateClipRect()
	{
		// Once set, this makes Start skip its own update if the clip rectangle was already
		// computed before Start ran.
		disableUpdateFromStart = true;
		float screenWidth = Screen.width;
		float screenHeight = Screen.height;
		GUITexture guiTexture = gameObject.GetComponent<GUITexture>();
		if (guiTexture != null)
		{
			Rect rect = guiTexture.GetScreenRect();
			// For example, a rect with x = 100 on a screen 1000 pixels wide gives 0.1.
			Rect screenRect = new Rect(rect.x / screenWidth, rect.y / screenHeight,
																rect.width / screenWidth, rect.height / screenHeight);
			if (clipRootObj != null)
			{
				clipRootObj.SetClipScreenRect(screenRect);
			}
		}
		else
		{
			SpriteRenderer spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
			if (spriteRenderer != null)
			{
				Vector3 screenMax = Camera.main.WorldToScreenPoint(spriteRenderer.bounds.max);
				Vector3 screenMin = Camera.main.WorldToScreenPoint(spriteRenderer.bounds.min);
				Rect screenRect = new Rect();
				screenRect.x = screenMin.x / screenWidth;
				screenRect.y = screenMin.y / screenHeight;
				screenRect.width = (screenMax.x - screenMin.x) / screenWidth;
				screenRect.height = (screenMax.y - screenMin.y) / screenHeight;
				if (clipRootObj != null)
				{
					clipRootObj.SetClipScreenRect(screenRect);
				}
			}
		}
	}
}
