// Stand-in for Unity's social platform types (UnityEngine.SocialPlatforms): the signed-in user of Social.localUser.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }
}
