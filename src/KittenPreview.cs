/*
 * Renders a 3D kitten through its child camera into a RenderTexture for the UI, and animates it. A
 * looping coroutine picks random poses, while an optional one blinks by switching the shader's
 * face index. Texture setters write to the skinned mesh's material. Awake must run before any of
 * these are used, because it finds the camera, renderer and animator and creates the texture.
 */
using System;
using System.Collections;
using UnityEngine;

public class KittenPreview : MonoBehaviour
{
    [SerializeField]
    private Vector2 resolution = new Vector2(400, 512);
    [SerializeField]
    private Transform kitten;
    [SerializeField]
    private float angle;

    private RenderTexture tex;
    private Coroutine blinkCoroutine;
    private Animator animator;
    private SkinnedMeshRenderer rend;
    private Camera cam;

    public RenderTexture Texture
    {
        get { return tex; }
    }
    void Awake()
    {
        cam = GetComponentInChildren<Camera>();
        rend = GetComponentInChildren<SkinnedMeshRenderer>();
        animator = GetComponentInChildren<Animator>();
        // Uses a 16-bit depth buffer; the default resolution gives a 400 by 512 texture.
        tex = new RenderTexture((int)resolution.x, (int)resolution.y, 16);
        tex.name = this.name;
    }

    void Start()
    {
        cam.targetTexture = tex;
        StartCoroutine(RandomAnimationsCoroutine());
        // Turns the model once around this object's up axis by angle degrees.
        kitten.RotateAround(transform.position, transform.up, angle);
    }

    /// <summary>
    /// Each pass stands for 6 to 11 whole seconds with probability 0.5, plays "Won" with
    /// probability 0.25, and otherwise does nothing. The last two wait 2 seconds. Every pass
    /// ends sitting again.
    /// </summary>
    IEnumerator RandomAnimationsCoroutine()
    {
        while (true)
        {
            var p = UnityEngine.Random.value;
            var wait = 2f;
            if (p < 0.5f)
            {
                animator.SetBool("Standing", true);
                animator.SetTrigger("Reset");
                wait = UnityEngine.Random.Range(6,12);
            }
            else if (p < 0.75f)
            {
                animator.SetTrigger("Won");
            }
            yield return new WaitForSeconds(wait);
            animator.SetBool("Standing", false);
        }
    }

    IEnumerator BlinkRoutine()
    {
        SetFace(Kitten.KittenFace.NORMAL);
        // A random first delay of up to 5 seconds keeps previews started together from blinking in
        // step.
        yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 5f));
        while (true)
        {
            SetFace(Kitten.KittenFace.BLINKING);
            yield return new WaitForSeconds(0.2f);
            SetFace(Kitten.KittenFace.NORMAL);
            // Eyes close for 0.2 seconds, then stay open for 4 to 9 seconds.
            yield return new WaitForSeconds(UnityEngine.Random.Range(4f, 9f));
        }
    }

    public void SetFace(Kitten.KittenFace index)
    {
        // Out-of-range values are clamped into 0 to COUNT - 1, so the shader never receives an
        // index past its last face.
        var value = Mathf.Clamp((int)index, 0, (int)Kitten.KittenFace.COUNT - 1);
        if (rend)
        {
            // Reading material gives this renderer its own material instance, so face and texture
            // changes affect only this preview.
            rend.material.SetInt("_FaceIndex", value);
        }
    }

    public Texture Skin
    {
        get { return rend.material.mainTexture;} 
        set { rend.material.mainTexture = value;}
    }

    public Texture OpenEyes
    {
        get { return rend.material.GetTexture("_Face0"); }
        set { rend.material.SetTexture("_Face0", value); }
    }

    public Texture ClosedEyes
    {
        get { return rend.material.GetTexture("_Face1"); }
        set { rend.material.SetTexture("_Face1", value); }
    }


    public void Blink(bool state)
    {
        // Resets the face before stopping the running routine. Calling Blink(true) again restarts
        // the cycle with a fresh random delay.
        if(blinkCoroutine != null)
        {
            SetFace(Kitten.KittenFace.NONE);
            StopCoroutine(blinkCoroutine);
            blinkCoroutine = null;
        }
        if (state)
        {
            blinkCoroutine = StartCoroutine(BlinkRoutine());
        }
    }
}
