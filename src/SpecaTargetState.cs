/*
 * Tints its actor with a pulsing overlay while a spell card's caster is alive: green if the actor
 * is on the caster's team, red otherwise. Alpha runs from 0.2 to 0.5 and repeats once per second,
 * since |sin(πt)| has a period of 1.
 */
using UnityEngine;

public class SpecaTargetState : MonoBehaviour
{
	/// <summary>
	/// Set by whoever adds this component; a null value removes it on the next Update.
	/// </summary>
	public PartyBehaviour caster = null;
	
	/// <summary>アクターコンポーネント</summary>
	private BattleActor actor = null;
	
	
	/// <summary>
    /// 参照を取得
    /// </summary>
	void Start ()
	{
		actor = GetComponent<BattleActor>();
	}

    /// <summary>
    /// 毎フレーム呼ばれる
    /// </summary>
    void Update()
    {
    	// 術者が死亡したら削除
    	if( caster == null || caster.isDead )
    	{
    		// Destroying the component triggers OnDisable, which clears the overlay.
    		Destroy(this);
    		return;
    	}
		
    	// デフォルトカラー
    	
        Color c = (actor.teamID == caster.teamID) ? Color.green : Color.red;

        // フェード
        c.a = 0.2f + Mathf.Abs( Mathf.Sin( Time.timeSinceLevelLoad * Mathf.PI ) ) * 0.3f;
        
        // Runs every frame, so the colour also follows any team change.
        actor.SetOverlayColor( c );
    }
    
    /// <summary>
    /// カラーを復元
    /// </summary>
    void OnDisable()
    {
    	// Also runs when the component is disabled without being destroyed, clearing the tint.
    	actor.SetOverlayColor( Color.clear );
    }
}
