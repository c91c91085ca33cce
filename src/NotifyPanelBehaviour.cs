/*
 * Shows a notice sprite on this object and animates it in or out with iTween. Notify picks the
 * texture by the enum's position, sizes the object to the texture's pixel size and plays an entry
 * effect for that type. Vanish and FadeOut animate the sprite away without regard to time scale,
 * then destroy the object after the same delay measured in real time.
 */
using System.Collections;
using UnityEngine;
using System;

/// お知らせパネルの管理クラス
public class NotifyPanelBehaviour : MonoBehaviour
{
    /// 通知の種類
    public enum Type { Open, Win, Lose, Draw };
    /// <summary>
    /// The same mid-gray as Color.gray but with zero alpha, so the fades between the two change
    /// only transparency.
    /// </summary>
    private static readonly Color CLEAR_WHITE = new Color(0.5F, 0.5F, 0.5F, 0F);
    private const Single VANISH_TIME = 0.75F;
    /// お知らせスプライト
    public Texture2D[] textures;

    /// お知らせを表示する
    public void Notify(Type type)
    {
        // The textures array must follow the enum order: 0 Open, 1 Win, 2 Lose, 3 Draw.
        var texture = textures[(int)type];
        renderer.material.mainTexture = texture;
        // Sizes the object at one unit per texture pixel.
        transform.localScale = new Vector3(texture.width, texture.height, 1);
        switch (type)
        {
            case Type.Open:
            case Type.Draw:
                renderer.material.color = CLEAR_WHITE;
                iTween.ColorTo(gameObject, iTween.Hash(
                    "color", Color.gray,
                    "easetype", iTween.EaseType.linear,
                    "time", 1.5F));
                break;

            case Type.Win:
                renderer.material.color = CLEAR_WHITE;
                iTween.ColorTo(gameObject, iTween.Hash(
                    "color", Color.gray,
                    "easetype", iTween.EaseType.easeInQuart,
                    "time", 0.2F));
                // ScaleFrom starts at three times the size and shrinks back to the current size,
                // in step with the fade.
                iTween.ScaleFrom(gameObject, iTween.Hash(
                    "scale", transform.localScale * 3F,
                    "easetype", iTween.EaseType.easeInQuart,
                    "time", 0.2F));
                break;

            case Type.Lose:
                renderer.material.color = Color.gray;
                // Drops in from 512 units above the current position with a bounce.
                iTween.MoveFrom(gameObject, iTween.Hash(
                    "position", transform.position + (Vector3.up * 512),
                    "easetype", iTween.EaseType.easeOutBounce,
                    "time", 1.5F));
                break;
        }
    }

    /// お知らせを遠くに消すメソッド
    public void Vanish()
    {
        // ignoretimescale keeps the effect running while the game is paused. WaitAndDestroy uses
        // realtimeSinceStartup for the same reason.
        iTween.ColorTo(gameObject, iTween.Hash(
            "color", CLEAR_WHITE,
            "easetype", iTween.EaseType.easeOutExpo,
            "time", VANISH_TIME,
            "ignoretimescale", true));
        iTween.ScaleTo(gameObject, iTween.Hash(
            "scale", transform.localScale * 10F,
            "easetype", iTween.EaseType.easeOutExpo,
            "time", VANISH_TIME,
            "ignoretimescale", true));
        StartCoroutine(WaitAndDestroy(VANISH_TIME));
    }

    /// お知らせを暗くするメソッド
    public void FadeOut()
    {
        iTween.ColorTo(gameObject, iTween.Hash(
            "color", CLEAR_WHITE,
            "easetype", iTween.EaseType.easeOutQuad,
            "time", 0.5F,
            "ignoretimescale", true));
        StartCoroutine(WaitAndDestroy(0.5F));
    }
    
    /// 指定した時間経過して消えるコルーチン
    IEnumerator WaitAndDestroy(Single delay)
    {
        // Measures real time, so a time scale of 0 does not stall the destroy.
        float start = Time.realtimeSinceStartup;
        while ((Time.realtimeSinceStartup - start) < delay)
        {
            yield return null;
        }
        Destroy(gameObject);
    }
}
