/*
 * A choice is stored as the match weapon only if it parses as an ItemType whose category is
 * Weapon. Otherwise a warning is logged and the earlier choice stays.
 */
using System;

/// <summary>
/// Chooses the weapon of the next match.
/// </summary>
public class MenuPageSetupWeapons : MenuPageSetupPanel
{
    protected override void Select(string choice)
    {
        ItemType weapon;
        if (EnumUtil.TryParse(choice, out weapon) && weapon.GetCategory() == ItemTypeCategory.Weapon)
        {
            GameStatus.MatchWeapon = weapon;
            Log.Debug(this, "Weapon chosen: {0}", weapon);
        }
        else
        {
            Log.Warning(this, "Not a weapon: {0}", choice);
        }
    }
}
