/*
 * Shows a centered IMGUI window asking for a player name when none is saved, and stores the
 * entered name. Awake can read a font description to learn which character codes the font can
 * draw. Each GUI pass replaces any other character in the field with '?'. Ok accepts only a name
 * that is neither empty nor the initial placeholder, saves it through SaveData and hides the
 * window and mask.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System.Collections.Generic;


public class NameInput : MonoBehaviour  {
    public string title = "プレイヤー名を入力してください";
    public string stringToEdit = "名前";
    public bool   isAskingName = true;
    public UnityEngine.Font font;
    public TextAsset fontInfo;
    public int MaxInputNum = 6;
    public UIButton mask;

    private string defaultString;
    private Rect windowRect;
    private List<int> fontIDList = new List<int>();

    private int windowWidth = 256;
    private int rowHeight = 40;

    void Awake()
    {
        // Keeps the inspector's placeholder before Start replaces stringToEdit, so the Ok check
        // can reject it.
        this.defaultString = stringToEdit;

        if (this.fontInfo != null)
        {
            this.ParseFont(fontInfo);
        }

        int w = windowWidth;
        int h = rowHeight * 3;
        // Centers a 256 x 120 window; on a 1024 x 768 screen its corner is at (384, 324).
        this.windowRect = new Rect((Screen.width - w) / 2, (Screen.height - h) / 2, w, h);
    }

    void Start()
    {
        string name = SaveData.GetPlayerName();

        this.stringToEdit = name ?? string.Empty;
        // The window opens only when the saved name is null or empty.
        this.Show(name == null || name == string.Empty);
    }

    public void Show(bool flag)
    {
        this.isAskingName = flag;
        // The mask is shown exactly while the name is being asked for.
        this.mask.Hide(!flag);
    }

    /// <summary>
    /// Collects the number from each line starting with "char id=N" into fontIDList and ignores
    /// other lines.
    /// </summary>
    private void ParseFont(TextAsset ta)
    {
        string[] items = ta.text.Split('\n');
        Regex re = new Regex("^char\\s+id=([0-9]+)");
        foreach (var line in items)
        {
            Match m = re.Match(line);
            if (m.Success)
            {
                int val = 0;
                if (int.TryParse(m.Groups[1].Value, out val))
                {
                    this.fontIDList.Add(val);
                }
            }
        }
    }

    /// <summary>
    /// Maps every character whose code is not in fontIDList to '?', keeping the length unchanged.
    /// </summary>
    private string CheckString(string src)
    {
        List<char> liststr = new List<char>();
        char unknown = '?';

        for(int i = 0; i < src.Length; ++i)
        {
            char src_ch = src[i];
            if (this.fontIDList.Contains(src_ch))
            {
                liststr.Add(src_ch);
            }
            else
            {
                liststr.Add(unknown);
            }
        }
        return new string(liststr.ToArray());
    }

    void OnGUI()
    {
        if (isAskingName)
        {
            GUI.skin.textField.font = font;
            GUI.skin.textField.fontSize = 20;
            GUI.Window(0, this.windowRect, this.DoMyWindow, this.title);
        }
    }

    private void DoMyWindow( int windowID )
    {
        int w = windowWidth;
        int h = rowHeight;

        int txt_w = w - 20;
        int btn_w = 100;

        // Rects are relative to the window. The field is 236 wide at (10, 40), and the 100-wide
        // button sits centered at (78, 80); both are 30 high.
        Rect txtRect = new Rect((w - txt_w)/2, h, txt_w, h - 10);
        Rect okRect = new Rect((w - btn_w) / 2, h*2, btn_w, h-10);

        // MaxInputNum caps the field length, then CheckString filters the text on every GUI pass.
        this.stringToEdit = GUI.TextField(txtRect, this.stringToEdit, this.MaxInputNum);
        this.stringToEdit = CheckString(this.stringToEdit);
        if (GUI.Button(okRect, "Ok"))
        {
            if (!stringToEdit.Equals(string.Empty) && !stringToEdit.Equals(defaultString))
            {
                print("Got a click");
                isAskingName = false;

                SaveData.SetPlayerName(this.stringToEdit);
                SaveData.Save();

                this.mask.Hide(!isAskingName);
            }
            else
            {
                print("invalid name");
            }
        }
    }

}
