/*
 * Sizes a quad to its texture's pixel size times EventDirector.CameraScale and offsets it
 * vertically inside its parent cast. Priority sets both the depth inside the cast and a _SubColor
 * tint: white for 0, grey for any other value. Resize recomputes the offset before calling
 * UpdatePosition, and UpdatePosition keeps the current priority depth.
 */
using UnityEngine;


/// <summary>
/// 演出に使う板
/// </summary>
public class EventCastPanel : MonoBehaviour
{
	public Texture2D texture;

	private float width;
	private float height;
	private float offsetY;
	protected int priority;

	private static Color ActiveColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	private static Color NonactiveColor = new Color(0.75f, 0.75f, 0.75f, 1.0f);

	//---------------------------------------------------
	public Texture2D Texture
	{
		set
		{
			texture = value;
			Resize();
		}
	}
	public float Width
	{
		get { return width; }
	}
	public float Height
	{
		get { return height; }
	}
	public int Priority
	{
		get { return priority; }
		set
		{
			// Assigning the current value does nothing, so the tint is only written once the
			// priority first changes.
			if (priority != value)
			{	// 値が変わったら、更新する
				priority = value;
				UpdatePosition();
				renderer.material.SetColor(
					"_SubColor", priority == 0 ? ActiveColor : NonactiveColor);
			}
		}
	}

	//---------------------------------------------------
	private void Start()
	{
		if (texture != null)
		{	// イベント画像が設定されていたらResize
			Resize();
		}
	}
	public void ColorTo(Color col, float time)
	{
		if (time <= 0.0f)
		{
			renderer.material.color = col;
		}
		else
		{
			iTween.ColorTo(gameObject, iTween.Hash("color", col, "time", time, "ignoretimescale", true));
		}
	}

	//---------------------------------------------------
	public void Resize()
	{	// テクスチャサイズを元に大きさを設定する
		renderer.material.mainTexture = texture;
		width = texture.width;
		height = texture.height;
		// For example, a 768-pixel-tall texture at scale 1 gives an offset of 70, which raises the
		// board by the letterbox height.
		offsetY = ((height - EventDirector.ScreenHeight) / 2 + EventDirector.LetterBoxHeight) * EventDirector.CameraScale;
		UpdatePosition();
		float scaleX = width * EventDirector.CameraScale;
		float scaleY = height * EventDirector.CameraScale;
		transform.localScale = new Vector3(scaleX, scaleY, 1.0f);
	}
	private void UpdatePosition()
	{
		transform.localPosition = new Vector3(0, offsetY, priority * 0.1f);
	}
}
