using UnityEngine;

public class PingPongBehaviour : MonoBehaviour
{
	/// <summary>初期位置</summary>
	private Vector3 iniPos;
	
	/// <summary>時間のデルタ</summary>
	private float delta = 0.0f;

	/// <summary>移動幅</summary>
	public float range = 0.5f;
	
	/// <summary>移動速度</summary>
	public float speed = 4.0f;


	/// <summary>
	/// 開始処理
	/// </summary>
	void Start()
	{
		iniPos = transform.localPosition;
		delta = 0.0f;
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	void Update()
	{
		// Abs of sine gives a bounce that always stays on or above the start position, rising up
		// to 'range'.
		transform.localPosition = iniPos + Vector3.up * Mathf.Abs( Mathf.Sin(delta * speed) * range );
		delta += Time.deltaTime;
	}
	
	/// <summary>
	/// リセットメソッド
	/// </summary>
	private void ResetCursorAnim()
	{
		delta = 0.0f;
	}
}
