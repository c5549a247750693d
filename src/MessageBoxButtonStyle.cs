/// <summary>
/// Which buttons a MessageBox shows: Ok alone, or Yes and No.
/// </summary>
public enum MessageBoxButtonStyle
{
    Ok,
    YesNo
}
