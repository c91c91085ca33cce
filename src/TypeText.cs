/*
 * Reveals a string one character at a time on a SpriteText, adding a character each time the
 * accumulated time passes speed seconds. SetText restarts the reveal and Flush completes it.
 * Update pushes the text to the SpriteText only on frames where characters were added.
 */
using UnityEngine;


/// <summary>
/// タイプ式でテキスト表示する
/// </summary>
public class TypeText : MonoBehaviour
{
	public SpriteText spriteText;
	public LocalTime localTime;

	string displayText;
	string text;
	float baseSize;
	int index;
	float time;
	float scale					= 1.0f;
	bool isFinished				= true;

	public float speed			= 0.05f;


	void Awake()
	{
		if (spriteText == null)
		{
			spriteText = GetComponent<SpriteText>();
		}
		baseSize = spriteText.characterSize;
		// Types on real time, so subtitles keep going while the game is paused.
		localTime = new LocalTime();
	}
	void Update()
	{
		var dirty = false;	// 表示テキストが更新されたかどうかを調べる
		time += (localTime == null) ? Time.deltaTime : localTime.deltaTime;	// 表示更新の時間を管理する

		// Leftover time carries over, so a long frame reveals several characters at once, and with
		// speed 0 the whole text appears in one frame.
		while (!isFinished && time > speed)
		{	// speed秒ごとに、1文字ずつ表示に追加していく
			dirty = true;
			displayText += text[index];
			index += 1;
			if (index >= text.Length)
			{	// 全て表示が完了したら終了
				isFinished = true;
				break;
			}
			time -= speed;
		}

		// 表示テキストの更新が発生したらApplyを呼ぶ
		if (dirty) Apply();
	}
	protected int CountText(string str)
	{	// 表示時間から表示速度を逆算するためにテキスト文字列数を返す
		return str.Length;
	}
	public void SetText(string str, float time)
	{
		if (time > 0.0f)
		{
			int count = CountText(str);
			SetText(str);
			// Spreads the given duration over the characters: 2 seconds for 40 characters gives
			// 0.05 seconds each, and empty text divides by 1.
			Speed = time / Mathf.Max(count, 1);
		}
		else
		{
			SetText(str);
			Flush();
		}
	}
	public void SetText(string str)
	{
		text = str;
		displayText = string.Empty;
		index = 0;
		time = 0.0f;
		// An empty string counts as already finished, so Update never indexes into it.
		isFinished = text.Length == 0;
		Apply();
	}

	void Apply()
	{	// 実際に、テキスト表示を更新する
		if (spriteText == null) return;
		spriteText.Text = displayText;
	}

	public void Flush()
	{
		if (isFinished) return;
		isFinished = true;
		displayText = text;
		spriteText.Text = displayText;
		Apply();
	}

	public string Text { get { return text; } set { SetText(value); } }
	public Color Color { set { spriteText.SetColor(value); } }
	public float Scale
	{
		get { return scale; }
		set
		{
			scale = value;
			// Scale always multiplies the character size captured in Awake, so repeated changes do
			// not compound.
			spriteText.SetCharacterSize(baseSize * scale);
		}
	}
	public float Speed { get { return speed; } set { speed = Mathf.Max(value, 0.0f); } }
	public bool IsFinished { get { return isFinished; } }
}
