/*
 * A store entry with no cost and no icon whose action finds the scene's JoinMailingListManager by
 * type and asks it to join.
 */
using UnityEngine;

/// <summary>
/// Joining the game's mailing list.
/// </summary>
public class StoreItemWrapperJoinMailingList : StoreItemWrapper
{
    public override string Name
    {
        get { return Strings.Get("MENU_STORE_JOIN_MAILING_LIST_NAME"); }
    }

    public override string Cost
    {
        get { return string.Empty; }
    }

    public override IconType Icon
    {
        get { return IconType.None; }
    }

    /// <summary>
    /// Needs an active JoinMailingListManager in the scene; the first one found is used.
    /// </summary>
    public override void Execute()
    {
        ((JoinMailingListManager)Object.FindObjectOfType(typeof(JoinMailingListManager))).JoinMailingList();
    }
}
