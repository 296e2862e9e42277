/*
 * Drives a menu window's lifecycle: it shows and hides the window by fading its sprite materials,
 * and opens or closes it with a legacy Animation clip while registering it in the shared
 * BaseController.WindowHierarchy. Awake records the resting position, moves the window to one unit
 * below the main camera's z, and collects the Animation component and the fadeable materials. The
 * open methods push the window onto the hierarchy, which switches the game phase, and then start
 * OpenAnimation. OpenAnimation turns back on the renderers that were enabled and polls until the
 * clip stops. The close methods may run CloseAnimation, then pop the hierarchy with CloseLast or
 * Deduct and destroy the object. While a clip is polled, _isNeedFixPos makes LateUpdate pin the
 * position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MenuWindow : MonoBehaviour
{
    [SerializeField]
    private EnumAnimations _animList;

    private ButtonClass Buttons = new ButtonClass();

    private SpriteRenderer[] _spriteRenderers;
    private MeshRenderer[] _meshRenderers;

    private Renderer[] _renderersToHideBeforeAnim;

    private GameObject _substrate;
    private List<Material> _objectsToFade = new List<Material>();

    [SerializeField]
    [Range(0f, 0.1f)]
    private float _hideSpeed = 0.06f;

    /// <summary>
    /// Resting position captured in Awake before the window is moved away; OpenWindow restores it,
    /// and CloseAnimation overwrites it with the position at close time.
    /// </summary>
    private Vector3 thisPosBeforeAnimStart;
    private Vector3 thisSubstratePosBeforeAnimStart;

    /// <summary>
    /// True only while an open or close clip is being polled; LateUpdate reads it.
    /// </summary>
    private bool _isNeedFixPos;

    protected virtual void OnEnable()
    {
        // Subscribed only while enabled, so a disabled window does not react to screen rotation.
        InterfaceController.OnRotateSecond += SetOrientScreen;
    }

    protected virtual void OnDisable()
    {
        InterfaceController.OnRotateSecond -= SetOrientScreen;
    }

    protected virtual void SetOrientScreen()
    {
        Base.SetMenuOrientScreen(gameObject);
    }

    protected virtual void Awake()
    {
        // Must be read before HideBeforeAnimStart moves the object, or OpenWindow would restore
        // the hidden position.
        thisPosBeforeAnimStart = gameObject.transform.position;

        _substrate = Base.getChildObjectByName(gameObject, "substrate");
        if (_substrate != null)
        {
            thisSubstratePosBeforeAnimStart = _substrate.transform.position;
        }

        HideBeforeAnimStart();
        SetOrientScreen();
        FindAnimation();
        FindFadeableObjects();
    }

    private void GetAllDisplayedRenderers()
    {
    }

    /// <summary>
    /// Walks the whole subtree depth-first; each object is checked both by its parent's loop and by
    /// its own recursive call, and the Contains test keeps repeats out of the list.
    /// </summary>
    private List<Renderer> GetRenderersInChildren(GameObject parentObject, List<Renderer> renderers)
    {
        Renderer r = parentObject.GetComponent<Renderer>();
        if (r != null && !renderers.Contains(r)) renderers.Add(r);

        foreach (Transform child in parentObject.transform)
        {
            Renderer renderer = child.GetComponent<Renderer>();
            if (renderer != null && !renderers.Contains(renderer)) renderers.Add(renderer);
            renderers = GetRenderersInChildren(child.gameObject, renderers);
        }

        return renderers;
    }

    private void RefreshRenderersBeforeAnim()
    {
        // Only renderers enabled at this moment are recorded, so parts that start hidden stay
        // hidden when ShowAfterAnimStart turns the recorded ones on.
        Renderer[] renderers = GetRenderersInChildren(gameObject, new List<Renderer>()).ToArray();

        List<Renderer> renderersToDisable = new List<Renderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            if (renderers[i].enabled) renderersToDisable.Add(renderers[i]);
        }

        _renderersToHideBeforeAnim = renderersToDisable.ToArray();
    }

    private Renderer[] GetEnableRenderersBeforeAnim()
    {
        // Computed on first request and cached; later changes to the subtree are not picked up.
        if (_renderersToHideBeforeAnim != null) return _renderersToHideBeforeAnim;
        RefreshRenderersBeforeAnim();
        return _renderersToHideBeforeAnim;
    }

    private void HideBeforeAnimStart()
    {
        // Only z changes, to one unit less than the main camera's z; x and y keep their values.
        gameObject.transform.position = new Vector3(
            gameObject.transform.position.x,
            gameObject.transform.position.y,
            Camera.main.transform.position.z - 1f
            );
    }

    private void ShowAfterAnimStart()
    {
        Renderer[] renderers = GetEnableRenderersBeforeAnim();
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].enabled = true;
        }
    }

    private void FindFadeableObjects()
    {
        _spriteRenderers = GetComponentsInChildren<SpriteRenderer>();

        if (_spriteRenderers.Length != 0)
        {
            foreach (SpriteRenderer SR in _spriteRenderers)
            {
                try
                {
                    // Reading material gives the renderer its own material instance, so fading one
                    // window leaves others that share the asset untouched. A renderer that throws
                    // here is skipped.
                    _objectsToFade.Add(SR.material);
                }
                catch
                { }
            }
        }
    }

    public virtual void HideWindow()
    {
        // One fade coroutine runs per material. Each one, on finishing, checks that every material
        // has reached zero alpha, so only the last to finish deactivates the object. With no
        // materials the object is deactivated at once.
        if (_objectsToFade.Count != 0)
        {
            foreach (Material FadeObj in _objectsToFade)
            {
                StartCoroutine(HideCoroutine(FadeObj, (isHiden) =>
                {
                    if (isHiden && gameObject.activeInHierarchy && _objectsToFade.TrueForAll(m => m.color.a <= 0))
                        gameObject.SetActive(false);
                }));
            }
        }
        else if (gameObject.activeInHierarchy)
            gameObject.SetActive(false);
    }

    public virtual void ShowWindow()
    {
        // Activated first because coroutines cannot be started on an inactive GameObject.
        if (!gameObject.activeInHierarchy)
            gameObject.SetActive(true);
        if (_objectsToFade.Count != 0)
        {
            foreach (Material FadeObj in _objectsToFade)
            {
                StartCoroutine(ShowCoroutine(FadeObj));
            }
        }
    }

    public void OpenWindowAnim(Phases phase, SubPhases subPhase = SubPhases.None, Action method = null)
    {
        // Adding to the hierarchy switches the global phase at once, before the clip starts.
        BaseController.WindowHierarchy.Add(gameObject, phase, subPhase);
        HintButton();
        
        StartCoroutine(
            OpenAnimation((isFinished) =>
            {
                // The completion callback does nothing here; method is instead run by
                // OpenAnimation one frame after the clip starts.
                if (isFinished)
                {
                }
            },
            method)
        );
    }

    public void OpenWindowAnim(Phases phase, Action<bool> isAnimFinished, SubPhases subPhase = SubPhases.None)
    {
        BaseController.WindowHierarchy.Add(gameObject, phase, subPhase);
        HintButton();
        StartCoroutine(
            OpenAnimation((isFinished) =>
                {
                    // isAnimFinished is only ever called with true, once the clip stops playing.
                    if (isFinished) isAnimFinished(true);
                })
        );
    }

    private void HintButton()
    {
        StartCoroutine(HintButtonRoutine());
    }

    private IEnumerator HintButtonRoutine()
    {
        // Waits one fixed update before hinting the buttons.
        yield return new WaitForFixedUpdate();
        Buttons.HintButtonsAtStart();
    }

    public void OpenWindow(Phases phase, SubPhases subPhase = SubPhases.None)
    {
        // No animation here: the window jumps straight back to the position recorded in Awake.
        gameObject.transform.position = thisPosBeforeAnimStart;

        BaseController.WindowHierarchy.Add(gameObject, phase, subPhase);
        HintButton();
    }
    public void CloseWindowAnim()
    {
        try
        {
            // The hierarchy pop and Destroy happen only after the out clip stops, so the phase
            // stays unchanged while the window animates away.
            StartCoroutine(
            CloseAnimation((isFinished) =>
            {
                if (isFinished)
                {
                    BaseController.WindowHierarchy.CloseLast();
                    Destroy(gameObject);
                }
            })
        );
        }
        catch { }
    }

    public void CloseWindowAnim(Action MethodBeforeDestroy, bool isNeedToSwichPhaseBeforeDestroy = false)
    {
        // When true, the phase is restored before the out clip plays; otherwise it is restored at
        // the clip's end, after MethodBeforeDestroy has run.
        if (isNeedToSwichPhaseBeforeDestroy) BaseController.WindowHierarchy.CloseLast();
        StartCoroutine(
            CloseAnimation((isFinished) =>
            {
                if (isFinished)
                {
                    MethodBeforeDestroy();
                    if (!isNeedToSwichPhaseBeforeDestroy) BaseController.WindowHierarchy.CloseLast();
                    Destroy(gameObject);
                }
            })
        );
    }

    public void CloseWindowAnim(Action MethodBeforeDestroy, Phases phaseToSet)
    {
        StartCoroutine(
            CloseAnimation((isFinished) =>
            {
                if (isFinished)
                {
                    MethodBeforeDestroy();
                    BaseController.WindowHierarchy.CloseLast();

                    // Overrides the game phase that CloseLast just restored; the subphase keeps
                    // its restored value.
                    Base.GamePhase = phaseToSet;

                    Destroy(gameObject);
                }
            })
        );
    }

    public void CloseWindow()
    {
        BaseController.WindowHierarchy.CloseLast();

        Destroy(gameObject);
    }

    public void CloseWindow(Action MethodBeforeDestroy, bool isNeedToSwichPhaseBeforeDestroy = false)
    {
        // When true, this window's entries are removed without restoring phases or re-enabling the
        // window below. Otherwise CloseLast pops the top entry, whichever window it belongs to.
        if (isNeedToSwichPhaseBeforeDestroy && BaseController.WindowHierarchy.Contains(gameObject))
            BaseController.WindowHierarchy.Deduct(gameObject);
        MethodBeforeDestroy();
        if (!isNeedToSwichPhaseBeforeDestroy) BaseController.WindowHierarchy.CloseLast();
        Destroy(gameObject);
    }

    public void CloseWindow(Action MethodBeforeDestroy, Phases phaseToSet)
    {
        MethodBeforeDestroy();
        BaseController.WindowHierarchy.CloseLast();

        Base.GamePhase = phaseToSet;

        Destroy(gameObject);
    }

    public virtual void OnDestroy()
    {}

    public virtual void Button(string tag, Action Method, bool isNeedToHint = false, bool isNeedAnimatePressing = false)
    {
        // Both overloads forward to ButtonClass with the EndedByCollider trigger.
        Buttons.Button(tag, Method, isNeedToHint, isNeedAnimatePressing, TouchButtonTrigger.EndedByCollider);
    }

    public virtual void Button(GameObject G_objTrigger, Action Method, bool isNeedToHint = false, bool isNeedAnimatePressing = false)
    {
        Buttons.Button(G_objTrigger, Method, isNeedToHint, isNeedAnimatePressing, TouchButtonTrigger.EndedByCollider);
    }

    private IEnumerator OpenAnimation(Action<bool> isFinished, Action method = null)
    {
        string nameAnim = _animList.GetInAnimNameByEnum();

        _animList.StartAnimIn();
        // One frame passes after the clip starts before the recorded renderers are switched on,
        // and only then does method run.
        yield return null;
        ShowAfterAnimStart();

        if (method != null) method();

        _isNeedFixPos = true;
        while (true)
        {
            yield return null;

            // Polled once per frame; the clip counts as finished as soon as IsPlaying for its name
            // is false.
            if (!_animList._menuAnimation.IsPlaying(nameAnim))
            {
                _isNeedFixPos = false;
                isFinished(true);
                break;
            }
        }
    }

    private IEnumerator CloseAnimation(Action<bool> isFinished)
    {
        string nameAnim = _animList.GetOutAnimNameByEnum();

        // The pin target becomes the position at the start of closing, so LateUpdate holds y and z
        // there rather than at the Awake position.
        thisPosBeforeAnimStart = transform.position;

        _animList.StartAnimOut();
        _isNeedFixPos = true;

        while (true)
        {
            yield return null;

            if (!_animList._menuAnimation.IsPlaying(nameAnim))
            {
                _isNeedFixPos = false;
                isFinished(true);
                break;
            }
        }
    }

    private void LateUpdate()
    {
        if (_isNeedFixPos)
        {
            // Runs after the frame's animation has been applied and overrides it. In SelfWindowY
            // mode x follows the clip while y and z stay at the stored values, and the substrate
            // is held fully in place so it does not move with the window.
            if (_animList._useMenuAnimation == UseMenuAnimation.SelfWindowY)
                gameObject.transform.position = new Vector3(gameObject.transform.position.x, thisPosBeforeAnimStart.y, thisPosBeforeAnimStart.z);
            if (_substrate != null)
                _substrate.transform.position = new Vector3(
                thisSubstratePosBeforeAnimStart.x,
                thisSubstratePosBeforeAnimStart.y,
                thisSubstratePosBeforeAnimStart.z
                );
        }
    }

    private IEnumerator HideCoroutine(Material FadeObj, Action<bool> isFinished)
    {
        // Lowers alpha by _hideSpeed on each fixed update, clamped at 0. Example at the default
        // 0.06 from alpha 0.1: 0.04, then 0, then the callback fires.
        while (FadeObj.color.a > 0)
        {
            FadeObj.SetColor("_Color", new Color(
                FadeObj.color.r,
                FadeObj.color.g,
                FadeObj.color.b,
                FadeObj.color.a - _hideSpeed > 0 ? FadeObj.color.a - _hideSpeed : 0)
                );
            yield return new WaitForFixedUpdate();
        }
        isFinished(true);
    }

    private IEnumerator ShowCoroutine(Material objToFade)
    {
        // Mirror of HideCoroutine: raises alpha by _hideSpeed per fixed update until it is clamped
        // to 1; from 0 at 0.06 that takes 17 steps.
        while (objToFade.color.a < 1)
        {
            objToFade.SetColor("_Color", new Color(
                objToFade.color.r,
                objToFade.color.g,
                objToFade.color.b,
                objToFade.color.a + _hideSpeed < 1 ? objToFade.color.a + _hideSpeed : 1)
                );
            yield return new WaitForFixedUpdate();
        }
    }

    public void FindAnimation()
    {
        // When the object has no Animation component, a warning is logged, one is added, and
        // _animList is asked to fill it.
        _animList._menuAnimation = gameObject.GetComponent<Animation>();
        if (_animList._menuAnimation == null)
        {
            Debug.LogWarning("Can't find animation, attached to this gameObject(" +
                gameObject.name + ")\nThis script create new one!!!!");
            _animList._menuAnimation = gameObject.AddComponent<Animation>();
            _animList.FillAnimationComponent();
        }
    }
}
