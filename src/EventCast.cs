/*
 * Positions and animates one event cast board, passing size, draw priority and colour through to
 * its EventCastPanel and moving its own transform. Named alignments become local coordinates
 * through the Calc helpers, which scale reference screen pixels by EventDirector.CameraScale, and
 * every placement uses the same fixed depth. Shakes and moves pass ignoretimescale to iTween, so
 * they keep running while the game is paused.
 */
using UnityEngine;


/// <summary>
/// 演出に使う板を管理
/// </summary>
public class EventCast : MonoBehaviour
{
	public enum Alignment
	{
		Zero = 0,
		Center,
		Right,
		Left,
		Mid_Right,
		Mid_Left,
		Outside_Right,
		Outside_Left,
		Bottom,
		Mid_Bottom,
	};

	//---------------------------------------------------
	public EventCastPanel Panel;

	//---------------------------------------------------
	public float Width
	{
		get { return Panel.Width; }
	}
	public float Height
	{
		get { return Panel.Height; }
	}
	public int Priority
	{
		get { return Panel.Priority; }
		set { Panel.Priority = value; }
	}

	/// <summary>
	/// A null texture leaves the panel's current texture, and so its current size, in place.
	/// </summary>
	public void Init(Texture2D texture)
	{
		if (texture != null) Panel.Texture = texture;
	}
	public void Clean()
	{
		Destroy(gameObject);
	}
	//---------------
	public void Shake(float x, float y, float time)
	{
		var amount = new Vector3(x, y, 0.0f);
		iTween.ShakePosition(gameObject, iTween.Hash("amount", amount, "time", time,
													 "ignoretimescale", true));
	}
	//---------------
	public void ColorTo(Color col, float time)
	{
		Panel.ColorTo(col, time);
	}
	//---------------
	public void SetPosition(Alignment x)
	{
		SetPosition(CalcXPosition(x), 0.0f);
	}
	public void SetPosition(Alignment x, Alignment y)
	{
		SetPosition(CalcXPosition(x), CalcYPosition(y));
	}
	public void SetPosition(float x)
	{
		SetPosition(x, 0.0f);
	}
	public void SetPosition(float x, float y)
	{
		transform.localPosition = new Vector3(x, y, CalcDepth());
	}
	//---------------
	public void MoveTo(Alignment x, float duration, iTween.EaseType ease)
	{
		MoveTo(CalcXPosition(x), 0.0f, duration, ease);
	}
	public void MoveTo(Alignment x, Alignment y, float time, iTween.EaseType et)
	{
		MoveTo(CalcXPosition(x), CalcYPosition(y), time, et);
	}
	public void MoveTo(float x, float time, iTween.EaseType et)
	{
		MoveTo(x, 0.0f, time, et);
	}
	public void MoveTo(float x, float y, float time, iTween.EaseType et)
	{
		var position = new Vector3(x, y, CalcDepth());
		iTween.MoveTo(gameObject, iTween.Hash("position", position, "time", time,
											  "ignoretimescale", true, "easetype", et));
	}
	//---------------------------------------------------
	// 位置計算ルール
	//---------------------------------------------------
	protected float CalcXPosition(Alignment x)
	{
		// Alignments with no case here, such as Zero, Bottom and Mid_Bottom, give 0, the
		// horizontal centre.
		float halfX = 0.0f;
		switch (x)
		{
			case Alignment.Left: 		
				// The inner slots split the half-width into thirds: with CameraScale 1, Left gives
				// -2 * 512 / 3, about -341.
				halfX = CalcXPosition(-2);
				break;

			case Alignment.Mid_Left: 	
				halfX = CalcXPosition(-1);
				break;

			case Alignment.Center: 		
				halfX = CalcXPosition(0);
				break;

			case Alignment.Mid_Right: 	
				halfX = CalcXPosition(1);
				break;

			case Alignment.Right: 		
				halfX = CalcXPosition(2);
				break;

			case Alignment.Outside_Right: 
				// Half the screen plus half the board puts the board just off screen: with width
				// 256 and scale 1 its centre sits at 640 and its left edge at 512, the right edge
				// of the screen.
				halfX = (EventDirector.ScreenWidth + Width) * EventDirector.CameraScale * 0.5f;
				break;

			case Alignment.Outside_Left: 
				halfX = (EventDirector.ScreenWidth + Width) * EventDirector.CameraScale * -0.5f;
				break;
		}
		return halfX;
	}
	protected float CalcYPosition(Alignment y)
	{
		float halfY = 0.0f;
		switch (y)
		{
			case Alignment.Bottom: 		
				// With height 256 and scale 1 this gives -512, so the board's top edge meets the
				// bottom of the screen.
				halfY = (EventDirector.ScreenHeight + Height) * EventDirector.CameraScale * -0.5f;
				break;
		
			case Alignment.Mid_Bottom:
				halfY = (EventDirector.ScreenHeight + Height) * EventDirector.CameraScale * -0.25f;
				break;
		}
		return halfY;
	}
	//---------------
	protected float CalcXPosition(int pos)
	{
		return pos * EventDirector.ScreenWidth * 0.5f / 3.0f * EventDirector.CameraScale;
	}
	protected float CalcYPosition(int pos)
	{
		return pos * EventDirector.ScreenHeight * 0.5f / 3.0f * EventDirector.CameraScale;
	}
	protected float CalcDepth()
	{
		return 5.0f;
	}
}
