// Stand-in for the PlayFab client SDK and the game's server: an in-memory server that keeps accounts and their
// user data, checks logins and sign-ups, and answers each call at once.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PlayFab.ClientModels;

namespace PlayFab
{
    public enum PlayFabErrorCode { InvalidParams, AccountNotFound, InvalidUsernameOrPassword, InvalidEmailAddress, InvalidPassword, EmailAddressNotAvailable, UsernameNotAvailable, NotAuthenticated }

    public class PlayFabError
    {
        public PlayFabErrorCode Error;
        public string ErrorMessage;
        public string GenerateErrorReport() => Error + ": " + ErrorMessage;
    }

    // the server's side
    public class PlayFabAccount
    {
        public string PlayFabId, Username, Email, Password, DeviceId;
        public Dictionary<string, string> Data = new Dictionary<string, string>();
    }

    public static class PlayFabClientAPI
    {
        public static List<PlayFabAccount> accounts = new List<PlayFabAccount>();
        static PlayFabAccount s_loggedIn;

        public static bool IsClientLoggedIn() => s_loggedIn != null;
        public static void ForgetAllCredentials() { s_loggedIn = null; }

        public static void LoginWithCustomID(LoginWithCustomIDRequest p_request, Action<LoginResult> p_success, Action<PlayFabError> p_error, object p_custom)
        {
            loginWithDevice("custom:" + p_request.CustomId, p_request, p_success, p_error);
        }

        public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest p_request, Action<LoginResult> p_success, Action<PlayFabError> p_error, object p_custom)
        {
            loginWithDevice("android:" + p_request.AndroidDeviceId, p_request, p_success, p_error);
        }

        public static void LoginWithIOSDeviceID(LoginWithIOSDeviceIDRequest p_request, Action<LoginResult> p_success, Action<PlayFabError> p_error, object p_custom)
        {
            loginWithDevice("ios:" + p_request.DeviceId, p_request, p_success, p_error);
        }

        static void loginWithDevice(string p_deviceId, LoginRequest p_request, Action<LoginResult> p_success, Action<PlayFabError> p_error)
        {
            PlayFabAccount account = accounts.FirstOrDefault(a => a.DeviceId == p_deviceId);
            bool create = account == null && p_request.CreateAccount == true;
            if (create) accounts.Add(account = new PlayFabAccount { PlayFabId = newId(), DeviceId = p_deviceId });
            if (account == null) { p_error(error(PlayFabErrorCode.AccountNotFound, "User not found")); return; }
            login(account, create, p_request, p_success);
        }

        public static void LoginWithEmailAddress(LoginWithEmailAddressRequest p_request, Action<LoginResult> p_success, Action<PlayFabError> p_error, object p_custom)
        {
            PlayFabAccount account = accounts.FirstOrDefault(a => a.Email == p_request.Email);
            if (string.IsNullOrEmpty(p_request.Email) || string.IsNullOrEmpty(p_request.Password))
                p_error(error(PlayFabErrorCode.InvalidParams, "Email and password are required"));
            else if (account == null)
                p_error(error(PlayFabErrorCode.AccountNotFound, "User not found"));
            else if (account.Password != p_request.Password)
                p_error(error(PlayFabErrorCode.InvalidUsernameOrPassword, "Invalid email address or password"));
            else
                login(account, false, p_request, p_success);
        }

        /// <summary>
        /// TitleId is ignored in this stub, while the PlayFab SDK rejects a call when no title ID
        /// is set in the request or in its settings.
        /// </summary>
        static void login(PlayFabAccount p_account, bool p_created, LoginRequest p_request, Action<LoginResult> p_success)
        {
            s_loggedIn = p_account;
            var payload = p_request.InfoRequestParameters?.GetUserData == true ? new GetPlayerCombinedInfoResultPayload { UserData = records(p_account.Data.Keys) } : null;
            p_success(new LoginResult { PlayFabId = p_account.PlayFabId, NewlyCreated = p_created, InfoResultPayload = payload });
        }

