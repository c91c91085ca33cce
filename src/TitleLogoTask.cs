/*
 * Plays a series of full-screen logos through FadeManager, then loads the TitleMenu scene. Each
 * Prop fades its texture in, holds it, and fades to black before the next one starts.
 */
using UnityEngine;
using System.Collections;

public class TitleLogoTask : MonoBehaviour
{
    [System.Serializable]
    public class Prop
    {
        public string name;
        public Texture2D texture;
        public float fadeinTime;
        public float minWaitTime;
        public float maxWaitTime;
        public float fadeoutTime;

        public IEnumerator Play()
        {
            FadeManager.SetTexture(texture);
            FadeManager.Fade(Color.white, fadeinTime);
            yield return new WaitForSeconds(fadeinTime);

            // After minWaitTime a click can cut the rest short; min 1 and max 3 allow up to 2 more
            // seconds. When max is not above min there is no optional part.
            yield return new WaitForSeconds(minWaitTime);
        
            if (minWaitTime < maxWaitTime)
            {
                float delay = maxWaitTime - minWaitTime;
            
                float timer = Time.time + delay;
                while (Time.time < timer)
                {
                    if (Input.GetMouseButtonDown(0))
                    {
                        break;
                    }
                
                    yield return null;
                }
            }

            FadeManager.Fade(Color.black, fadeoutTime);
            yield return new WaitForSeconds(fadeoutTime);
        }
    }

    public Prop[] props = new Prop[0];

    private void Start()
    {
        // The first logo starts before SaveData.Load runs, because the coroutine executes up to
        // its first yield at once.
        this.StartCoroutine(this.PlayProps());

        SaveData.Load();
    }

    private IEnumerator PlayProps()
    {
        foreach (Prop p in props)
        {
            yield return this.StartCoroutine(p.Play());
        }

        // Removes the logo texture from FadeManager before leaving the scene.
        FadeManager.SetTexture(null);
        Application.LoadLevel("TitleMenu");
    }

}
