// Stand-in for the SocialConnector plugin's share call. No share sheet here: it logs what would be shared.
using UnityEngine;

namespace SocialConnector
{
    public static class SocialConnector
    {
        public static void Share(string text, string url = null, string textureUrl = null)
        {
            Debug.Log("SocialConnector.Share (no share sheet here): text=\"" + text + "\" url=\"" + url + "\" image=\"" + textureUrl + "\"");
        }
    }
}
