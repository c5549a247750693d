using UnityEngine;

/// <summary>
/// What a skill does, with its icon, in the pause page's help tab.
/// </summary>
public class SkillHelpDisplay : MonoBehaviour, IScrollableMenuElement
{
    public UISprite _icon;
    public UILabel _nameLabel;
    public UILabel _descriptionLabel;
    public Vector2 _iconMaxDimensions = new Vector2(64f, 64f);
    public float _height = 80f;

    public float Height
    {
        get { return _height; }
    }

    public void Initialize(ItemType skill)
    {
        _icon.ChangeSprite(skill.GetIcon(), _iconMaxDimensions);
        _nameLabel.text = skill.GetName();
        _descriptionLabel.text = skill.GetDescription();
    }
}
