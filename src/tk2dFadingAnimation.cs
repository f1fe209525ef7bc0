/*
 * Fades the alpha of every 2D Toolkit sprite and text mesh under this object, starting one
 * coroutine per object in the hierarchy that steps alpha by a fixed amount each frame.
 * StartFadeAnimation(AnimationType) activates the object and walks its children, and each
 * coroutine records starting alphas through AlphaModel components before changing anything. All
 * coroutines share the hasAnimEnded flag, and a finished fade-out can deactivate the whole object,
 * which also stops any coroutine still running on it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class tk2dFadingAnimation : MonoBehaviour {
    public enum AnimationType
    {
        FadeIn,
        FadeOut,
        FadeInOut,
        FadeOutIn
    }

    /// <summary>
    /// Alpha added or removed per frame; it must be above zero for the fade loops to reach their
    /// end.
    /// </summary>
    public float animStep;
    /// <summary>
    /// Shared by every running fade coroutine: each one clears it when it begins and sets it when
    /// its loops finish, so it reflects whichever coroutine last started or finished.
    /// </summary>
    public bool hasAnimEnded;
    /// <summary>
    /// When true, the end of a FadeOut or FadeInOut deactivates this component's own GameObject,
    /// not just the object being faded.
    /// </summary>
    public bool hideOnAlphaZero = true;

    void Start()
    {

    }

    void Update()
    {

    }

    public void StartFadeAnimation(AnimationType fadeAnimType)
    {
        // The object is activated first because Unity cannot start coroutines on an inactive
        // GameObject.
        gameObject.SetActive(true);
        switch (fadeAnimType)
        {
            case AnimationType.FadeIn:
                StartRecursiveCalls(this.gameObject, AnimationType.FadeIn);
                break;
            case AnimationType.FadeOut:
                StartRecursiveCalls(this.gameObject, AnimationType.FadeOut);
                break;
            case AnimationType.FadeInOut:
                StartRecursiveCalls(this.gameObject, AnimationType.FadeInOut);
                break;
            case AnimationType.FadeOutIn:
                StartRecursiveCalls(this.gameObject, AnimationType.FadeOutIn);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Fades the whole tree in, polls once per frame until hasAnimEnded is set, then fades it out.
    /// </summary>
    IEnumerator StartFadeInOutAnimation()
    {
        StartRecursiveCalls(this.gameObject, AnimationType.FadeIn);

        while (!hasAnimEnded)
        {
            yield return new WaitForEndOfFrame();
        }
        StartRecursiveCalls(this.gameObject, AnimationType.FadeOut);
    }

    IEnumerator StartFadeOutInAnimation()
    {
        StartRecursiveCalls(this.gameObject, AnimationType.FadeOut);

        while (!hasAnimEnded)
        {
            yield return new WaitForEndOfFrame();
        }
        StartRecursiveCalls(this.gameObject, AnimationType.FadeIn);
    }

    /// <summary>
    /// Starts a fade coroutine for cell, then walks its children depth first, starting one for each
    /// child and recursing into it, where another is started for that same child. Each coroutine
    /// gathers components from its object's whole subtree, so sprites lower in the hierarchy are
    /// written by several coroutines in the same frame.
    /// </summary>
    void StartRecursiveCalls(GameObject cell, AnimationType fadeAnimType)
    {
        GameObject go = null;
        StartCoroutine(StartFadeAnimation(cell, fadeAnimType));

        for (int i = 0; i < cell.transform.childCount; i++)
        {
            go = cell.transform.GetChild(i).gameObject;
            StartCoroutine(StartFadeAnimation(go, fadeAnimType));
            StartRecursiveCalls(go, fadeAnimType);
        }
    }

    /// <summary>
    /// Collects the active sprites and text meshes of cell and its descendants, gives each an
    /// AlphaModel, then steps one alpha value c per frame and writes it into every collected color
    /// while keeping each color's RGB.
    /// </summary>
    IEnumerator StartFadeAnimation(GameObject cell, AnimationType fadeAnimType)
    {
        hasAnimEnded = false;
        tk2dBaseSprite[] imgArr = cell.transform.GetComponentsInChildren<tk2dBaseSprite>();
        tk2dTextMesh[] txtArr = cell.transform.GetComponentsInChildren<tk2dTextMesh>();
        Color c = new Color(1f, 1f, 1f, 1f);
        List<Color> listColor = new List<Color>();
        float aToSet = 1f;
        AlphaModel alphaModel;

        foreach (var img in imgArr)
        {
            alphaModel = img.gameObject.GetComponent<AlphaModel>();
            if (alphaModel == null)
            {
                alphaModel = img.gameObject.AddComponent<AlphaModel>();
            }
            // Runs on every start of a fade, before this coroutine changes any alpha.
            alphaModel.SetInitialAlha();

            listColor.Add(img.color);
        }

        foreach (var txt in txtArr)
        {
            alphaModel = txt.gameObject.GetComponent<AlphaModel>();
            if (alphaModel == null)
            {
                alphaModel = txt.gameObject.AddComponent<AlphaModel>();
            }
            alphaModel.SetInitialAlha();

            listColor.Add(txt.color);
        }

        // With no sprite or text under cell nothing changes, hasAnimEnded stays false and this
        // coroutine never hides the object.
        if (listColor.Count > 0)
        {
            // FadeOut, FadeOutIn and FadeInOut start from the alpha of the first sprite found, or
            // the first text if there are no sprites.
            c = listColor[0];
            if (fadeAnimType == AnimationType.FadeOut)
            {
                while (c.a > 0f)
                {
                    yield return new WaitForEndOfFrame();
                    // Subtracts animStep and clamps at zero; with a = 1 and animStep = 0.3 the
                    // values are 0.7, 0.4, 0.1, 0, taking four frames.
                    c = c.a - animStep >= 0f ? new Color(c.r, c.g, c.b, c.a - animStep) : new Color(c.r, c.g, c.b, 0f);
                    foreach (var img in imgArr)
                    {
                        img.color = new Color(img.color.r, img.color.g, img.color.b, c.a);
                    }

                    foreach (var txt in txtArr)
                    {
                        txt.color = new Color(txt.color.r, txt.color.g, txt.color.b, c.a);
                    }
                }
                hasAnimEnded = true;
                // Deactivating the object stops every coroutine on this component, including fades
                // on other objects that have not reached zero yet.
                HideIfHideOnAlphaZero();
            }
            if (fadeAnimType == AnimationType.FadeIn)
            {
                // Fade-in always starts from zero, whatever alpha the elements had, so the first
                // frame sets them to animStep.
                c = new Color(1f, 1f, 1f, 0f);
                // Runs until c reaches 1, so every element reaches its own target below.
                while (c.a < 1f)
                {
                    yield return new WaitForEndOfFrame();
                    c = c.a + animStep <= 1f ? new Color(c.r, c.g, c.b, c.a + animStep) : new Color(c.r, c.g, c.b, 1f);
                    foreach (var img in imgArr)
                    {
                        aToSet = img.gameObject.GetComponent<AlphaModel>().initialAlphaValue;
                        // Each element stops at its recorded initial alpha, with values of zero or
                        // below treated as 1; a target of 0.5 with animStep 0.2 gives 0.2, 0.4,
                        // then 0.5 from the third frame on.
                        aToSet = aToSet > 0f ? aToSet : 1f;
                        if (c.a <= aToSet)
                        {
                            img.color = new Color(img.color.r, img.color.g, img.color.b, c.a);
                        }
                        else
                        {
                            img.color = new Color(img.color.r, img.color.g, img.color.b, aToSet);
                        }
                    }

                    foreach (var txt in txtArr)
                    {
                        aToSet = txt.gameObject.GetComponent<AlphaModel>().initialAlphaValue;
                        aToSet = aToSet > 0f ? aToSet : 1f;
                        if (c.a <= aToSet)
                        {
                            txt.color = new Color(txt.color.r, txt.color.g, txt.color.b, c.a);
                        }
                        else
                        {
                            txt.color = new Color(txt.color.r, txt.color.g, txt.color.b, aToSet);
                        }

                    }
                }

                hasAnimEnded = true;
            }
            // Goes down to zero and back up to 1, ignoring recorded initial alphas, and never
            // hides the object.
            if (fadeAnimType == AnimationType.FadeOutIn)
            {
                while (c.a > 0f)
                {
                    yield return new WaitForEndOfFrame();
                    c = c.a - animStep >= 0f ? new Color(c.r, c.g, c.b, c.a - animStep) : new Color(c.r, c.g, c.b, 0f);
                    foreach (var img in imgArr)
                    {
                        img.color = new Color(img.color.r, img.color.g, img.color.b, c.a);
                    }

                    foreach (var txt in txtArr)
                    {
                        txt.color = new Color(txt.color.r, txt.color.g, txt.color.b, c.a);
                    }
                }

                while (c.a < 1f)
                {
                    yield return new WaitForEndOfFrame();
                    c = c.a + animStep <= 1f ? new Color(c.r, c.g, c.b, c.a + animStep) : new Color(c.r, c.g, c.b, 1f);
                    foreach (var img in imgArr)
                    {
                        img.color = new Color(img.color.r, img.color.g, img.color.b, c.a);
                    }

                    foreach (var txt in txtArr)
                    {
                        txt.color = new Color(txt.color.r, txt.color.g, txt.color.b, c.a);
                    }
                }
                hasAnimEnded = true;
            }

            if (fadeAnimType == AnimationType.FadeInOut)
            {
                // Rises from the first element's current alpha to 1 before fading out, so an
                // already opaque element goes straight to the fade-out.
                while (c.a < 1f)
                {
                    yield return new WaitForEndOfFrame();
                    c = c.a + animStep <= 1f ? new Color(c.r, c.g, c.b, c.a + animStep) : new Color(c.r, c.g, c.b, 1f);
                    foreach (var img in imgArr)
                    {
                        img.color = new Color(img.color.r, img.color.g, img.color.b, c.a);
                    }

                    foreach (var txt in txtArr)
                    {
                        txt.color = new Color(txt.color.r, txt.color.g, txt.color.b, c.a);
                    }
                }

                while (c.a > 0f)
                {
                    yield return new WaitForEndOfFrame();
                    c = c.a - animStep >= 0f ? new Color(c.r, c.g, c.b, c.a - animStep) : new Color(c.r, c.g, c.b, 0f);
                    foreach (var img in imgArr)
                    {
                        img.color = new Color(img.color.r, img.color.g, img.color.b, c.a);
                    }

                    foreach (var txt in txtArr)
                    {
                        txt.color = new Color(txt.color.r, txt.color.g, txt.color.b, c.a);
                    }
                }
                hasAnimEnded = true;
                HideIfHideOnAlphaZero();
            }
        }
    }

    private void HideIfHideOnAlphaZero()
    {
        if (hideOnAlphaZero)
        {
            gameObject.SetActive(false);
        }
    }

    private void ShowInteraction(bool isInteractable)
    {

    }
}
