/*
 * Shows a centred immediate-mode window with BGM and SE sliders bound directly to the SoundManager
 * volumes, so the values change while the sliders are dragged. Show toggles both the window and
 * the mask button. Ok hides both and writes the two volumes to SaveData, while Reset hands off to
 * SoundManager. The window is drawn on each OnGUI pass only while isAskingName is true.
 */
using UnityEngine;

public class VolumeControl : MonoBehaviour {
	public string title = "音量設定";
	public Font font;
	public UIButton mask;

	public bool isAskingName = true;

	Rect windowRect;
	int windowWidth = 256;
	int rowHeight = 40;

	//サウンドマネージャの格納用変数
	SoundManager soundManager;

	#region Unity Functions

	void Awake()
	{
		int width = windowWidth;
		int height = rowHeight*4;
		// Centred once, using the screen size at Awake, and four rows high; on a 1920 by 1080
		// screen this gives x 832, y 460, 256 wide and 160 high.
		windowRect = new Rect((Screen.width - width)/2, (Screen.height - height)/2, width, height);
	}

	void Start()
	{
		// サウンドマネージャーのコンポーネントを格納させる
		soundManager = (SoundManager)FindObjectOfType(typeof(SoundManager));

		Show(false);	// 最初は無効
	}
	
	#endregion

	//----------------------------------------------

	#region Public Functions

	public void Show(bool flag)
	{
		isAskingName = flag;
		mask.Hide(!flag);
	}

	#endregion

	//----------------------------------------------

	#region Callback Functions

	void OnGUI() {
		if (isAskingName){
			GUI.skin.label.fixedWidth = 30.0f;
			GUI.Window(0, windowRect, DoMyWindow, title);
		}
	}

	#endregion

	//----------------------------------------------

	#region Private Functions

	void DoMyWindow(int windowID) {
		int c = windowWidth;
		int r = rowHeight;

		int lw = c - 20;
		int bw = 100;
		// Both buttons are 100 by 30 and centred at x 78 in the 256-wide window, with Reset at y
		// 80 and Ok at y 120; the slider area is 236 wide and starts at x 10, y 40.
		Rect resetRect = new Rect((c - bw)/2, r*2, bw, r-10);
		Rect okRect = new Rect((c - bw)/2, r*3, bw, r-10);

		GUILayout.BeginArea(new Rect((c - lw)/2, r, lw, r*2));
		{
			GUILayout.BeginHorizontal();
			{
				GUILayout.Label("BGM");
				soundManager.volumeBGM = GUILayout.HorizontalSlider(soundManager.volumeBGM, 0f, 1f);
			}
			GUILayout.EndHorizontal();

			GUILayout.BeginHorizontal();
			{
				GUILayout.Label("SE");
				soundManager.volumeSE = GUILayout.HorizontalSlider(soundManager.volumeSE, 0f, 1f);
			}
			GUILayout.EndHorizontal();
		}
		GUILayout.EndArea();

		// データのリセットボタン
		if (GUI.Button(resetRect, "Reset")) {
			soundManager.ResetPrefs();
		}

		// 音量設定をきりあげるボタン
		if (GUI.Button(okRect, "Ok")) {
			isAskingName = false;
			SaveData.SetVolumeBGM(soundManager.volumeBGM);
			SaveData.SetVolumeSE(soundManager.volumeSE);
			SaveData.Save();
			mask.Hide(!isAskingName);
		}
	}

	#endregion

	//----------------------------------------------
}
