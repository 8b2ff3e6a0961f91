/*
 * The player's account details, currencies, settings and Facebook token, serializable as one
 * object.
 */
using System;

[Serializable]
public class PlayerData
{
    public string email;
    public string password;
    public string playFabId;
    public string username;
    public bool deviceIdRegistered;
    public int souls;
    public int ectoplasm;
    public Settings settings;
    public FacebookData facebookData;

    [Serializable]
    public class Settings
    {
        public bool musicEnabled = true;
        public bool soundEnabled = true;
    }

    [Serializable]
    public class FacebookData
    {
        public string authToken;
    }

    // the nested parts exist after a load
    public void initialize()
    {
        // Only parts that are still null are made, so loaded settings are kept; new Settings start
        // with music and sound on.
        if (settings == null) settings = new Settings();
        if (facebookData == null) facebookData = new FacebookData();
    }
}
