using UnityEngine;

/// <summary>
/// A button whose background takes another color while pressed; a click sends its function name,
/// with its context when it has one, to the event target.
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class MenuPageButtonColored : MonoBehaviour
{
    public GameObject EventTarget;
    public string _functionName = "Button_Click";
    public object Context;
    public UISprite _buttonBackground;
    public Color _buttonBackgroundColorDown = Color.gray;
    public UILabel _buttonLabel;

    private Color _buttonBackgroundColorUp;
    private bool _isPressed;

    private void OnPress(bool isPressed)
    {
        if (isPressed == _isPressed || !collider.enabled)
        {
            return;
        }
        _isPressed = isPressed;
        if (isPressed)
        {
            _buttonBackgroundColorUp = _buttonBackground.color;
            _buttonBackground.color = _buttonBackgroundColorDown;
        }
        else
        {
            _buttonBackground.color = _buttonBackgroundColorUp;
        }
    }

    protected virtual void OnClick()
    {
        if (!collider.enabled || EventTarget == null)
        {
            return;
        }
        OnPress(true);
        OnPress(false);
        EventTarget.SendMessage(_functionName, Context, SendMessageOptions.DontRequireReceiver);
    }
}
