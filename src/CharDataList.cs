/*
 * A fixed table of 37 character IDs whose positions serve as index numbers, with lookups from an
 * ID back to its position. Most types appear with ex 0 and 1, the rest only with ex 0. The
 * PermanentCharID lookup goes through that type's equality, so a negative ex matches the first
 * entry of its type, while the CharDB.ID lookup needs an exact match.
 */
using System;

/// <summary>
/// キャラクターのMaskを参照する際の指標になるクラス。
/// </summary>
public class CharDataList
{
    /// <summary>
    /// Lookups return positions, so inserting or reordering entries changes the index every later
    /// entry maps to.
    /// </summary>
    public static PermanentCharID[] data = new PermanentCharID[]
    {
        new PermanentCharID(CharType.Reimu, 0),
        new PermanentCharID(CharType.Reimu, 1),
        new PermanentCharID(CharType.Marisa, 0),
        new PermanentCharID(CharType.Marisa, 1),
        new PermanentCharID(CharType.Rumia, 0),
        new PermanentCharID(CharType.Daiyousei, 0),
        new PermanentCharID(CharType.Cirno, 0),
        new PermanentCharID(CharType.Cirno, 1),
        new PermanentCharID(CharType.Meirin, 0),
        new PermanentCharID(CharType.Meirin, 1),
        new PermanentCharID(CharType.Koakuma, 0),
        new PermanentCharID(CharType.Patchouli, 0),
        new PermanentCharID(CharType.Patchouli, 1),
        new PermanentCharID(CharType.Sakuya, 0),
        new PermanentCharID(CharType.Sakuya, 1),
        new PermanentCharID(CharType.Remilia, 0),
        new PermanentCharID(CharType.Remilia, 1),
        new PermanentCharID(CharType.Frandre, 0),
        new PermanentCharID(CharType.Frandre, 1),
        new PermanentCharID(CharType.Letty, 0),
        new PermanentCharID(CharType.Tyen, 0),
        new PermanentCharID(CharType.Tyen, 1),
        new PermanentCharID(CharType.Alice, 0),
        new PermanentCharID(CharType.Alice, 1),
        new PermanentCharID(CharType.Lilywhite, 0),
        new PermanentCharID(CharType.Runasa, 0),
        new PermanentCharID(CharType.Meruran, 0),
        new PermanentCharID(CharType.Ririka, 0),
        new PermanentCharID(CharType.Youmu, 0),
        new PermanentCharID(CharType.Youmu, 1),
        new PermanentCharID(CharType.Yuyuko, 0),
        new PermanentCharID(CharType.Yuyuko, 1),
        new PermanentCharID(CharType.Ran, 0),
        new PermanentCharID(CharType.Ran, 1),
        new PermanentCharID(CharType.Yukari, 0),
        new PermanentCharID(CharType.Yukari, 1),
        new PermanentCharID(CharType.Suika, 0)
    };

    public static int Length
    {
        get { return data.Length; }
    }

    public static int IndexOf(CharDB.ID id)
    {
        // Compares model and status exactly, with no wildcard; returns -1 when nothing matches.
        return Array.FindIndex(data, x => id.model == x.type.ToModel() && id.status == x.ex);
    }

    public static int IndexOf(PermanentCharID id)
    {
        // Array.IndexOf calls PermanentCharID.Equals, so (Marisa, -1) returns 2, the first Marisa
        // entry, and (Marisa, 5) returns -1.
        return Array.IndexOf(data, id);
    }

    public static int IndexOf(CharType ct, int ex)
    {
        return IndexOf(new PermanentCharID(ct, ex));
    }
}
