/*
 * Pulses a UI Image while its object is active. Enabling resets it to full opacity at maxScale and
 * starts a coroutine that steps every 0.05 seconds through a two-second shrink-then-grow cycle,
 * which then restarts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BlinckButton : MonoBehaviour {

    Image selfImage;
    float timer;
    public float maxScale = 1.42f;
    public float minScale = 0.75f;

    void Start()
    {
        selfImage = GetComponent<Image>();
    }

    IEnumerator timerUpdate()
    {
        while (this.gameObject.active)
        {
            // Real-time wait, so the pulse keeps running when Time.timeScale is zero.
            yield return new WaitForSecondsRealtime(0.05f);
            timer += 0.05f;

            if (timer < 1)
            {
                // Alpha falls as 1/(timer+1), e.g. 1 at timer 0 and about 0.5 near timer 1, while
                // scale shrinks linearly from maxScale toward minScale.
                selfImage.color = new Color(selfImage.color.r, selfImage.color.g, selfImage.color.b, 1 / (timer + 1));
                transform.localScale = Vector3.one * (maxScale - (maxScale - minScale) * timer);
            }
            else if (timer < 2)
            {
                float alf = timer / 2;
                if (alf > 1) alf = 1;
                selfImage.color = new Color(selfImage.color.r, selfImage.color.g, selfImage.color.b, alf);
                transform.localScale = Vector3.one * (minScale + (maxScale - minScale)*(timer - 1));
            }
            else
            {
                SetZero();
            }           
        }

        yield return null;
    }

    private void OnEnable()
    {
        SetZero();
        StartCoroutine(timerUpdate());
    }

    void SetZero()
    {
        timer = 0;
        // Fetches the Image again because OnEnable runs before Start has set it.
        selfImage = GetComponent<Image>();
        selfImage.color = new Color(selfImage.color.r, selfImage.color.g, selfImage.color.b, 1);
        transform.localScale = Vector3.one * maxScale;       
    }
}