        public static void RegisterPlayFabUser(RegisterPlayFabUserRequest p_request, Action<RegisterPlayFabUserResult> p_success, Action<PlayFabError> p_error, object p_custom = null)
        {
            PlayFabError failure = null;
            if (string.IsNullOrEmpty(p_request.Username) || string.IsNullOrEmpty(p_request.Email) || string.IsNullOrEmpty(p_request.Password))
                failure = error(PlayFabErrorCode.InvalidParams, "User name, email and password are required");
            else if (!Regex.IsMatch(p_request.Email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$"))
                failure = error(PlayFabErrorCode.InvalidEmailAddress, "Email address is not valid");
            else if (p_request.Password.Length < 6)
                failure = error(PlayFabErrorCode.InvalidPassword, "Password must be at least 6 characters");
            else if (accounts.Any(a => a.Email == p_request.Email))
                failure = error(PlayFabErrorCode.EmailAddressNotAvailable, "Email address not available");
            else if (accounts.Any(a => a.Username == p_request.Username))
                failure = error(PlayFabErrorCode.UsernameNotAvailable, "Username not available");
            if (failure != null) { p_error(failure); return; }

            s_loggedIn = new PlayFabAccount { PlayFabId = newId(), Username = p_request.Username, Email = p_request.Email, Password = p_request.Password };
            accounts.Add(s_loggedIn);
            p_success(new RegisterPlayFabUserResult { PlayFabId = s_loggedIn.PlayFabId, Username = s_loggedIn.Username });
        }

        /// <summary>
        /// p_request.Permission is not kept, and records here hold only a value, while PlayFab
        /// stores each record's permission and last update time.
        /// </summary>
        public static void UpdateUserData(UpdateUserDataRequest p_request, Action<UpdateUserDataResult> p_success, Action<PlayFabError> p_error, object p_custom = null)
        {
            if (notLoggedIn(p_error)) return;
            foreach (var pair in p_request.Data) s_loggedIn.Data[pair.Key] = pair.Value;
            p_success(new UpdateUserDataResult());
        }

        public static void GetUserData(GetUserDataRequest p_request, Action<GetUserDataResult> p_success, Action<PlayFabError> p_error, object p_custom = null)
        {
            if (notLoggedIn(p_error)) return;
            p_success(new GetUserDataResult { Data = records(s_loggedIn.Data.Keys.Where(k => p_request.Keys == null || p_request.Keys.Contains(k))) });
        }

        /// <summary>
        /// No email is sent here, while PlayFab mails a recovery link to the address.
        /// </summary>
        public static void SendAccountRecoveryEmail(SendAccountRecoveryEmailRequest p_request, Action<SendAccountRecoveryEmailResult> p_success, Action<PlayFabError> p_error, object p_custom = null)
        {
            if (accounts.Any(a => a.Email == p_request.Email)) p_success(new SendAccountRecoveryEmailResult());
            else p_error(error(PlayFabErrorCode.AccountNotFound, "No account with that email address"));
        }

        static Dictionary<string, UserDataRecord> records(IEnumerable<string> p_keys)
        {
            return p_keys.ToDictionary(k => k, k => new UserDataRecord { Value = s_loggedIn.Data[k] });
        }

        static bool notLoggedIn(Action<PlayFabError> p_error)
        {
            if (s_loggedIn == null) p_error(error(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method"));
            return s_loggedIn == null;
        }

        static string newId() => Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant();
        static PlayFabError error(PlayFabErrorCode p_code, string p_message) => new PlayFabError { Error = p_code, ErrorMessage = p_message };
    }
}

namespace PlayFab.ClientModels
{
    public class GetPlayerCombinedInfoRequestParams { public bool GetUserData; }
    public class GetPlayerCombinedInfoResultPayload { public Dictionary<string, UserDataRecord> UserData; }
    public class LoginRequest { public bool? CreateAccount; public string TitleId; public GetPlayerCombinedInfoRequestParams InfoRequestParameters; }
    public class LoginWithCustomIDRequest : LoginRequest { public string CustomId; }
    public class LoginWithAndroidDeviceIDRequest : LoginRequest { public string AndroidDeviceId, AndroidDevice, OS; }
    public class LoginWithIOSDeviceIDRequest : LoginRequest { public string DeviceId, DeviceModel, OS; }
    public class LoginWithEmailAddressRequest : LoginRequest { public string Email, Password; }
    public class LoginResult { public string PlayFabId; public bool NewlyCreated; public GetPlayerCombinedInfoResultPayload InfoResultPayload; }
    public class RegisterPlayFabUserRequest : LoginRequest { public string DisplayName, Username, Email, Password; }
    public class RegisterPlayFabUserResult { public string PlayFabId, Username; }
    public enum UserDataPermission { Private, Public }
    public class UpdateUserDataRequest { public Dictionary<string, string> Data; public UserDataPermission? Permission; }
    public class UpdateUserDataResult { }
    public class GetUserDataRequest { public List<string> Keys; }
    public class GetUserDataResult { public Dictionary<string, UserDataRecord> Data; }
    public class UserDataRecord { public string Value; }
    public class SendAccountRecoveryEmailRequest { public string Email, TitleId; }
    public class SendAccountRecoveryEmailResult { }
}
