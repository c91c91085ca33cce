/*
 * Moves the enemy parties. Each one starts after a random 1–2 second delay, then acts again every
 * 1–5 seconds. A living party acts only when its leader has no MoveState and it isn't taunted. It
 * follows the player party with the same number while team 0 has more HP than team 1. Otherwise it
 * moves to a random point in a box whose centre and size depend on the chapter, team 1's HP ratio
 * and the time left.
 */
using UnityEngine;

/// <summary>
/// 敵の各キャラクター処理をする
/// </summary>
public class EnemyController : GameControllerBase
{
	/// <summary>移動範囲X</summary>
	private const float MOVE_RANGE = 7.0F;
	
	/// <summary>ゲーム制御スクリプト</summary>
	private GameManager gameManager = null;
	
	/// <summary>
	/// May be null; then the chapter narrowing is skipped.
	/// </summary>
	private BattleConfig battleConfig;
	
	/// <summary>動き出しウェイトタイマー</summary>
	private float[] waitTimer = new float[ PARTY_SIZE ];

    void Start()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        battleConfig = FindObjectOfType(typeof(BattleConfig)) as BattleConfig;

        // リーダーで制御するが、タイミング・リズム感がないのでウェイトを入れて少し遅延させる
        for( int i = 0; i < PARTY_SIZE; ++i )
        {
			waitTimer[i] = Random.Range(1.0F, 2.0F);
        }
    }

	void Update()
	{
		// 移動範囲は外でも内でも
		Vector2 moveRange = new Vector2( 8.0F, MOVE_RANGE );
		// Chapters 0 and 1 shrink the z half-range from 7 to 2.
		if( battleConfig != null && battleConfig.SelectedChapter < 2 )
		{
			moveRange.y = 2.0F;
		}

		// 移動中心位置はどのステージでも中央寄りにしておく
		Vector2 moveCenter = new Vector2( -10.0F, 2.0F );
		// Below 30% HP the box is x 16..20, z -1..3, whatever the chapter.
		if( gameManager.GetTeamHPRatio(1) < 0.3F )
		{
			moveRange.x = 2.0F;
			moveRange.y = 2.0F;
			moveCenter.x = 18.0F;
			moveCenter.y = 1.0F;
		}
		else if( gameManager.timeRemain <= 100 )
		{
			// With 100 or fewer seconds left, x spans -18..-10 and z keeps the chapter-based
			// range.
			moveRange.x = 4.0F;
			moveCenter.x = -14.0F;
		}

        for( int i = 0; i < PARTY_SIZE; ++i )
        {
            if( parties[i].isDead ) { continue; }

			// 隊長がもう動いていたら動かさない
			if( parties[i].leader.GetComponent<BattleActor.MoveState>() == null )
			{
				// The timer counts down only while the leader is idle.
				if( waitTimer[i] <= 0.0F )
				{
					BuffEffect buff = parties[i].GetComponent<BuffEffect>();
					if( buff != null )
					{
						if( buff.type == BuffEffect.Type.Taunted )
						{
							// Skipping before the timer is reset leaves it at zero or below, so a
							// taunted party tries again every frame.
							continue;
						}
					}
					                                  
					waitTimer[i] = Random.Range(1.0F, 5.0F);
				
					// Enemy index i is paired with the player object named "Party i+1".
					PartyBehaviour playerParty = GameObject.Find("Party " + (i + 1)).GetComponent<PartyBehaviour>();
					if( !playerParty.isDead && gameManager.GetTeamHP(0) > gameManager.GetTeamHP(1) )
					{
						parties[i].Follow(playerParty);
					}
					else
					{
						// The point lies on y = 0, offset from moveCenter by up to ±moveRange on x
						// and z.
						parties[i].MoveTo(
							new Vector3(Random.Range(-moveRange.x, moveRange.x) + moveCenter.x, 0, Random.Range(-moveRange.y, moveRange.y) + moveCenter.y)
							);
					}
				}
				else
				{
					waitTimer[i] -= Time.deltaTime;
				}
		    }
        }
	}
}
