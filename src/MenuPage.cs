using System;
using UnityEngine;
using ZensaLor;

/// <summary>
/// A menu page. Its lifecycle runs Initialize (once, on Awake), Start, then for each showing
/// OnBeforeShow, GetMenuShowTween and OnAfterShow, and for each hiding OnBeforeHide and OnAfterHide
/// once the hide tween has ended. A page that is not showing when it starts turns itself off.
/// </summary>
public class MenuPage : MonoBehaviour
{
    #region Fields

    public string _musicTrackName;
    public float _transitionDuration = 0.25f;

    private bool _isInitialized;
    private bool _isShowing;
    private bool _isTransitioning;
    private AbstractGoTween _transitionTween;
    private UIRoot _uiRoot;

    #endregion

    #region Properties

    public bool IsShowing
    {
        get { return _isShowing; }
    }

    /// <summary>
    /// Whether the page takes input: shown and not animating.
    /// </summary>
    public virtual bool HasFocus
    {
        get { return _isShowing && !_isTransitioning; }
    }

    /// <summary>
    /// What the page was shown with, for example a callback or a tab name.
    /// </summary>
    public object Context { get; private set; }

    public string MusicTrackName
    {
        get { return _musicTrackName; }
    }

    public UIRoot UIRoot
    {
        get
        {
            if (_uiRoot == null)
            {
                _uiRoot = GetComponentInParent<UIRoot>();
            }
            return _uiRoot;
        }
    }

    #endregion

    #region Unity Methods

    protected virtual void Awake()
    {
        EnsureInitialized();
    }

    protected virtual void Start()
    {
        if (!_isShowing)
        {
            gameObject.SetActive(false);
        }
    }

    #endregion

    #region Show and Hide

    public void Show(MenuPageStackDirection direction, Action onShown, object context, Vector2 localPosition)
    {
        transform.localPosition = new Vector3(localPosition.x, localPosition.y, transform.localPosition.z);
        Show(direction, onShown, context);
    }

    public void Show(MenuPageStackDirection direction, Action onShown, object context)
    {
        StopTransition();
        Context = context;
        gameObject.SetActive(true);
        EnsureInitialized();
        _isShowing = true;
        _isTransitioning = true;
        Log.Debug(this, "Showing {0} ({1})", name, direction);
        OnBeforeShow(direction);
        RunTransition(GetMenuShowTween(direction), () =>
        {
            OnAfterShow(direction);
            onShown.TryCall();
        });
    }

    public void Hide(MenuPageStackDirection direction)
    {
        if (!_isShowing)
        {
            return;
        }
        StopTransition();
        _isShowing = false;
        _isTransitioning = true;
        Log.Debug(this, "Hiding {0} ({1})", name, direction);
        OnBeforeHide(direction);
        RunTransition(GetMenuHideTween(direction), () =>
        {
            gameObject.SetActive(false);
            OnAfterHide(direction);
        });
    }

    private void RunTransition(AbstractGoTween tween, Action onComplete)
    {
        Action complete = () =>
        {
            _transitionTween = null;
            _isTransitioning = false;
            onComplete();
        };
        if (tween == null)
        {
            complete();
            return;
        }
        _transitionTween = tween;
        tween.setOnCompleteHandler(t => complete());
        tween.play();
    }

    private void StopTransition()
    {
        if (_transitionTween != null)
        {
            _transitionTween.destroy();
            _transitionTween = null;
        }
    }

    private void EnsureInitialized()
    {
        if (!_isInitialized)
        {
            _isInitialized = true;
            Initialize();
        }
    }

    #endregion

    #region Lifecycle

    protected virtual void Initialize()
    {
    }

    protected virtual void OnBeforeShow(MenuPageStackDirection direction)
    {
    }

    /// <summary>
    /// The page grows in from nothing; a tween that is not yet playing.
    /// </summary>
    protected virtual AbstractGoTween GetMenuShowTween(MenuPageStackDirection direction)
    {
        transform.localScale = Vector3.zero;
        return transform.LocalScaleTo(_transitionDuration, Vector3.one, false, false, GoEaseType.BackOut);
    }

    protected virtual AbstractGoTween GetMenuHideTween(MenuPageStackDirection direction)
    {
        return transform.LocalScaleTo(_transitionDuration, Vector3.zero, false, false, GoEaseType.BackIn);
    }

    protected virtual void OnAfterShow(MenuPageStackDirection direction)
    {
    }

    protected virtual void OnBeforeHide(MenuPageStackDirection direction)
    {
    }

    protected virtual void OnAfterHide(MenuPageStackDirection direction)
    {
    }

    #endregion
}
