using UnityEngine;

public abstract class GameControllerBase : MonoBehaviour
{
	/// <summary>
			/// パーティーの人数
			/// </summary>
	public const int PARTY_SIZE = 3;

    /// <summary>現在のパーティーオブジェクト</summary>
    public PartyBehaviour currentParty
    {
        get
        {
            // Index 1 is the default, so the middle party of three is selected at start.
            return parties[currentIndex];
        }
    }

    /// <summary>制御しているパーティ</summary>
    public PartyBehaviour[] parties = new PartyBehaviour[PARTY_SIZE];
	
    /// <summary>現在の操作対象のインデックス</summary>
    protected int currentIndex = 1;




    /// <summary>
    /// ゲーム終了通知
    /// </summary>
    /// <param name="finishState">
    /// A <see cref="GameManager.FinishState"/>
    /// </param>
    private void GameOver( GameManager.FinishState finishState )
    {
        // Disabling stops Update on the derived controllers once the game ends.
        enabled = false;
    }
    
}
