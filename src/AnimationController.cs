/*
 * Plays an attached legacy Animation from the start, or fades every CanvasGroup in canvasGroupArr
 * in or out with coroutines. StartFadeAnimation stops running fades, activates the groups and
 * picks a sequence; each fade step waits for the end of a frame, then moves every alpha by
 * animStep, clamped to [0, 1]. Input is disabled during fades and re-enabled only after a fade-in;
 * after a fade-out the groups may be deactivated.
 */
using UnityEngine;
using System.Collections;

public class AnimationController : MonoBehaviour 
{
    public float animStep;

    private Animation anim;

	// Use this for initialization
	void Start () 
    {
        anim = this.transform.GetComponent<Animation>();
	}

    public void StartAnimation()
    {
        if (anim != null)
        {
            // Stop before Play so a running clip restarts from its beginning.
            anim.Stop();
            anim.Play();
        }
    }

    public CanvasGroup[] canvasGroupArr;
    public bool hideOnAlphaZero = true;

    public void StartFadeAnimation(AnimationType fadeAnimType)
    {
        // Stopping earlier coroutines keeps two fades from changing alpha in opposite directions
        // at once.
        StopAllCoroutines();
        ShowGameObjects(true);

        switch (fadeAnimType)
        {
            case AnimationType.FadeIn:
                StartCoroutine(StartFadeInAnimation());
                break;
            case AnimationType.FadeOut:
                StartCoroutine(StartFadeOutAnimation());
                break;
            case AnimationType.FadeInOut:
                StartCoroutine(StartFadeInOutAnimation());
                break;
            case AnimationType.FadeOutIn:
                StartCoroutine(StartFadeOutInAnimation());
                break;
        }
    }

    IEnumerator StartFadeInOutAnimation()
    {
        // Each inner coroutine is awaited, so the fade-out begins only once alpha has reached 1.
        yield return(StartCoroutine(StartFadeInAnimation()));
        yield return (StartCoroutine(StartFadeOutAnimation()));
    }

    IEnumerator StartFadeOutInAnimation()
    {
        yield return (StartCoroutine(StartFadeOutAnimation()));
        yield return (StartCoroutine(StartFadeInAnimation()));
    }

    


    IEnumerator StartFadeOutAnimation()
    {
        ShowInteraction(false);

        // Only the first group's alpha ends the loop, so the groups are expected to share one
        // starting alpha, and an empty array throws here; with animStep 0.1 and alpha 1, the fade
        // takes ten frames.
        while (canvasGroupArr[0].alpha > 0.0f)
        {
            yield return new WaitForEndOfFrame();
            foreach (CanvasGroup canvasGrp in canvasGroupArr)
                canvasGrp.alpha = (canvasGrp.alpha - animStep) >= 0.0f ? (canvasGrp.alpha - animStep) : 0;
        }

        if (hideOnAlphaZero)
            ShowGameObjects(false);
    }

    IEnumerator StartFadeInAnimation()
    {
        ShowInteraction(false);

        if (hideOnAlphaZero)
            ShowGameObjects(true);

        while (canvasGroupArr[0].alpha < 1.0f)
        {
            yield return new WaitForEndOfFrame();
            foreach (CanvasGroup canvasGrp in canvasGroupArr)
                canvasGrp.alpha = (canvasGrp.alpha + animStep) <= 1.0f ? (canvasGrp.alpha + animStep) : 1.0f;
        }

        ShowInteraction(true);
    }

    private void ShowGameObjects(bool hideStatus)
    {
        foreach (CanvasGroup canvasGrp in canvasGroupArr)
            canvasGrp.gameObject.SetActive(hideStatus);
    }

    private void ShowInteraction(bool isInteractable)
    {
        foreach (CanvasGroup canvasGrp in canvasGroupArr)
            canvasGrp.interactable = (isInteractable);
    }

    public enum AnimationType
    {
        FadeIn,
        FadeOut,
        FadeInOut,
        FadeOutIn
    }
}
