/*
 * Makes a cursor pulse by setting the material's _TintColor alpha along a sine wave around
 * baseAlpha. The RGB values are read from the material in Start and kept.
 */
using UnityEngine;

public class CursorBehaviour : MonoBehaviour
{
	/// <summary>ベースカラー</summary>
	internal Color baseColor = new Color( 0.3f, 0.3f, 1.0f, 1.0f );
	
	/// <summary>ベースα</summary>
	public float baseAlpha = 0.35f;
	
	/// <summary>α変動値</summary>
	public float range = 0.15f;
	
	/// <summary>α変動速度</summary>
	public float speed = 3.0f;
	
	/// <summary>時間のデルタ</summary>
	private float delta = 0.0f;
	
	/// <summary>カラー変数名</summary>
	private const string COLOR_NAME = "_TintColor";

	void Start()
	{
		baseColor = renderer.material.GetColor(COLOR_NAME);
	}

	void Update()
	{
		// With the defaults, alpha swings from 0.2 to 0.5, with a period of about 2.1 seconds (2π
		// / 3).
		baseColor.a = baseAlpha + Mathf.Sin( delta * speed ) * range;
		renderer.material.SetColor( COLOR_NAME, baseColor );
	
		delta += Time.deltaTime;
	}
	
	/// <summary>
	/// リセットメソッド
	/// </summary>
	private void ResetCursorAnim()
	{
		// Restarts the wave at its midpoint, baseAlpha.
		delta = 0.0f;
	}
	
}
