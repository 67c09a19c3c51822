/// <summary>
/// The user manager the menus use: UserManager with the account picker and the user-process event.
/// Its base Awake registers it as UserManager.Instance too.
/// </summary>
public class UserManagerRefresh : UserManager
{
    public delegate void UserProcessFinished();

    public event UserProcessFinished OnUserProcessFinished;

    public static new UserManagerRefresh Instance
    {
        get { return UserManager.Instance as UserManagerRefresh; }
    }

    public void OpenPicker()
    {
        ShowPicker(controllerId);
    }
}
