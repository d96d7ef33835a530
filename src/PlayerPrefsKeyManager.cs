/*
 * Key names for values kept in PlayerPrefs: remembered account and password, their checkbox
 * states, auto-login, chosen camera, nickname and account.
 */
using UnityEngine;

public class PlayerPrefsKeyManager {
    public const string RememberAcountStr = "RememberAcountStr";

    public const string RememberPasswordStr = "RememberPasswordStr";

    public const string RememberPasswordState = "RememberPasswordState";

    public const string AutoLoginState = "AutoLoginState";

    public const string OpenCameraNameKey = "cameraName";

    public const string UserAccontNeckName = "UserNeckName";

    public const string UserAccount = "UserAccount";
}
