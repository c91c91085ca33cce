/*
 * Drives the battle HUD each frame from the GameManager's state. Start caches the GameManager and
 * SoundManager and records each gauge's starting local position and scale, and Update needs those
 * values. Each frame Update copies the remaining time into the timer display and makes it pulse in
 * the last ten seconds. It spins YinYan and resizes the two HP gauges, spawning a fragment effect
 * and sound whenever a gauge's width changes. Show slides the top and bottom panels on or off
 * screen, either at once or with an iTween move.
 */
using UnityEngine;

/// <summary>
/// バトルのHUD制御
/// </summary>
public class BattleHUD : MonoBehaviour
{
	/// <summary>トゥイーン時間</summary>
	private const float TWEEN_TIME = 0.5f;
	
	/// <summary>
	/// Upper panel; Show moves it between the origin and INVISIBLE_POSITION.
	/// </summary>
	public GameObject top;
	
	/// <summary>
	/// Lower panel; Show moves it to the negation of the upper panel's target, so both panels leave
	/// in opposite directions.
	/// </summary>
	public GameObject btm;
	
	/// <summary>
	/// ゲージ
	/// </summary>
	public GameObject[] gauge = new GameObject[2];
	
	/// <summary>
	/// タイマー
	/// </summary>
	public NumberDisplay timer;

	/// <summary>
	/// 陰陽玉
	/// </summary>
	public GameObject YinYan;

	/// <summary>
	/// フラグメントエフェクト
	/// </summary>
	public GameObject gaugeFragmentsFx;

	/// <summary>
	/// フラグメントエフェクトSE
	/// </summary>
	public AudioClip fragmentsSE;
	
	
	/// <summary>ゲージ初期位置</summary>
	private Vector3[] defaultPos = new Vector3[2];
	
	/// <summary>ゲージ初期大きさ</summary>
	private Vector3[] defaultScale = new Vector3[2];
	
	
	/// <summary>前回のゲージ幅</summary>
	private float[] lastGaugeWidth = new float[2];
	
	
	
    /// <summary>ゲーム制御コンポーネント</summary>
    private GameManager gameManager = null;
    
	/// <summary>サウンド制御</summary>
	private SoundManager soundManager = null;
	
	/// <summary>画面外の上部位置</summary>
	private static readonly Vector3 INVISIBLE_POSITION = new Vector3( 0.0F, 160.0F, 0.0F );
	
	/// <summary>エフェクトのオフセット</summary>
	private static readonly Vector3 FX_OFFSET = new Vector3( 0.0F, 0.0F, -10.0F );

	
	/// <summary>
	/// 表示設定
	/// </summary>
	public void Show( bool showing, bool immediately )
	{
		// 即時
		if( immediately )
		{
            // Instant path: when hidden, top goes to (0, 160, 0) and btm to (0, -160, 0).
            top.transform.position = showing ? Vector3.zero : INVISIBLE_POSITION;
            btm.transform.position = showing ? Vector3.zero : -INVISIBLE_POSITION;
		}
		else
		{
			// One target vector is shared, and btm is sent to its negation.
			Vector3 pos = showing ? Vector3.zero : INVISIBLE_POSITION;
			
			// 上下
			iTween.MoveTo(top, iTween.Hash(
				"position", pos,
				"easetype", iTween.EaseType.easeOutQuad,
				"time", TWEEN_TIME,
				"ignoretimescale", true
				));

			// Both tweens ignore time scale, so the panels still slide while the game is paused.
			iTween.MoveTo(btm, iTween.Hash(
				"position", -pos,
				"easetype", iTween.EaseType.easeOutQuad,
				"time", TWEEN_TIME,
				"ignoretimescale", true
				));
		}
	}
	
	void Start()
	{
		gameManager = FindObjectOfType(typeof(GameManager)) as GameManager;
		soundManager = FindObjectOfType(typeof(SoundManager)) as SoundManager;
		
		// Index i is the team index later passed to GetTeamHPRatio.
		for( int i = 0; i < 2; ++i )
		{
			defaultPos[i] = gauge[i].transform.localPosition;
			defaultScale[i] = gauge[i].transform.localScale;
			
			// Seeding with the full width means a gauge at ratio 1 on the first frame spawns no
			// effect.
			lastGaugeWidth[i] = defaultScale[i].x;
		}
	}
	
	void Update()
	{
		// If Start found no GameManager, the HUD stays frozen.
		if( gameManager == null ) { return; }

        // Writing only on change makes the pulse below fire once per new value, not every frame.
        if( timer.Value != gameManager.timeRemain )
		{
			timer.Value = gameManager.timeRemain;

			// 残り10秒になったらアニメーション
			if( gameManager.timeRemain <= 10 )
			{
				// ScaleFrom starts large and settles back: 0.9 + (20 - t) * 0.02 gives 1.1 at t =
				// 10 and 1.3 at t = 0.
				iTween.ScaleFrom(
					timer.gameObject,
					iTween.Hash(
						"scale", Vector3.one * (0.9f + (20 - gameManager.timeRemain) * 0.02f),
						"easetype", iTween.EaseType.easeOutQuad,
						"time", 0.75f
						)
					);
			}
		}

		// 指定時間まで回転させる
		if( gameManager.timeRemain > 0 )
		{
			// Degrees per second: 10 above ten seconds left, then 20 at t = 10, 70 at t = 5, 110
			// at t = 1.
			float speed = (gameManager.timeRemain <= 10) ? (120 - gameManager.timeRemain * 10) : 10;
			YinYan.transform.Rotate( Vector3.back, speed * Time.deltaTime );
		}

		for( int i = 0; i < 2; ++i )
		{
			// ゲージを伸縮する
			float gaugeRatio = gameManager.GetTeamHPRatio(i);
			// For example, a default x scale of 4 at ratio 0.25 gives width 1.
			float width = defaultScale[i].x * gaugeRatio;
			// The following offset is half the lost width, 1.5 in that example, so the bar keeps
			// its local +x edge fixed while the -x end moves.
			gauge[i].transform.localScale = new Vector3( width, defaultScale[i].y, defaultScale[i].z );
			
			// 中央から両サイドに伸縮する
			gauge[i].transform.localPosition = defaultPos[i] + Vector3.right * ((1.0f - gameManager.GetTeamHPRatio(i)) * defaultScale[i].x / 2);
			
			// 見た目はねじれていないが、3Dから見るとテクスチャがねじれているので補正する
			gauge[i].renderer.material.mainTextureScale = new Vector2( gaugeRatio, 1.0f );
			// Showing only the last gaugeRatio part of the texture (u from 0.75 to 1 at ratio
			// 0.25) crops it instead of squashing it.
			gauge[i].renderer.material.mainTextureOffset = new Vector2( 1.0f - gaugeRatio, 0.0f );

			// ゲージ幅が変わったらエフェクトを出す
			if( lastGaugeWidth[i] != width )
			{
				// This is an exact float comparison, so any change in HP ratio triggers the
				// effect.
				lastGaugeWidth[i] = width;
				
				// エフェクトを生成
				Vector3 pos = gauge[i].transform.position + FX_OFFSET;
				// Moves the spawn point half the new width toward -x, near the moving end of the
				// bar.
				pos.x -= width / 2.0f;
				// Yaw is -90 for gauge 0 and +90 for gauge 1, so the two teams' effects face
				// opposite ways.
				Instantiate(gaugeFragmentsFx, pos, Quaternion.Euler( 0, -90 + 180 * i, 0 ) );
				
				soundManager.PlaySE(fragmentsSE);
			}
		}

	}
}
