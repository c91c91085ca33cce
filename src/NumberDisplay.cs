/*
 * Draws an integer as a mesh of one quad per character, using digit cells from a sprite texture.
 * The Value setter rebuilds only on change. UpdateMesh counts the characters, grows the mesh when
 * more are needed, and places quads right to left from the least significant digit. It then maps
 * each quad's UVs to a digit cell or a sign cell, and gives unused quads zero UVs.
 */
using UnityEngine;
using System;

/// 数値表示のためのクラス
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class NumberDisplay : MonoBehaviour
{
    /// <summary>
    /// Pixel offset, measured from the top of the texture, of the cell for 0. Digits 0 to 9 lie
    /// side by side in cells width px wide. The sign cells sit one row below at the texture's left
    /// edge.
    /// </summary>
    public Vector2 pivot = Vector2.zero; /// 色を切り出すピクセル位置
    public float width = 24; /// 数値の横幅
    public float height = 24; /// 数値の縦高さ
    public float spacing; /// 文字間隔
    public TextAnchor anchor = TextAnchor.MiddleRight; /// 文字列の並べ目
    /// <summary>
    /// When true, a sign is drawn even for non-negative values. Negative values always get one.
    /// </summary>
    public Boolean isSigned; /// 符号を付けるか否か
    public int initialValue; /// 初期値

    /// 最大桁数
    int maxRank;
    
    /// 数値
    int value_;
    /// 数値プロパティ
    public int Value
    {
        get { return value_; }
        set
        {
            // Rebuilds only on change. Start writes value_ directly so the first build always
            // happens.
            if (value_ != value)
            {
                value_ = value;
                UpdateMesh();
            }
        }
    }

    /// メッシュを更新するメソッド
    private void UpdateMesh()
    {
        var meshFilter = GetComponent<MeshFilter>();
        Mesh mesh;

        int num = Mathf.Abs(value_);
        bool signed = this.isSigned || value_ < 0;
        // Rank is the number of digits minus one; for example 345 gives rank 2, which means 3
        // characters, or 4 with a sign.
        int rank = num < 10 ? 0 : (int)Mathf.Log10(num);
        int digits = rank + (signed ? 2 : 1);

        // The mesh only ever grows. A shorter value reuses the larger mesh and blanks its extra
        // quads.
        if (digits > maxRank)
        {
            maxRank = digits;

            var vertices = new Vector3[digits * 4];
            var colors = new Vector3[digits * 4];
            var indexes = new int[digits * 6];
            float totalWidth = width * digits + spacing * (digits - 1);

            // TextAnchor runs row by row from upper-left, so % 3 gives the column and / 3 the row.
            // With MiddleRight (5), width 24, spacing 0 and 3 digits, x0 = 72 * 0 - 24 = -24 and
            // y0 = 12, so the quads span x -72 to 0 and are centred on y.
            float xFlex = 0.5F * ((int)anchor % 3);
            float yFlex = 0.5F * ((int)anchor / 3);
            float x0 = totalWidth * (1F - xFlex) - width;
            float y0 = height * yFlex;

            for (int i = 0; i < digits; ++i)
            {
                // Quad 0 is the rightmost quad and holds the least significant digit.
                float x = x0 - (width * i) - (spacing * i);
                float y = y0;
                vertices[(i * 4) + 0] = new Vector3(x, y, 0F);
                vertices[(i * 4) + 1] = new Vector3(x + width, y, 0F);
                vertices[(i * 4) + 2] = new Vector3(x, y - height, 0F);
                vertices[(i * 4) + 3] = new Vector3(x + width, y - height, 0F);
                // Each quad is drawn as two triangles, (0,1,2) and (3,2,1).
                indexes[(i * 6) + 0] = (i * 4) + 0;
                indexes[(i * 6) + 1] = (i * 4) + 1;
                indexes[(i * 6) + 2] = (i * 4) + 2;
                indexes[(i * 6) + 3] = (i * 4) + 3;
                indexes[(i * 6) + 4] = (i * 4) + 2;
                indexes[(i * 6) + 5] = (i * 4) + 1;
            }

            for (int i = 0; i < colors.Length; ++i)
            {
                colors[i] = Vector3.back;
            }

            mesh = new Mesh();
            mesh.vertices = vertices;
            mesh.SetTriangles(indexes, 0);
        }
        else
        {
            // Only the first digits quads are moved, so the anchor follows the current length.
            // Leftover quads keep their old place but get blank UVs below.
            mesh = meshFilter.mesh;

            var vertices = mesh.vertices;
            float totalWidth = width * digits + spacing * (digits - 1);
            float xFlex = 0.5F * ((int)anchor % 3);
            float yFlex = 0.5F * ((int)anchor / 3);
            float x0 = totalWidth * (1F - xFlex) - width;
            float y0 = height * yFlex;

            for (int i = 0; i < digits; ++i)
            {
                float x = x0 - (width * i) - (spacing * i);
                float y = y0;
                vertices[(i * 4) + 0] = new Vector3(x, y, 0F);
                vertices[(i * 4) + 1] = new Vector3(x + width, y, 0F);
                vertices[(i * 4) + 2] = new Vector3(x, y - height, 0F);
                vertices[(i * 4) + 3] = new Vector3(x + width, y - height, 0F);
            }

            mesh.vertices = vertices;
        }

        // The UV array has to cover every vertex of the mesh, so it is sized by maxRank rather
        // than by digits.
        var uvs = new Vector2[maxRank * 4];
        var tex = renderer.material.mainTexture;
        // UV v runs upward, so v is the top of the digit row; for example a texture 256 px high
        // with pivot.y 0 gives v = 1 and h = 24/256.
        float v = 1F - (pivot.y / tex.height);
        float w = width / tex.width;
        float h = height / tex.height;
        for (int i = 0; i < maxRank; ++i)
        {
            if (i >= digits)
            {
                uvs[(i * 4) + 0] = Vector2.zero;
                uvs[(i * 4) + 1] = Vector2.zero;
                uvs[(i * 4) + 2] = Vector2.zero;
                uvs[(i * 4) + 3] = Vector2.zero;
            }
            else if (signed && i == digits - 1)
            {
                float x = value_ >= 0 ? 0 : w;
                float y = v - h;

                uvs[(i * 4) + 0] = new Vector2(x, y);
                uvs[(i * 4) + 1] = new Vector2(x + w, y);
                uvs[(i * 4) + 2] = new Vector2(x, y - h);
                uvs[(i * 4) + 3] = new Vector2(x + w, y - h);
            }
            else
            {
                // Takes digits from the lowest up; for example 345 gives 5, then 4, then 3. The
                // cell for digit 5 starts at pivot.x + 120 px.
                int mod = num % 10;
                num /= 10;

                float x = (pivot.x + (width * mod)) / tex.width;
                float y = v;

                uvs[(i * 4) + 0] = new Vector2(x, y);
                uvs[(i * 4) + 1] = new Vector2(x + w, y);
                uvs[(i * 4) + 2] = new Vector2(x, y - h);
                uvs[(i * 4) + 3] = new Vector2(x + w, y - h);
            }
        }
        mesh.uv = uvs;
        meshFilter.mesh = mesh;
    }

    void Start()
    {
        // Bypasses the setter, so a mesh is built even when initialValue equals the default 0.
        value_ = initialValue;
        UpdateMesh();
    }
}
