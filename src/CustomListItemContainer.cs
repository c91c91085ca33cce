/*
 * Forwards every pointer input straight to the registered input delegate instead of the base
 * container's handling, so the owner can dispatch input itself even to inactive list items.
 */
using UnityEngine;

// リスト処理のコンテナクラス
// アクティブでないオブジェクトにはinput処理入らないので、
// 自力でOnInput中でのコールバックディスパッチを行う
public class CustomListItemContainer : UIListItemContainer
{
	public override void OnInput(POINTER_INFO ptr)
	{
		// リスト内のオブジェクトに入力を渡す
		if (inputDelegate != null){
			inputDelegate(ref ptr);
		}
	}
}
