/*
 * Runs the settings menu. Its three buttons each play the decision sound and then open the name
 * input, open the volume window, or fade out and return to the title menu. The SoundManager is
 * looked up once in Start and every use of it is null-checked.
 */
using UnityEngine;
using System.Collections;

public class ConfigMenuTask : MonoBehaviour {
	public UIButton renameButton;
	public UIButton volumeButton;
	public UIButton returnButton;
	public NameInput nameInput;
	public VolumeControl volumeControler;

	public bool isAbleAnimaton;

	//サウンドマネージャの格納用変数
	SoundManager soundManager;

	bool isBusy;

	// フェードアウト時間
	float fadeTime = 0.5f;

	void Start()
	{
		// サウンドマネージャーのコンポーネントを格納させる
		soundManager = (SoundManager)FindObjectOfType(typeof(SoundManager));

		// 画面を黒くしてアニメーション
		FadeManager.Fade(Color.clear, fadeTime);

		// コールバック登録
		renameButton.AddValueChangedDelegate(OnRenameButton);
		volumeButton.AddValueChangedDelegate(OnVolumeButton);
		returnButton.AddValueChangedDelegate(OnReturnButton);
	}

	// 「名前変更」ボタンクリック時のイベント
	void OnRenameButton(IUIObject obj)
	{
		print("RenameButton is pushed");

		// 効果音再生
		if(soundManager)soundManager.DecideSE();

		// 名前入力ウィンドウ起動
		if(nameInput)nameInput.Show(true);
	}

	// 「音量調節」ボタンクリック時のイベント
	void OnVolumeButton(IUIObject obj)
	{
		print("VolumeButton is pushed");

		// 効果音再生
		if(soundManager)soundManager.DecideSE();

		// 音量設定窓起動
		if(volumeControler)volumeControler.Show(true);
	}
	
	// 「戻る」ボタンクリック時のイベント
	void OnReturnButton(IUIObject obj)
	{
		print("ReturnButton is pushed");

		// 効果音再生
		if(soundManager)soundManager.DecideSE();

		// シーンチェンジコルーチン発動
		StartCoroutine(GoNextScene("TitleMenu", fadeTime));
	}

	// シーンチェンジコルーチン
	IEnumerator GoNextScene(string scene, float fadeoutTime)
	{
		// Repeated return presses during the fade start nothing, because only the first call
		// passes this check.
		if (isBusy == false)  {
			isBusy = true;

			// 画面を黒くする
			FadeManager.Fade(Color.black, fadeoutTime);

			// 黒くし終わるのを待ってからシーンチェンジ
			yield return new WaitForSeconds(fadeoutTime);
			Application.LoadLevel(scene);

			isBusy = false;
		}
	}
}
