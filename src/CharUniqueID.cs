/*
 * PermanentCharID names a character by type and an ex variant, and its equality treats a negative
 * ex as matching any variant of the same type.
 */
using System;

[Serializable]
public class PermanentCharID
{
    public PermanentCharID(CharType c, int e)
    {
        type = c;
        ex = e;
    }

    public CharType type;
    public int ex;

    public override bool Equals(object obj)
    {
        if (obj == null) return false;
        return Equals(obj as PermanentCharID);
    }

    public bool Equals(PermanentCharID other)
    {
        if (other == null) return false;
        // Example: (Cirno, -1) equals (Cirno, 1), but (Cirno, 0) does not equal (Cirno, 1).
        return other.type == type
            && (other.ex == ex || other.ex < 0 || ex < 0);
    }

    public override int GetHashCode()
    {
        // ex is left out: a negative ex equals any ex of the same type.
        return ((int)type) << 4;
    }

    public CharDB.ID ToCharDBID()
    {
        return new CharDB.ID(type.ToModel(), ex);
    }

}

public static class CharTypeExtention
{
    public static int ToModel(this CharType ct)
    {
        return (int)ct;
    }
}
