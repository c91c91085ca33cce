/*
 * Extension methods that let call sites query a CharStatus directly, mostly forwarding to
 * CharDBHolder or reading its fields.
 */
using System.Collections.Generic;
using UnityEngine;

internal static class CharStatusExtensions
{
    /// <summary>
    /// As a static call this also works on a null status, which counts as empty.
    /// </summary>
    public static bool IsEmpty(this CharStatus status)
    {
        return CharDBHolder.IsEmpty(status);
    }

    public static Texture2D GetSmallIcon(this CharStatus status)
    {
        // faceIcon holds the large icon at 0 and the small one at 1; a null array gives null.
        return (status.faceIcon == null) ? null : status.faceIcon[1];
    }

    public static Texture2D GetLargeIcon(this CharStatus status)
    {
        return (status.faceIcon == null) ? null : status.faceIcon[0];
    }

    public static Texture2D GetDetailTexture(this CharStatus status)
    {
        return status.charDescTexture;
    }

    public static string GetSpellcardName(this CharStatus status)
    {
        return CharDBHolder.GetSpellcardName(status);
    }

    public static int GetStar(this CharStatus status)
    {
        return CharDBHolder.GetStar(status);
    }

    public static int GetSpellcardCost(this CharStatus status)
    {
        return CharDBHolder.GetSpellcardCost(status);
    }

    public static List<SpecialSkillDisplay.ID> GetSpecialSkill(this CharStatus status)
    {
        return SpecialSkillDisplay.Convert(status.skill);
    }
}
