using UnityEngine;

/// <summary>
/// One mission task: its text and progress, a background for done or not, and a skip button.
/// </summary>
public class MissionTaskDisplay : MonoBehaviour
{
    public UILabel _label;
    public UILabel _progressLabel;
    public UISprite _backgroundIncomplete;
    public UISprite _backgroundComplete;
    public MenuPageButtonColored _buttonSkip;
    public float _height = 100f;

    public float Height
    {
        get { return _height; }
    }

    /// <summary>
    /// Shows the task; it shows as done only once it is complete and rewarded.
    /// </summary>
    public void UpdateState(MissionTask task, bool rewarded)
    {
        bool showComplete = task.IsComplete && rewarded;
        _label.text = task.Text;
        _progressLabel.text = string.Format("{0}/{1}", task.Progress, task.Target);
        _backgroundComplete.gameObject.SetActive(showComplete);
        _backgroundIncomplete.gameObject.SetActive(!showComplete);
        if (_buttonSkip != null)
        {
            _buttonSkip.gameObject.SetActive(!task.IsComplete);
        }
    }

    /// <summary>
    /// A tween, not yet playing, that punches the display and then shows the task as done.
    /// </summary>
    public AbstractGoTween GetUpdateStateToCompleteAnimation(MissionTask task)
    {
        Vector3 scale = transform.localScale;
        GoTweenChain chain = new GoTweenChain();
        chain.append(transform.LocalScaleTo(0.15f, scale * 1.2f, false, false, GoEaseType.QuadOut));
        chain.append(transform.LocalScaleTo(0.15f, scale, false, false, GoEaseType.QuadIn));
        chain.setOnCompleteHandler(tween => UpdateState(task, true));
        return chain;
    }

    /// <summary>
    /// The skip button sends the method name to the target.
    /// </summary>
    public void ConfigureSkipButton(MonoBehaviour target, string methodName)
    {
        _buttonSkip.EventTarget = target.gameObject;
        _buttonSkip._functionName = methodName;
    }

    public void RemoveSkipButton()
    {
        Destroy(_buttonSkip.gameObject);
        _buttonSkip = null;
    }
}
